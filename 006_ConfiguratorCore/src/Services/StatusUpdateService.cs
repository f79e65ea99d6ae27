using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Formatters;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.IoItems;
using Configurator.Shared.DeviceInternalStatuses.ResponseMappers;
using Configurator.Shared.Device;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models.DeviceStatus;
using NLog;

namespace Configurator.Core.Services;

/// <summary>
/// Reads the connected device's status every few seconds, keeps it on the current device, lets the
/// status monitors set their alerts and publishes the status and the I/O values to the clients.
/// </summary>
public class StatusUpdateService : IStatusUpdateService
{
    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();
    private const int StatusUpdateIntervalMs = 3 * 1000;

    private readonly CurrentDevice _currentDevice;
    private readonly ICommunication _communication;
    private readonly IAsynchronousMessagePublisher _messagePublisher;
    private readonly IJsonStatusFormatter _statusFormatter;
    /// <summary>
    /// Serializes status reads, so the loop and an outside trigger never query the device at the
    /// same time.
    /// </summary>
    private readonly SemaphoreSlim _updateSemaphore = new(1);
    private CancellationTokenSource _updateTokenSource = new();

    public StatusUpdateService(CurrentDevice currentDevice, ICommunication communication,
        IAsynchronousMessagePublisher messagePublisher, IJsonStatusFormatter statusFormatter)
    {
        _currentDevice = currentDevice;
        _communication = communication;
        _messagePublisher = messagePublisher;
        _statusFormatter = statusFormatter;
    }

    public void StartUpdating()
    {
        if (!_currentDevice.Connected || _currentDevice.StatusUpdating)
        {
            return;
        }

        _currentDevice.StatusUpdating = true;
        var cts = new CancellationTokenSource();
        // The new source is swapped in before the old one is cancelled, so a loop left from an
        // earlier start stops while the new loop gets its own token.
        Interlocked.Exchange(ref _updateTokenSource, cts).Cancel();
        _ = Task.Run(() => UpdateLoopAsync(cts.Token));
    }

    public void StopUpdating()
    {
        _updateTokenSource.Cancel();
        _currentDevice.StatusUpdating = false;
    }

    /// <summary>
    /// Publishes the status last read again, so texts made from it follow a changed language.
    /// </summary>
    public Task TranslateCurrentStatusAsync(CancellationToken ct)
    {
        var status = _currentDevice.CurrentStatuses;
        return status is null ? Task.CompletedTask : PublishAsync(status, ct);
    }

    public async Task TriggerStatusUpdateAsync(CancellationToken ct)
    {
        // No status reads while firmware is being written.
        if (!_currentDevice.Connected || _currentDevice.FirmwareUpdateInProgress)
        {
            return;
        }

        await _updateSemaphore.WaitAsync(ct);
        try
        {
            var statusResult = await _communication.Status.OnGetInternalStatusAsync(ct);
            if (statusResult.IsFailure)
            {
                Log.Warn($"Status update failed: {statusResult.Error}");
                return;
            }

            // Kept before publishing, so TranslateCurrentStatusAsync can publish this same status
            // again.
            _currentDevice.CurrentStatuses = statusResult.Value;
            if (statusResult.Value.IoStatuses is MappedIoStatuses mappedIoStatuses)
            {
                _currentDevice.Lls.AvailableSensors = mappedIoStatuses.LlsSensorsStatuses;
            }

            await PublishAsync(statusResult.Value, ct);
        }
        finally
        {
            _updateSemaphore.Release();
        }
    }

    private async Task UpdateLoopAsync(CancellationToken ct)
    {
        try
        {
            while (_currentDevice.Connected && !ct.IsCancellationRequested)
            {
                await TriggerStatusUpdateAsync(ct);
                // On cancellation the delay throws, and the OperationCanceledException handler
                // below ends the loop.
                await Task.Delay(StatusUpdateIntervalMs, ct);
            }
        }
        catch (OperationCanceledException)
        {
            Log.Debug("Status updating stopped");
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Status updating failed");
        }
        finally
        {
            // A cancelled loop leaves the flag alone. StopUpdating has already cleared it, or a
            // new StartUpdating has set it for its own loop. Only a loop that ends by disconnect
            // or error clears it here.
            if (!ct.IsCancellationRequested)
            {
                _currentDevice.StatusUpdating = false;
            }
        }
    }

    private async Task PublishAsync(CommonDeviceStatus status, CancellationToken ct)
    {
        var statusInformation = new DeviceStatusInformation(status, _currentDevice.CurrentInfo)
        {
            SupportsLvcanConfigFileUpload = _currentDevice.SupportsLvcanFileUpload,
        };
        // The monitors run first, so the alerts they set go out in the published information.
        foreach (var monitor in _currentDevice.DeviceStatusMonitors)
        {
            monitor.UpdateStatus(statusInformation, status);
        }

        await _messagePublisher.UpdateStatusInfoAsync(statusInformation, ct);

        // Only mapped and Ft statuses have an I/O format. Any other kind publishes no I/O values.
        var ioStatuses = status.IoStatuses switch
        {
            MappedIoStatuses mapped => _statusFormatter.FormatIoStatuses(mapped),
            FtIoStatuses ft => _statusFormatter.FormatFtIoStatuses(ft, _currentDevice.Layout?.FindAllIoItems() ?? Enumerable.Empty<IoItem>()),
            _ => null,
        };
        if (ioStatuses != null)
        {
            await _messagePublisher.UpdateIoStatusInfoAsync(ioStatuses, ct);
        }
    }
}
