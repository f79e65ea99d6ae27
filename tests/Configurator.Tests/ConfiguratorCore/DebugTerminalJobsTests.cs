using Communication.Base.DiscoveringServices;
using Communication.Base.DiscoveringServices.Events;
using CommunicationWrapper.DiscoveringServices;
using Configurator.Base.Communication;
using Configurator.Base.Device;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Communication.ConnectionManagers;
using Configurator.Core.Services.PortTracking;
using Configurator.Logging.Base;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Enums;
using Configurator.Tests.ConfiguratorCore.Communication;
using Tracker;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore;

/// <summary>
/// The debug terminal's jobs: the ports it lists, which of them it opens, and a text command to the
/// connected tracker (its debug packets are decoded as DebugPortListenerTests show).
/// </summary>
public sealed class DebugTerminalJobsTests
{
    /// <summary>
    /// By-id links named for one USB device with interfaces if00 and if02 must give if00's target
    /// as the port and if02's target as that device's debug port.
    /// </summary>
    [Fact]
    public async Task A_usb_devices_first_interface_is_its_port_and_the_next_its_debug_port()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var (port, debugPort) = (Path.Combine(folder, "ttyACM0"), Path.Combine(folder, "ttyACM1"));
        File.Create(port).Dispose();
        File.Create(debugPort).Dispose();
        Directory.CreateDirectory(Path.Combine(folder, "by-id"));
        File.CreateSymbolicLink(Path.Combine(folder, "by-id", "usb-Maker_FT3100_0001-if00"), port);
        File.CreateSymbolicLink(Path.Combine(folder, "by-id", "usb-Maker_FT3100_0001-if02"), debugPort);
        // The factory watches the by-id folder given here rather than a system one, so the links
        // made above are the only devices it sees.
        var discovery = new DiscoveringServiceFactory(new DummyLoggerFactory(), Path.Combine(folder, "by-id"));
        var found = new TaskCompletionSource<DiscoveredDevice>();
        using var subscription = discovery.Subscribe(new Ports(e =>
        {
            // Only the arrival of the if00 port completes the wait; events for any other port pass
            // through.
            if (e.State == PortState.Arrived && e.PortName == port)
                found.TrySetResult(e.DiscoveredDevice);
            // Every event is answered as Invalid, including the awaited one; the test reads the
            // discovered device and needs no validated connection.
            discovery.NotifyPortValidity(new PortEventArgs(e.DiscoveredDevice, e.ConnectionType, PortEventType.Invalid));
        }));

        discovery.StartDiscoveringService();
        // A missed arrival ends in a timeout after 10 seconds instead of a hung test.
        var device = await found.Task.WaitAsync(TimeSpan.FromSeconds(10));
        // Discovery is stopped before the assertions, so no further events arrive while they run.
        discovery.StopDiscoveringService();

        Assert.Equal(debugPort, device.DebugPortAddress);
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Only the FmpFotaUpdates family's ports are opened here; an FMB device's ports stay unknown
    /// to the manager even after it arrives.
    /// </summary>
    [Fact]
    public async Task The_terminal_opens_only_the_ports_of_the_tracked_family_and_a_device_port_once_the_editor_holds_it()
    {
        var tracker = new PortTracker(new Terminal());
        var ports = new PortManager(tracker, new Terminal(), null, new DummyLoggerFactory());
        tracker.SetArrived(new AvailableDevice { PortName = "/dev/fmb", DebugPortName = "/dev/fmb-debug", DeviceFamily = DeviceFamily.FMB });
        var ft = new AvailableDevice { PortName = "/dev/ft", DebugPortName = "/dev/ft-debug", DeviceFamily = DeviceFamily.FmpFotaUpdates };
        tracker.SetArrived(ft);

        // The FMB debug port was reported as arrived, yet it is refused as not found.
        Assert.Equal("Port not found: /dev/fmb-debug.", (await ports.ConnectAsync("/dev/fmb-debug", "hub", default)).Error);
        Assert.True(tracker.IsDebugPort("/dev/ft-debug"));
        // The device port is refused until the tracker marks it connected.
        Assert.True((await ports.ConnectAsync("/dev/ft", "hub", default)).IsFailure);
        tracker.SetConnected("/dev/ft");
        Assert.True((await ports.ConnectAsync("/dev/ft", "hub", default)).IsSuccess);
        // Once its device is removed, the debug port is no longer known, so connecting gives the
        // same not-found error as an unknown port.
        tracker.SetRemoved(ft);
        Assert.Equal("Port not found: /dev/ft-debug.", (await ports.ConnectAsync("/dev/ft-debug", "hub", default)).Error);
    }

    [Fact]
    public async Task A_text_command_reaches_the_ft_tracker_and_its_answer_the_terminal_of_its_port()
    {
        var tracker = new FtTracker(FtTracker.StartingState());
        var terminal = new Terminal();
        var device = new CurrentDevice();
        var executor = await CommandExecutorTests.ConnectAsync(tracker, device, terminal: terminal);

        Assert.True((await executor.Generic.OnSendTextCommandToDeviceAsync("getparam 1000", default)).IsSuccess);

        // The answer must reach the terminal publisher passed to the connection, carrying the
        // value 30 that the starting state holds for parameter 1000.
        Assert.Equal("Param ID:1000 Value:30", (await terminal.Message.Task.WaitAsync(TimeSpan.FromSeconds(10))).Message);
    }

    /// <summary>
    /// Adapts a lambda to IObserver; errors and completion are ignored, so a failing discovery
    /// shows up only as the wait timing out.
    /// </summary>
    private sealed class Ports(Action<PortChangedEventArgs> onNext) : IObserver<PortChangedEventArgs>
    {
        public void OnNext(PortChangedEventArgs value) => onNext(value);
        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }

    /// <summary>
    /// Records only the first message of the first group send; TrySetResult ignores every later
    /// one.
    /// </summary>
    private sealed class Terminal : ITerminalHubPublisher
    {
        public TaskCompletionSource<TerminalMessage> Message { get; } = new();
        public Task SendPortAvailabilityEventAsync(string portName, PortAvailabilityEventType eventType) => Task.CompletedTask;
        public Task SendPortMessagesForGroupAsync(string portName, IEnumerable<TerminalMessage> messages)
        {
            // First throws on an empty batch, so a send with no messages faults instead of
            // completing the wait.
            Message.TrySetResult(messages.First());
            return Task.CompletedTask;
        }
        public Task SendPortMessagesEventAsync(IEnumerable<TerminalMessage> messages) => Task.CompletedTask;
    }
}
