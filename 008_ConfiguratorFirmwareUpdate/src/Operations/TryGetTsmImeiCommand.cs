/*
 * Sends "$SMSTA,1" and expects "$SMRSP,STA,1," followed by exactly 15 digits and an asterisk. It
 * returns true with those digits, or false with an empty string when nothing matches.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CommunicationWrapper.LinkExtensionMethods;

namespace Configurator.Firmware.Update.Operations;

internal static class TryGetTsmImeiCommand
{
    private static readonly Regex Regex = new Regex(@"\$SMRSP,STA,1,(?<imei>\d{15})\*", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    public static async Task<(bool, string)> TryGetImei(Communication.Base.Interfaces.ILink handler, int timeout, CancellationToken cancellationToken)
    {
        var match = await handler.ExecuteAsync("$SMSTA,1\r\n", Regex, timeout, cancellationToken);

        return match != null
            ? (true, match.Groups["imei"].Value)
            : (false, string.Empty);
    }
}
