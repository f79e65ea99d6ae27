#region Using Directives

using Configurator.Shared.Models.FELayout;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using System.Threading;
using System.Threading.Tasks;
using Tms.Protobuf;

#endregion

namespace Configurator.Core.Services;

/// <summary>
/// Controls the periodic refresh of Bluetooth beacon data; the start and stop calls take no token,
/// while a forced refresh can be cancelled.
/// </summary>
public interface IBluetoothUpdateService
{
    /// <summary>
    ///     Starts the process of actively listening for Bluetooth beacons and their data.
    /// </summary>
    void StartUpdating();

    /// <summary>
    ///     Stops the update process for bluetooth beacons and their data.
    /// </summary>
    void StopUpdating();

    /// <summary>
    ///     Forces an update of the beacons without having to wait for the normal update cycle.
    /// </summary>
    /// <param name="ct">A cancellation token to cancel an already started update.</param>
    Task ForceUpdateAsync(CancellationToken ct);
}
