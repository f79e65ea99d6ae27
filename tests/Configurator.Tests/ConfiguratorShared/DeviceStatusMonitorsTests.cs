using Configurator.Shared.Device.DeviceStatusMonitors;
using Configurator.Shared.Models.DeviceStatus;
using Xunit;

namespace Configurator.Tests.ConfiguratorShared;

public class DeviceStatusMonitorsTests
{
    private static bool Update(DeviceStatusMonitor monitor, int power)
    {
        // The monitor writes its visibility under its own key, which the helper reads back.
        var info = new DeviceStatusInformation { AlertVisibilities = new Dictionary<string, bool>() };
        monitor.UpdateStatus(info, new CommonDeviceStatus { DeviceInformation = new DeviceInfoStatus { PowerVoltageMv = power } });
        return info.AlertVisibilities["Power"];
    }

    [Fact]
    public void Binary_monitor_shows_on_values_hides_off_values_and_keeps_others()
    {
        var monitor = new DeviceStatusBinaryAlertMonitor<int>("Power", s => s.DeviceInformation.PowerVoltageMv, new OnOffValues<int>([0], [12]));

        // 0 is an on value, so the alert shows. 5 is in neither list and keeps it shown. 12 hides
        // it.
        Assert.True(Update(monitor, 0));
        Assert.True(Update(monitor, 5));
        Assert.False(Update(monitor, 12));
    }

    [Fact]
    public void Hysteresis_monitor_switches_only_outside_the_band_around_the_threshold()
    {
        var monitor = new DeviceStatusHysteresisAlertMonitor<int>("Power", s => s.DeviceInformation.PowerVoltageMv, 100, 10);

        // Threshold 100 with band 10. 95 is inside 90..110 and stays hidden, 89 shows, 105 stays
        // shown and 111 hides.
        Assert.False(Update(monitor, 95));
        Assert.True(Update(monitor, 89));
        Assert.True(Update(monitor, 105));
        Assert.False(Update(monitor, 111));
    }
}
