/*
 * Sends device, status, update and notification messages from server-side services to clients of
 * ApplicationHub through its hub context, and remembers the latest message of some kinds so a
 * client that connects later can be brought up to date. Every send goes through
 * RunOnlyIfHubIsAvailableAsync, which drops the message with an error log when the configuration
 * is not a desktop application. Connected devices, the update-available notice and rich text
 * notifications are stored in AsynchronousMessageStore before being broadcast;
 * SendRecentMessagesToConnectionAsync later reads them back by key and resends each to one
 * connection id. Other messages are broadcast to all clients and not kept.
 */
using Configurator.LayoutModels.Bluetooth;
using Configurator.Shared.Configuration;
using Configurator.Shared.EventArguments;
using Configurator.Shared.JsonSerialization;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models;
using Configurator.Shared.Models.AutoUpdate;
using Configurator.Shared.Models.DeviceStatus;
using EnsureThat;
using Microsoft.AspNetCore.SignalR;
using NLog;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace ConfiguratorReact.SignalR;

public class SignalRPublisher : IAsynchronousMessagePublisher
{
    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

    private const string SendRichTextNotificationMethodName = "RichTextNotification";
    private const string UpdateAvailableDevicesMethodName = "AvailableDevicesUpdate";
    private const string NotifyUpdateIsAvailableMethodName = "ReceiveIsDralavoUpdateAvailable";

    private readonly bool _isDesktopApplication;
    private readonly IHubContext<ApplicationHub> _applicationHubContext;
    private readonly AsynchronousMessageStore _messageStore;

    public SignalRPublisher(
        BasicDralavoConfiguration basicDralavoConfiguration,
        IHubContext<ApplicationHub> applicationHubContext,
        AsynchronousMessageStore messageStore)
    {
        // The desktop flag is read once here; a null configuration throws through EnsureThat at
        // construction.
        _isDesktopApplication = Ensure.That(basicDralavoConfiguration, nameof(basicDralavoConfiguration)).IsNotNull().Value
            .IsDesktopApplication;

        _applicationHubContext = applicationHubContext;
        _messageStore = messageStore;
    }

