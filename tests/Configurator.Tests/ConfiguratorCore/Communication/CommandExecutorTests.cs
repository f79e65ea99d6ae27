using Configurator.Base.Communication;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Communication.ConnectionManagers;
using Configurator.Core.Portation;
using Configurator.Firmware.Update.Reader;
using Configurator.LayoutModels.Enums;
using Configurator.Logging.Base;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.Firmware.FirmwareUpdate;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Enums;
using Tracker;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Communication;

/// <summary>
/// Both tracker families, each played by the tracker stand-in (stubs/Tracker) at the far end of a
/// loopback link, through CommandExecutor as DeviceService drives it: read the info on the port,
/// connect, read and write parameters, disconnect.
/// </summary>
public sealed partial class CommandExecutorTests
{
    /// <summary>
    /// Only names the port. The bytes go over the loopback link.
    /// </summary>
    private const string Port = "ttyTEST";
    private readonly CurrentDevice _device = new();

    /// <summary>
    /// Uses this test's own device.
    /// </summary>
    private Task<CommandExecutor> ConnectAsync(TrackerBase tracker) => ConnectAsync(tracker, _device);

    /// <summary>
    /// The program's CommandExecutor connected to the tracker, with the file store and terminal given.
    /// </summary>
    internal static async Task<CommandExecutor> ConnectAsync(TrackerBase tracker, CurrentDevice device, IFileStore fileStore = null, ITerminalHubPublisher terminal = null)
    {
        var executor = Executor(tracker, device, fileStore, terminal);
        // Order matters: the info read on the port initializes the device, and connecting relies
        // on that device.
        var info = await executor.Generic.OnGetDeviceInfoFromPort(Port, ConnectionType.Serial, default);
        // The hardware version read must equal the tracker's state entry 2.
        Assert.Equal(tracker.State[2], info.Value.HwVersion);
        device.Initialize(Port, ConnectionType.Serial, info.Value, new CurrentConfigurationContext());
        Assert.True((await executor.OnConnectAsyncCommand(false, default)).IsSuccess);
        return executor;
    }

    /// <summary>
    /// The program's CommandExecutor on a loopback link to the tracker, not yet connected.
    /// </summary>
    internal static CommandExecutor Executor(TrackerBase tracker, CurrentDevice device, IFileStore fileStore = null, ITerminalHubPublisher terminal = null)
    {
        var loggerFactory = new DummyLoggerFactory();
        var features = new SimpleDynamicFeaturesChecker();
        // The link hands every written byte to tracker.Receive. Without a terminal, NoTerminal
        // discards its messages.
        return new CommandExecutor(device, new ConnectionManager(new StpLoopbackLink(tracker.Receive), device, terminal ?? new NoTerminal(), loggerFactory, 20000, features), fileStore, loggerFactory, features);
    }

    [Fact]
    public async Task An_ft_trackers_keyword_is_checked_without_being_set()
    {
        var tracker = new FtTracker(FtTracker.StartingState());
        var executor = await ConnectAsync(tracker);

        // The cast goes by numeric value, so ROOT must have the same value in both enums.
        var key = (Jalterex.Tms.ProtoMessages.CfgSecKey)ConfigurationKeyType.ROOT;
        tracker.State.Keys[key] = "abc12";

        Assert.True((await executor.Security.CheckKeyword(ConfigurationKeyType.ROOT, "abc12", default)).IsSuccess);
        Assert.True((await executor.Security.CheckKeyword(ConfigurationKeyType.ROOT, "wrong1", default)).IsFailure);
        // Checking, even with a wrong keyword, leaves the stored key unchanged.
        Assert.Equal("abc12", tracker.State.Keys[key]);
    }

    [Fact]
    public async Task An_fmb_tracker_that_accepts_the_firmware_is_flashed_with_its_image()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        var executor = await ConnectAsync(tracker);
        // 1500 bytes whose values wrap from 255 back to 0.
        var image = Enumerable.Range(0, 1500).Select(i => (byte)i).ToArray();
        var path = Path.GetTempFileName();
        // Two leading bytes, then the image length in the host's byte order, then the image: 2 + 4
        // + 1500 = 1506 bytes.
        File.WriteAllBytes(path, [4, 0, .. BitConverter.GetBytes(image.Length), .. image]);

        var result = await executor.Firmware.UpdateFirmware(new FirmwareConfiguration(path, "352093081234567", new Version(3, 28, 1), false, false), _ => { }, default);

        Assert.Equal(FirmwareUpdateResultType.Ok, result.Type);
        // Only the first 1500 flashed bytes are compared, so the flashed area may be longer.
        Assert.Equal(image, tracker.State.FlashedImage.Take(image.Length));
        // The update leaves the device disconnected.
        Assert.False(_device.Connected);
        File.Delete(path);
    }

    [Theory]
    [InlineData("FMB")]
    [InlineData("FT")]
    public async Task ConnectsReadsWritesAndDisconnectsATrackerOfEachFamily(string family)
    {
        TrackerBase tracker = family == "FT" ? new FtTracker(FtTracker.StartingState()) : new FmbTracker(FmbTracker.StartingState());
        // Relies on StartingState listing a numeric parameter first and a text one last. Writing
        // "abc" to the first is expected to be refused below.
        var (number, text) = (tracker.State.Parameters.Keys.First(), tracker.State.Parameters.Keys.Last());
        var executor = await ConnectAsync(tracker);
        var ct = CancellationToken.None;

        var read = await executor.Configuration.OnReadConfigurationAsyncCommand(ct);
        // The values read must match the tracker's parameters in the same order.
        Assert.Equal(tracker.State.Parameters.Select(p => $"{p.Key}:{p.Value}"), read.Value.Select(v => $"{v.Key}:{v.Value}"));
        var changed = new List<ParameterObjectWithType> { new() { Id = (int)text, Value = "xyz", ParameterType = ParameterType.String } };
        Assert.True((await executor.Configuration.OnStoreConfigurationAsyncCommand(changed, ct)).IsSuccess);
        Assert.Equal("xyz", tracker.State.Parameters[text]);

        var refused = await executor.Configuration.OnStoreConfigurationAsyncCommand([new() { Id = (int)number, Value = "abc", ParameterType = ParameterType.String }], ct);
        // A refused store is a failure with a message.
        Assert.True(refused.IsFailure);
        Assert.NotEmpty(refused.Error);

        Assert.True((await executor.OnDisconnectAsyncCommand(ct)).IsSuccess);
        Assert.False(_device.Connected);
        // Disconnecting clears the connection on both the program side and the tracker side.
        Assert.False(tracker.State.Connected);
    }

    /// <summary>
    /// Accepts and discards every terminal message and port event.
    /// </summary>
    internal sealed class NoTerminal : ITerminalHubPublisher
    {
        public Task SendPortAvailabilityEventAsync(string portName, PortAvailabilityEventType eventType) => Task.CompletedTask;
        public Task SendPortMessagesForGroupAsync(string portName, IEnumerable<TerminalMessage> messages) => Task.CompletedTask;
        public Task SendPortMessagesEventAsync(IEnumerable<TerminalMessage> messages) => Task.CompletedTask;
    }
}
