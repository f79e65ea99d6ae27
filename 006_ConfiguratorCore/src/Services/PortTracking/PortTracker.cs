/*
 * Tracks serial ports of FmpFotaUpdates devices and broadcasts their lifecycle through the
 * terminal hub publisher. Device arrival adds a port and any debug port. SetConnected and
 * SetDisconnected flip the connected flag. Device removal drops a port at once, unless it is
 * connected. In that case the port is only marked unavailable, and the later SetDisconnected call
 * finishes the removal. All state lives in one concurrent dictionary keyed by port address.
 */
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models.DeviceDiscovery;
using Configurator.Shared.Models.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using EnsureThat;
using Configurator.Shared.Models;

namespace Configurator.Core.Services.PortTracking;

/// <inheritdoc />
public class PortTracker : IPortTracker
{
    /// <summary>
    /// Holds one entry per address. An entry with IsAvailable false is a removed port that stays
    /// only until it disconnects.
    /// </summary>
    private readonly ConcurrentDictionary<string, PortStatusWithAvailability> _portStates = new();
    private readonly ITerminalHubPublisher _hubPublisher;

    public PortTracker(ITerminalHubPublisher hubPublisher)
    {
        _hubPublisher = hubPublisher;
    }

    /// <inheritdoc />
    public void SetConnected(string portName)
    {
        // Ports that were never tracked are ignored silently, and no event is published for them.
        if (!TryGetPortState(portName, out PortStatusWithAvailability portStatus))
        {
            return;
        }

        portStatus.IsConnected = true;
        _hubPublisher.SendPortAvailabilityEventAsync(portName, PortAvailabilityEventType.Connected);
    }

    /// <inheritdoc />
    public void SetDisconnected(string portName)
    {
        if (!TryGetPortState(portName, out PortStatusWithAvailability portStatus))
        {
            return;
        }

        portStatus.IsConnected = false;
        // This completes a removal that TryRemovePort deferred earlier. Now that IsConnected is
        // false, TryRemovePort deletes the entry, so Removed is published before Disconnected.
        if (!portStatus.IsAvailable)
        {
            TryRemovePort(portName);
        }

        _hubPublisher.SendPortAvailabilityEventAsync(portName, PortAvailabilityEventType.Disconnected);
    }

    /// <inheritdoc />
    public bool IsConnected(string portName)
    {
        if (!TryGetPortState(portName, out PortStatusWithAvailability portStatus))
        {
            // Unlike the setters, the queries treat an untracked port as a caller error and throw.
            throw new ArgumentOutOfRangeException(nameof(portName), $"Port with address `{portName}` is unknown");
        }

        return portStatus.IsConnected;
    }

    /// <inheritdoc />
    public bool IsDebugPort(string portName)
    {
        if (!TryGetPortState(portName, out PortStatusWithAvailability portStatus))
        {
            throw new ArgumentOutOfRangeException(nameof(portName), $"Port with address `{portName}` is unknown");
        }

        return portStatus.Type is PortType.DebugPort;
    }

    /// <inheritdoc />
    public void SetArrived(AvailableDevice device)
    {
        // Devices of any other family are never tracked, so the queries throw for their ports.
        if (device.DeviceFamily != Base.Device.DeviceFamily.FmpFotaUpdates)
        {
            return;
        }

        // The constructor sets IsAvailable to true, and the port starts out disconnected.
        AddPort(new PortStatusWithAvailability(device.PortName, PortType.ComPort, false));

        if (device.DebugPortName is not null)
        {
            AddPort(new PortStatusWithAvailability(device.DebugPortName, PortType.DebugPort, false));
        }
    }

    /// <inheritdoc />
    public void SetRemoved(AvailableDevice device)
    {
        EnsureArg.IsNotNull(device, nameof(device));
        // If PortName is null or empty, the check inside TryRemovePort throws, and the debug port
        // is not processed.
        TryRemovePort(device?.PortName);

        if (device.DebugPortName is not null)
        {
            TryRemovePort(device.DebugPortName);
        }
    }

    private void AddPort(PortStatusWithAvailability portStatus)
    {
        // Added is published even when the address is already tracked.
        _hubPublisher.SendPortAvailabilityEventAsync(portStatus.Address, PortAvailabilityEventType.Added);

        // A port that was marked removed while still connected is revived here, keeping its
        // connection state, and the new object is discarded.
        if (TryGetPortState(portStatus.Address, out PortStatusWithAvailability trackerPortState))
        {
            trackerPortState.IsAvailable = true;
            return;
        }

        _ = _portStates.TryAdd(portStatus.Address, portStatus);
    }

    private void TryRemovePort(string portName)
    {
        EnsureArg.IsNotNullOrEmpty(portName, nameof(portName));
        if (!TryGetPortState(portName, out PortStatusWithAvailability trackerPortState))
        {
            return;
        }

        // If the port to remove is not only available but also is in use, mark it as unavailable and remove when it is
        // no longer in use.
        if (trackerPortState.IsConnected)
        {
            MarkPortAsRemoved(trackerPortState);
            return;
        }

        RemovePort(portName);
    }

    private static void MarkPortAsRemoved(PortStatusWithAvailability portStatus)
    {
        portStatus.IsAvailable = false;
    }

    private void RemovePort(string portName)
    {
        if (!TryGetPortState(portName, out PortStatusWithAvailability _))
        {
            return;
        }

        // Only the call whose TryRemove succeeds publishes Removed, so concurrent removals of one
        // port raise a single event.
        if (_portStates.TryRemove(portName, out PortStatusWithAvailability _))
        {
            _hubPublisher.SendPortAvailabilityEventAsync(portName, PortAvailabilityEventType.Removed);
        }
    }

    private bool TryGetPortState(string portName, out PortStatusWithAvailability trackerPortState)
    {
        return _portStates.TryGetValue(portName, out trackerPortState);
    }

    private class PortStatusWithAvailability : PortStatus
    {
        public PortStatusWithAvailability(string address, PortType type, bool isConnected)
            : base(address, type, isConnected)
        {
            IsAvailable = true;
        }

        /// <summary>
        /// False means removal is pending until the port disconnects.
        /// </summary>
        public bool IsAvailable { get; set; }
    }
}