    public async Task UpdateStatusInfoAsync(DeviceStatusInformation statuses, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync("ReceiveStatusUpdate", statuses, ct));
    }

    public async Task UpdateIoStatusInfoAsync(string ioStatuses, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync("ReceiveIoUpdate", ioStatuses, ct));
    }

    public async Task UpdateDataModeAsync(byte mode, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync("ReceiveDataModeUpdate", mode, ct));
    }

    public async Task UpdateDallasSensorsAsync(List<string> sensors, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync("ReceiveDallasSensorsUpdate", sensors, ct));
    }

    public async Task UpdateLlsSensorsAsync(List<string> sensors, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync("ReceiveLlsSensorsUpdate", sensors, ct));
    }

    public void UpdateConnectedDevices(AvailableDevicesEventArgs availableDevices, bool isLoggingEnabled, CancellationToken ct)
    {
        // Fire-and-forget: the caller does not wait for storing or sending, and if ct is already
        // cancelled the delegate never runs, so nothing is stored either.
        _ = Task.Run(() => UpdateConnectedDevicesAsync(availableDevices, isLoggingEnabled, ct), ct);
    }

    private async Task UpdateConnectedDevicesAsync(AvailableDevicesEventArgs availableDevices, bool isLoggingEnabled, CancellationToken ct)
    {
        // The key is the method name, which SendStoredMessageAsync matches exactly;
        // isLoggingEnabled only controls the debug log, and the message is stored either way.
        AddOrUpdateLatestMessage(nameof(UpdateConnectedDevicesAsync), availableDevices, isLoggingEnabled);

        await UpdateConnectedDevicesCoreAsync(availableDevices, ct);
    }

    public async Task NotifyConnectionLostAsync(CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync("NotifyConnectionLost", ct));
    }

    public async Task SignalAutoUpdateDownloadedAsync(CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() => _applicationHubContext.Clients.All.SendAsync("AutoUpdateDownloaded", ct));
    }

    public async Task SignalAutoUpdatePercentageAsync(int percentage, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() => _applicationHubContext.Clients.All.SendAsync("AutoUpdatePercentage", percentage, ct));
    }

    public async Task UpdateBluetoothDevicesListAsync(List<BluetoothDevice> devices, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync("ReceiveBluetoothDevicesUpdate", devices, ct));
    }

    public async Task SendRichTextClientNotificationAsync(
        string notificationType,
        RichTextNotification notification,
        CancellationToken ct)
    {
        Ensure.That(notification, nameof(notification)).IsNotNull();

        // One stored entry per notification type: for type "Info" the key is
        // "SendRichTextClientNotificationAsync_Info", so a new Info notification replaces the old
        // one while entries for other types are kept alongside it.
        AddOrUpdateLatestMessage($"SendRichTextClientNotificationAsync_{notificationType}", notification);

        await SendRichTextClientNotificationCoreAsync(notification, ct);
    }

    public async Task NotifyDralavoUpdateIsAvailableAsync(DralavoUpdateInfo dralavoUpdateInfo, CancellationToken ct)
    {
        AddOrUpdateLatestMessage(nameof(NotifyDralavoUpdateIsAvailableAsync), dralavoUpdateInfo);

        await NotifyDralavoUpdateIsAvailableCoreAsync(dralavoUpdateInfo, ct);
    }

    public async Task SendRecentMessagesToConnectionAsync(string connectionId)
    {
        Log.Debug($"Will send stored messages to connection `{connectionId}`");

        // Messages are resent one after another in whatever order the dictionary enumerates its
        // keys, not necessarily the order they were stored.
        foreach (var messageKey in _messageStore.GetMessageKeys())
        {
            await SendStoredMessageAsync(connectionId, messageKey);
        }
    }

    public async Task SignalRecordReadStatusAsync(RecordReadStatus recordReadStatus, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync("RecordReadStatus", recordReadStatus, ct));
    }

    private async Task SendStoredMessageAsync(string connectionId, string messageKey)
    {
        // The key decides which stored type is read and which per-connection overload resends it;
        // the generic argument must match the type stored under that key or GetMessages throws.
        // Keys matching no case are skipped.
        switch (messageKey)
        {
            case nameof(UpdateConnectedDevicesAsync):
                // Replayed sends pass CancellationToken.None, so they cannot be cancelled.
                await SendStoredMessageAsync<AvailableDevicesEventArgs>(
                    messageKey,
                    message => UpdateConnectedDevicesCoreAsync(connectionId, message, CancellationToken.None));
                break;

            case nameof(NotifyDralavoUpdateIsAvailableAsync):
                await SendStoredMessageAsync<DralavoUpdateInfo>(
                    messageKey,
                    message => NotifyDralavoUpdateIsAvailableCoreAsync(connectionId, message, CancellationToken.None));
                break;

            // Rich text keys carry a notification-type suffix, so they are matched by prefix
            // rather than by exact name.
            case string x when x.StartsWith(nameof(SendRichTextClientNotificationAsync)):
                await SendStoredMessageAsync<RichTextNotification>(
                    messageKey,
                    message => SendRichTextClientNotificationCoreAsync(connectionId, message, CancellationToken.None));
                break;
        }
    }

    private async Task SendStoredMessageAsync<T>(string messageKey, Func<T, Task> sendAction)
    {
        var message = _messageStore.GetMessages<T>(messageKey);
        // A missing key also yields default, so a null or default value is skipped instead of
        // being sent.
        if (!EqualityComparer<T>.Default.Equals(message, default))
        {
            await sendAction(message);
        }
    }

    private async Task NotifyDralavoUpdateIsAvailableCoreAsync(DralavoUpdateInfo dralavoUpdateInfo, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync(NotifyUpdateIsAvailableMethodName, dralavoUpdateInfo, ct));
    }

    /// <summary>
    /// This and the other overloads taking a connectionId address one client instead of all; they
    /// are called only when replaying stored messages.
    /// </summary>
    private async Task NotifyDralavoUpdateIsAvailableCoreAsync(
        string connectionId,
        DralavoUpdateInfo dralavoUpdateInfo,
        CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.Client(connectionId).SendAsync(NotifyUpdateIsAvailableMethodName, dralavoUpdateInfo, ct));
    }

    private async Task SendRichTextClientNotificationCoreAsync(RichTextNotification notification, CancellationToken ct)
    {
        // The notification goes out as a JSON string made with the web serializer options, not as
        // an object, so clients get the same text whether it is broadcast or replayed.
        var richTextJson = JsonSerializer.Serialize(notification, SerializerOptions.WebSerializerOptions);

        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync(SendRichTextNotificationMethodName, richTextJson, ct));
    }

    private async Task SendRichTextClientNotificationCoreAsync(string connectionId, RichTextNotification notification, CancellationToken ct)
    {
        var richTextJson = JsonSerializer.Serialize(notification, SerializerOptions.WebSerializerOptions);

        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.Client(connectionId).SendAsync(SendRichTextNotificationMethodName, richTextJson, ct));
    }

    private async Task UpdateConnectedDevicesCoreAsync(AvailableDevicesEventArgs availableDevices, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.All.SendAsync(
                UpdateAvailableDevicesMethodName,
                availableDevices,
                ct));
    }

    private async Task UpdateConnectedDevicesCoreAsync(string connectionId, AvailableDevicesEventArgs availableDevices, CancellationToken ct)
    {
        await RunOnlyIfHubIsAvailableAsync(() =>
            _applicationHubContext.Clients.Client(connectionId).SendAsync(
                UpdateAvailableDevicesMethodName,
                availableDevices,
                ct));
    }

    /// <summary>
    /// CallerMemberName fills memberName with the calling method's name, such as
    /// "UpdateStatusInfoAsync", so the log names the method that tried to send. Outside a desktop
    /// application every send is dropped here with an error log, while stored messages are still
    /// kept.
    /// </summary>
    private async Task RunOnlyIfHubIsAvailableAsync(Func<Task> actionAsync, [CallerMemberName] string memberName = "")
    {
        if (!_isDesktopApplication)
        {
            Log.Error($"Cannot send message from {memberName}. Not a desktop application, does not use SignalR");
            return;
        }

        // A null hub context is logged and the send skipped instead of throwing.
        if (_applicationHubContext == null)
        {
            Log.Error($"Found hub connection as null while sending {memberName}.");
            return;
        }

        await actionAsync();
    }

    private void AddOrUpdateLatestMessage<T>(string key, T data, bool isLoggingEnabled = true)
    {
        if (isLoggingEnabled)
        {
            Log.Debug($"Saving message with key {key} and value `{data}` of type {typeof(T)} to async message store");
        }

        // StoreMessage takes T from the static type passed here, and replay must read the entry
        // back with that same type.
        _messageStore.StoreMessage(key, data);
    }
}
