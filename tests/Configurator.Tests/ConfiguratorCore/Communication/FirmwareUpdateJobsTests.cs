using Configurator.Base.Communication;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Communication.ConnectionManagers;
using Configurator.Firmware.Update.Reader;
using Configurator.Logging.Base;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.Extensions;
using Configurator.Shared.Firmware.FirmwareUpdate;
using Configurator.StaticResources;
using Tracker;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Communication;

/// <summary>
/// The firmware update of an FT tracker, played by the tracker stand-in over the loopback link,
/// through CommandExecutor as FirmwareUpdateService drives it.
/// </summary>
public sealed class FirmwareUpdateJobsTests
{
    [Fact]
    public async Task An_ft_tracker_takes_the_firmware_as_a_file_and_comes_back_with_its_version()
    {
        var tracker = new FtTracker(FtTracker.StartingState());
        var device = new CurrentDevice();
        var executor = await CommandExecutorTests.ConnectAsync(tracker, device);
        // With i*7 truncated to a byte, the pattern repeats every 256 bytes and no run of bytes is
        // constant.
        var image = Enumerable.Range(0, 9000).Select(i => (byte)(i * 7)).ToArray();
        var path = Path.GetTempFileName();
        // The file carries the version text "1.5.0" and then the image after its length. After
        // flashing, the tracker must report that version.
        File.WriteAllBytes(path, [1, 0, 5, 0, 0, 0, .. "1.5.0"u8, 2, 0, 4, 0, 0, 0, 10, 0, 0, 0, 4, 0, .. BitConverter.GetBytes(image.Length), .. image]);

        // The progress callback is ignored here.
        var result = await executor.Firmware.UpdateFirmware(new FirmwareConfiguration(path, device.Imei, device.FirmwareVersion, false, false), _ => { }, default);

        Assert.Equal(FirmwareUpdateResultType.Ok, result.Type);
        Assert.Equal(image, tracker.State.FlashedImage);
        // After the update, state entry 0 must hold the version from the file.
        Assert.Equal("1.5.0", tracker.State[0]);
        File.Delete(path);
    }

    /// <summary>
    /// Each result type's description is looked up as a resource key, so an enum value without a
    /// resource text fails here.
    /// </summary>
    [Fact]
    public void Every_firmware_update_result_has_the_text_the_hub_answers_with() =>
        Assert.All(Enum.GetValues<FirmwareUpdateResultType>(), type => Assert.NotNull(Resources.ResourceManager.GetString(type.GetEnumDescription())));
}
