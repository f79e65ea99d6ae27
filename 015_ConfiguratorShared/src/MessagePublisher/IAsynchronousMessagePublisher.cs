/*
 * Publishes application events to client connections: connection loss, status and sensor updates,
 * device lists, auto-update progress, rich text notifications and record read status. Every member
 * except SendRecentMessagesToConnectionAsync takes a CancellationToken, and every member except
 * UpdateConnectedDevices returns a Task.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.LayoutModels.Bluetooth;
using Configurator.Shared.EventArguments;
using Configurator.Shared.Models;
using Configurator.Shared.Models.AutoUpdate;
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Shared.MessagePublisher
{
    public interface IAsynchronousMessagePublisher
    {
        Task NotifyConnectionLostAsync(CancellationToken ct);

        Task UpdateStatusInfoAsync(DeviceStatusInformation statuses, CancellationToken ct);

        Task UpdateIoStatusInfoAsync(string ioStatuses, CancellationToken ct);

        Task UpdateDallasSensorsAsync(List<string> sensors, CancellationToken ct);

        Task UpdateLlsSensorsAsync(List<string> sensors, CancellationToken ct);

        Task UpdateDataModeAsync(byte mode, CancellationToken ct);

        Task SignalAutoUpdateDownloadedAsync(CancellationToken ct);

        Task SignalAutoUpdatePercentageAsync(int percentage, CancellationToken ct);

        /// <summary>
        /// Returns void, so callers cannot await it or observe its exceptions through a Task.
        /// </summary>
        void UpdateConnectedDevices(AvailableDevicesEventArgs availableDevices, bool isLoggingEnabled, CancellationToken ct);

        Task UpdateBluetoothDevicesListAsync(List<BluetoothDevice> devices, CancellationToken ct);

        Task SendRichTextClientNotificationAsync(string notificationType, RichTextNotification notification, CancellationToken ct);

        /// <summary>
        /// Addresses a single connection by id and takes no CancellationToken, unlike the other
        /// members here.
        /// </summary>
        Task SendRecentMessagesToConnectionAsync(string connectionId);

        Task NotifyDralavoUpdateIsAvailableAsync(DralavoUpdateInfo dralavoUpdateInfo, CancellationToken ct);
        Task SignalRecordReadStatusAsync(RecordReadStatus recordReadStatus, CancellationToken ct);
    }
}
