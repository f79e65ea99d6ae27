using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CommunicationWrapper.LinkExtensionMethods;

namespace Configurator.Firmware.Update.Operations;

/// <summary>
/// Asks the device to start its YMODEM receiver and waits for the 'C' the receiver sends when
/// ready, up to the given number of attempts with a pause between them.
/// </summary>
public class EnterBootModeOperation : Operation<EnterBootModeOperation.Result>
{
    private static readonly Regex Regex = new("C$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    public enum Result
    {
        Timeout = default(int) - 1,
        Ok = default,
    }

    private readonly int _retries;
    private readonly int _retryInterval;

    public EnterBootModeOperation(int retries, int retryInterval)
    {
        _retries = retries;
        _retryInterval = retryInterval;
    }

    protected virtual string Command => ".boot\r\n";

    public override async Task<Result> TryExecute(Communication.Base.Interfaces.ILink link, Device device, int timeout, CancellationToken cancellationToken)
    {
        for (int attempt = 0; attempt < _retries; attempt++)
        {
            if (await link.ExecuteAsync(Command, Regex, timeout, cancellationToken) is not null)
            {
                return Result.Ok;
            }

            await Task.Delay(_retryInterval, cancellationToken);
        }

        return Result.Timeout;
    }
}

/// <summary>
/// The same exchange for the Bluetooth chip's receiver.
/// </summary>
public sealed class BlueNrgEnterBootModeOperation(int retries, int retryInterval) : EnterBootModeOperation(retries, retryInterval)
{
    protected override string Command => ".ble_boot\r\n";
}
