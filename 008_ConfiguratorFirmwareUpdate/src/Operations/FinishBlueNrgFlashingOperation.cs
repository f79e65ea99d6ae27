using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CommunicationWrapper.LinkExtensionMethods;

using Jalterex.Firmware;

namespace Configurator.Firmware.Update.Operations;

/// <summary>
/// After a Bluetooth chip image is sent, asks for the chip's version until it reports the image's
/// version or the attempts run out.
/// </summary>
public sealed class FinishBlueNrgFlashingOperation : Operation<FinishBlueNrgFlashingOperation.Result>
{
    /// <summary>
    /// The version must be three dotted numbers followed by CR or LF.
    /// </summary>
    private static readonly Regex Regex = new(@"BLE:(?<Version>\d+\.\d+\.\d+)[\r\n]", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    public enum Result
    {
        /// <summary>
        /// Timeout is -1, Ok is 0 and WrongVersion is 1.
        /// </summary>
        Timeout = default(int) - 1,
        Ok = default,
        WrongVersion,
    }

    private readonly FrameContainer _container;

    public FinishBlueNrgFlashingOperation(FrameContainer container)
    {
        _container = container;
    }

    public override async Task<Result> TryExecute(Communication.Base.Interfaces.ILink link, Device device, int timeout, CancellationToken cancellationToken)
    {
        var result = Result.Timeout;
        // Only Ok ends the attempts early; a wrong version is asked again. The last reply decides,
        // and Timeout stays only if no attempt got a reply.
        for (int attempt = 0; attempt < ProcessTimeoutsRegistry.BlueNrgGetInfoRetries && result != Result.Ok; attempt++)
        {
            var match = await link.ExecuteAsync(".ble_ver\r\n", Regex, timeout, cancellationToken);
            if (match is not null)
            {
                // Compared as a parsed Version with the image's version.
                result = Version.Parse(match.Groups["Version"].Value) == _container.Version ? Result.Ok : Result.WrongVersion;
            }
        }

        return result;
    }
}
