/*
 * Sends "$SMSTA,0" and parses four comma-separated fields ending in an asterisk from the reply.
 * Each field is any run of non-comma characters. The fields are joined with dots in the order
 * captured, as branch.minor.major.revision, and any match reports the device type TSM. No match
 * returns false, Unknown and an empty string.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CommunicationWrapper.LinkExtensionMethods;

using Configurator.Firmware.Update.Enums;

namespace Configurator.Firmware.Update.Operations;

internal static class TryGetTsmVersionCommand
{
    private static readonly Regex Regex = new Regex(@"\$SMRSP,STA,0,(?<branch>[^,]+),(?<minor>[^,]+),(?<major>[^,]+),(?<revision>[^,]+)\*");

    public static async Task<(bool, DeviceType, string)> TryGetVersion(Communication.Base.Interfaces.ILink handler, Device device, int timeout, CancellationToken cancellationToken)
    {
        var match = await handler.ExecuteAsync("$SMSTA,0\r\n", Regex, timeout, cancellationToken);
        if (match == null)
        {
            return (false, DeviceType.Unknown, string.Empty);
        }

        var branch = match.Groups["branch"].Value;
        var minor = match.Groups["minor"].Value;
        var major = match.Groups["major"].Value;
        var revision = match.Groups["revision"].Value;

        var version = $"{branch}.{minor}.{major}.{revision}";

        return (true, DeviceType.TSM, version);
    }
}
