/*
 * Tracks port state by port name, including connected or disconnected and debug-port status, and
 * records arrival or removal of AvailableDevice entries.
 */
#region Using Directives

using Configurator.Shared.Models;

#endregion

namespace Configurator.Core.Services.PortTracking;

public interface IPortTracker
{
    public void SetConnected(string portName);

    public void SetDisconnected(string portName);

    public bool IsConnected(string portName);

    public bool IsDebugPort(string portName);

    public void SetArrived(AvailableDevice device);

    public void SetRemoved(AvailableDevice device);
}
