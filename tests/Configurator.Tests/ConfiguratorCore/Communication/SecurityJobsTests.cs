using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Services;
using Configurator.Core.Services.PortTracking;
using Configurator.Shared.Device;
using Tracker;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Communication;

/// <summary>
/// The security and upkeep jobs of DeviceService, as the device controller asks them, on a tracker
/// stand-in connected over the loopback link.
/// </summary>
public sealed partial class CommandExecutorTests
{
    /// <summary>
    /// Built around the test's own device record, so _device shows what each job did to the
    /// connection.
    /// </summary>
    private DeviceService Service(CommandExecutor executor) =>
        new(_device, executor, null, new StatusUpdateService(_device, executor, null, null), new PortTracker(null));

    [Fact]
    public async Task A_wrong_keyword_is_refused_and_the_right_one_lets_the_connection_in()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        // The tracker starts with a keyword, so the connection must be let in with it.
        tracker.State.Take("--password", "secret1");
        var service = Service(await ConnectAsync(tracker));

        // A wrong keyword throws instead of returning a failed result.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.EnterPasswordAsync("wrong99", default));
        // After the one wrong try, four attempts remain.
        Assert.Equal(4, (await service.GetSecurityInfoAsync(Port, default)).Value.PasswordAttemptsLeft);
        Assert.False((await service.EnterPasswordAsync("secret1", default)).Value.RequiresPassword);
    }

    [Fact]
    public async Task A_locked_tracker_tells_its_unlock_code_and_takes_only_that_one()
    {
        var tracker = new FtTracker(FtTracker.StartingState());
        (tracker.State.UnlockCode, tracker.State.AttemptsLeft) = ("48213", 0);
        // With zero attempts left the tracker starts locked under the code set just above.
        var service = Service(await ConnectAsync(tracker));

        // The code is taken from what the tracker reports, not from the value set above.
        var code = (await service.GetSecurityInfoAsync(Port, default)).Value.UnlockCode;
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.EnterUnlockCodeAsync(Port, "11111", default));
        Assert.False((await service.EnterUnlockCodeAsync(Port, code, default)).Value.RequiresUnlock);
        Assert.False(tracker.State.Locked);
    }

    [Fact]
    public async Task A_reset_brings_back_the_factory_settings_and_ends_the_connection()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        // A changed parameter that the reset must undo.
        tracker.State.Parameters[100] = "120";

        Assert.True((await Service(await ConnectAsync(tracker)).ResetConfigurationAsync(default)).IsSuccess);
        // Compared with a fresh starting state, so every parameter must be back.
        Assert.Equal(FmbTracker.StartingState().Parameters, tracker.State.Parameters);
        // The reset ends the connection, so the device record must show it disconnected.
        Assert.False(_device.Connected);
    }

    [Fact]
    public async Task A_rebooted_tracker_is_connected_again_once_it_is_back()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        var service = Service(await ConnectAsync(tracker));

        // RebootDeviceAsync returns only once the tracker is back and connected again.
        Assert.True((await service.RebootDeviceAsync(default)).IsSuccess);
        Assert.NotEqual(DateTime.MinValue, tracker.State.RestartedAt);
        Assert.True(_device.Connected && tracker.State.Connected);
        await service.DisconnectAsync(default);
    }

    [Fact]
    public async Task A_format_empties_the_sd_card_only()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        // One file on the sd card and one outside it; the format must remove only the first.
        tracker.State.Take("--file", "sd/log.txt=hello");
        tracker.State.Take("--file", "can_config.bin=can");

        Assert.True((await Service(await ConnectAsync(tracker)).FormatSdAsync(default)).IsSuccess);
        Assert.Equal(["can_config.bin"], tracker.State.Files.Keys);
    }

    [Fact]
    public async Task The_can_configuration_file_is_written_over_and_deleted()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        tracker.State.Take("--status", "790=0:01");
        var executor = await ConnectAsync(tracker);
        var service = Service(executor);
        // LVCAN must be reported present before the CAN file jobs below.
        Assert.True((await executor.Generic.OnGetDeviceInfo(default)).Value.LvcanIsPresent);
        var path = _device.DeviceFeatures.GetFilePath(DeviceFileType.Lvcan);
        var file = Enumerable.Range(0, 1300).Select(i => (byte)i).ToArray();

        // A short file goes first, so the second upload must replace it rather than create it.
        Assert.True((await service.UploadFileAsync("CAN", path, [1, 2, 3], default)).IsSuccess);
        Assert.True((await service.UploadFileAsync("CAN", path, file, default)).IsSuccess);
        Assert.Equal(file, tracker.State.Files[path].Bytes);
        Assert.True((await service.DeleteFileAsync("CAN", path, default)).IsSuccess);
        Assert.Empty(tracker.State.Files);
    }
}
