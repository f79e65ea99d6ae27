using System;
using System.Threading;
using System.Threading.Tasks;

using Communication.Base.Interfaces;

using Configurator.Firmware.Update.Enums;
using Configurator.Firmware.Update.Operations;

namespace Configurator.Firmware.Update.Operators;

internal static class WaitForDeviceOperator
{
    /// <summary>
    /// Opens the link and asks for version and IMEI until both come, and returns the device they
    /// describe; null once cancelled.
    /// </summary>
    public static async Task<Device> WaitForDeviceAsync(ILink link, Device device, CancellationToken cancellationToken)
    {
        // A null device is asked as a non-TSM one.
        var tsm = device?.Type == DeviceType.TSM;
        const int timeout = ProcessTimeoutsRegistry.GetDeviceInfoRetryInterval;
        try
        {
            // There is no limit on attempts; only a device reply or cancellation ends the loop.
            while (true)
            {
                if (link.Connected || (await link.TryReopenAsync(cancellationToken)).IsSuccess)
                {
                    var (found, type, version) = tsm
                        ? await TryGetTsmVersionCommand.TryGetVersion(link, device, timeout, cancellationToken)
                        : await TryGetVersionCommand.TryGetVersion(link, device, timeout, cancellationToken);
                    // The IMEI is asked only once a version has come back.
                    var (imeiFound, imei) = !found ? (false, null)
                        : tsm ? await TryGetTsmImeiCommand.TryGetImei(link, timeout, cancellationToken)
                        : await TryGetImeiCommand.TryGetImei(link, timeout, cancellationToken);
                    if (imeiFound)
                    {
                        // A version string that does not parse gives a null Version, but the raw
                        // string is still passed on.
                        return Device.Create(type, imei, Version.TryParse(version, out var parsed) ? parsed : null, version);
                    }
                }

                // Waits before reopening or asking again after a failed open or a missing reply.
                await Task.Delay(ProcessTimeoutsRegistry.OpenPortRetryInterval, cancellationToken);
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation during a call or the delay ends the wait with null instead of throwing.
            return null;
        }
    }
}
