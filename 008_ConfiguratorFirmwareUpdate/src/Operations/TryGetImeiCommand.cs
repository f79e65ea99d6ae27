/*
 * Sends ".imei" and reads a reply of "IMEI:", an optional 15-digit number and a CR. Because the
 * digits are optional, "IMEI:\r" still succeeds with an empty string, while no match returns false
 * and an empty string.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CommunicationWrapper.LinkExtensionMethods;

namespace Configurator.Firmware.Update.Operations;

internal static class TryGetImeiCommand
{
    private static readonly Regex Regex = new Regex(@"IMEI:(?<imei>\d{15})?\r", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    public static async Task<(bool, string)> TryGetImei(Communication.Base.Interfaces.ILink handler, int timeout, CancellationToken cancellationToken)
    {
        var match = await handler.ExecuteAsync(".imei\r\n", Regex, timeout, cancellationToken);

        return match != null
            ? (true, match.Groups["imei"].Value)
            : (false, string.Empty);
    }
}
