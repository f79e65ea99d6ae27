/*
 * Sends ".tst_device_info" and reads a "tst:<tag>:<version>" reply, where the version ends at a
 * comma, CR or LF. The matched tag chooses the device type: fm_device_inf gives FM, while
 * at_device_inf or at_ver gives AT. The version text is returned as captured, and no match returns
 * false with Unknown.
 */
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CommunicationWrapper.LinkExtensionMethods;

using Configurator.Firmware.Update.Enums;

namespace Configurator.Firmware.Update.Operations;

internal static class TryGetVersionCommand
{
    /// <summary>
    /// Two alternatives share the group name AT, so either tag sets that group; Multiline allows
    /// the reply to start on any line of the response.
    /// </summary>
    private static readonly Regex Regex = new Regex(@"tst:(?:(?<FM>fm_device_inf)|(?<AT>at_device_inf)|(?<AT>at_ver)):(?<Version>[^,\r\n]+)[,\r\n]", RegexOptions.Multiline | RegexOptions.Compiled);

    public static async Task<(bool, DeviceType, string)> TryGetVersion(Communication.Base.Interfaces.ILink link, Device device, int timeout, CancellationToken cancellationToken)
    {
        var match = await link.ExecuteAsync(".tst_device_info\r\n", Regex, timeout, cancellationToken);
        if (match == null)
        {
            return (false, DeviceType.Unknown, string.Empty);
        }

        var type = GetDeviceType(device, match);
        var version = match.Groups["Version"].Value;

        return (true, type, version);
    }

    private static DeviceType GetDeviceType(Device device, Match match)
    {
        // A device already known to be FMB keeps that type whatever tag the reply used, and a null
        // device skips this check.
        if (device?.Type == DeviceType.FMB)
        {
            return DeviceType.FMB;
        }

        if (match.Groups["FM"].Success)
        {
            return DeviceType.FM;
        }

        if (match.Groups["AT"].Success)
        {
            return DeviceType.AT;
        }

        return DeviceType.Unknown;
    }
}
