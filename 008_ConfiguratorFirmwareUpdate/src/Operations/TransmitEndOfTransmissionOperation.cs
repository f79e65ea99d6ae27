/*
 * Sends the single control character 0x04 and succeeds only if the reply matches a pattern
 * anchored at both ends: the control character 0x06 followed by the letter C. A null match, such
 * as on timeout, returns false.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CommunicationWrapper.LinkExtensionMethods;

namespace Configurator.Firmware.Update.Operations;

public sealed partial class TransmitEndOfTransmissionOperation : Operation<bool>
{
    private static readonly Regex Regex = GenerateEndOfTransmissionRegex();

    public override async Task<bool> TryExecute(Communication.Base.Interfaces.ILink link, Device device, int timeout, CancellationToken cancellationToken)
    {
        var result = await link.ExecuteAsync("\x4", Regex, timeout, cancellationToken);

        return result is not null;
    }

    [GeneratedRegex("^\u0006C$", RegexOptions.Compiled | RegexOptions.CultureInvariant)]
    private static partial Regex GenerateEndOfTransmissionRegex();
}
