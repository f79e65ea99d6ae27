using System.Collections.Concurrent;
using Communication.Base.DiscoveringServices.Events;
using CommunicationWrapper.Interfaces;
using Configurator.Core.Services.PortTracking;
using Configurator.Shared.Configuration;
using Configurator.Shared.EventArguments;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models;
using Configurator.Shared.Models.DeviceDiscovery;
using Microsoft.Extensions.Hosting;
using NLog;

namespace Configurator.Core.Services.BackgroundServices;

/// <summary>
/// Keeps the list of trackers on the machine's ports while the program runs: each port that
/// arrives is asked which device it is, and every change of the list is published. A port the
/// program is connected through is not asked again. Discovery starts once the program has started:
/// a device's family is looked up in the configurations, which the program loads while it starts.
/// </summary>
public class DeviceScanningService : IHostedService, IObserver<PortChangedEventArgs>
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly IPortDiscoveringService _portDiscoveringService;
    private readonly DeviceIdentifier _deviceIdentifier;
    private readonly IPortTracker _portTracker;
    private readonly IAsynchronousMessagePublisher _messagePublisher;
    private readonly IDynamicFeaturesChecker _dynamicFeaturesChecker;
    private readonly IHostApplicationLifetime _applicationLifetime;
    /// <summary>
    /// Keyed by port name. Identifications run as parallel fire-and-forget tasks, so the map must
    /// take concurrent writes and removals.
    /// </summary>
    private readonly ConcurrentDictionary<string, AvailableDevice> _devices = new();
    private readonly CancellationTokenSource _stopping = new();
    private IDisposable _subscription;
    private CancellationTokenRegistration _started;

    public DeviceScanningService(IPortDiscoveringService portDiscoveringService, DeviceIdentifier deviceIdentifier, IPortTracker portTracker,
        IAsynchronousMessagePublisher messagePublisher, IDynamicFeaturesChecker dynamicFeaturesChecker, IHostApplicationLifetime applicationLifetime)
    {
        _portDiscoveringService = portDiscoveringService;
        _deviceIdentifier = deviceIdentifier;
        _portTracker = portTracker;
        _messagePublisher = messagePublisher;
        _dynamicFeaturesChecker = dynamicFeaturesChecker;
        _applicationLifetime = applicationLifetime;
    }

    /// <summary>
    /// Each device yields one entry per non-empty port: the main port as Device and the debug port
    /// as Debug. A device on COM3 with debug COM4 gives two entries. ToList takes a snapshot so
    /// callers never enumerate the live map.
    /// </summary>
    public IEnumerable<TerminalDevice> GetAvailableTerminalDevices() =>
        _devices.Values.SelectMany(device => new[] { device.PortName, device.DebugPortName }
            .Zip(new[] { PortType.Device, PortType.Debug })
            .Where(port => !string.IsNullOrEmpty(port.First))
            .Select(port => new TerminalDevice(port.First, port.Second))).ToList();

    public Task StartAsync(CancellationToken cancellationToken)
    {
        // If the application has already started, Register runs the callback at once.
        _started = _applicationLifetime.ApplicationStarted.Register(() =>
        {
            _subscription = _portDiscoveringService.Subscribe(this);
            _portDiscoveringService.StartDiscoveringService();
        });
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        // The registration is disposed first, so a start callback that has not yet run cannot
        // subscribe after stop. Cancelling ends identifications and publishes still in flight.
        _started.Dispose();
        _stopping.Cancel();
        _portDiscoveringService.StopDiscoveringService();
        _subscription?.Dispose();
        return Task.CompletedTask;
    }

    public void OnNext(PortChangedEventArgs e)
    {
        switch (e.State)
        {
            case PortState.Removed:
                // Only a known device is removed and published. Removal of a port that never held
                // a tracker changes nothing.
                if (_devices.TryRemove(e.PortName, out var removed))
                {
                    _portTracker.SetRemoved(removed);
                    Publish();
                }

                break;
            case PortState.Arrived:
            case PortState.Unchanged:
                // Not awaited, so one slow port does not hold up the others. CheckPortAsync
                // catches and logs its own failures.
                _ = CheckPortAsync(e);
                break;
        }
    }

    public void OnError(Exception error) => Logger.Error(error, "Port discovery failed");

    /// <summary>
    /// When discovery ends, the list is emptied and the empty list is published.
    /// </summary>
    public void OnCompleted()
    {
        _devices.Clear();
        Publish();
    }

    private async Task CheckPortAsync(PortChangedEventArgs e)
    {
        var valid = false;
        try
        {
            // An Unchanged port that is already listed or connected is reported valid without
            // asking it again. An Arrived port is always asked.
            if (e.State == PortState.Unchanged && (_devices.ContainsKey(e.PortName) || _portTracker.IsConnected(e.PortName)))
            {
                valid = true;
                return;
            }

            var device = await _deviceIdentifier.IdentifyAsync(e.DiscoveredDevice, e.ConnectionType, _stopping.Token);
            valid = device != null;
            if (valid)
            {
                _devices[e.PortName] = device;
                _portTracker.SetArrived(device);
                Publish();
            }
        }
        catch (Exception ex)
        {
            Logger.Warn(ex, $"Device on {e.PortName} could not be identified");
        }
        finally
        {
            // Validity is reported on every path. A failure or a cancel reports the port as
            // Invalid.
            _portDiscoveringService.NotifyPortValidity(new PortEventArgs(e.DiscoveredDevice, e.ConnectionType, valid ? PortEventType.Ok : PortEventType.Invalid));
        }
    }

    /// <summary>
    /// Logging is on unless the feature flag disables it.
    /// </summary>
    private void Publish() => _messagePublisher.UpdateConnectedDevices(
        new AvailableDevicesEventArgs { Devices = _devices.Values.ToList() },
        !_dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.DisableDeviceDiscoveryLogging),
        _stopping.Token);
}
