using System.Buffers.Binary;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Shared.Device;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.MessagePublisher;
using NLog;

namespace Configurator.Core.Services;

/// <summary>
/// Reads the ids of the sensors of one kind that the device sees, every few seconds while a list
/// of that kind is shown, and publishes them. The device sends each id as 8 little-endian bytes;
/// an all-zero id is an empty slot.
/// </summary>
public abstract class SensorsUpdateService
{
    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();
    private const int SensorsUpdateIntervalMs = 5 * 1000;
    private const int SensorIdLength = 8;

    private readonly SensorType _sensorType;
    private CancellationTokenSource _updateTokenSource = new();

    protected SensorsUpdateService(SensorType sensorType, CurrentDevice currentDevice, ICommunication communication, IAsynchronousMessagePublisher messagePublisher)
    {
        _sensorType = sensorType;
        CurrentDevice = currentDevice;
        Communication = communication;
        MessagePublisher = messagePublisher;
    }

    protected CurrentDevice CurrentDevice { get; }
    protected ICommunication Communication { get; }
    protected IAsynchronousMessagePublisher MessagePublisher { get; }

    /// <summary>
    /// The flag on the current device that tells whether this kind is being updated.
    /// </summary>
    protected abstract bool Updating { get; set; }

    protected abstract Task PublishAsync(List<string> sensorIds, CancellationToken ct);

    public void StartUpdating(CancellationToken ct)
    {
        if (!CurrentDevice.Connected || Updating)
        {
            return;
        }

        Updating = true;
        var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        Interlocked.Exchange(ref _updateTokenSource, cts).Cancel();
        _ = Task.Run(() => UpdateLoopAsync(cts.Token));
    }

    public void StopUpdating()
    {
        _updateTokenSource.Cancel();
        Updating = false;
    }

    public static List<string> ParseSensorIds(byte[] payload) =>
        payload.Chunk(SensorIdLength)
            .Where(id => id.Length == SensorIdLength && id.Any(b => b != 0))
            .Select(id => BinaryPrimitives.ReadUInt64LittleEndian(id).ToString("X16"))
            .ToList();

    private async Task UpdateLoopAsync(CancellationToken ct)
    {
        try
        {
            while (CurrentDevice.Connected && !ct.IsCancellationRequested)
            {
                var idsResult = await Communication.Generic.GetSenorsIds(_sensorType, ct);
                if (idsResult.IsSuccess)
                {
                    await PublishAsync(ParseSensorIds(idsResult.Value), ct);
                }
                else
                {
                    Log.Warn($"Reading {_sensorType} sensors failed: {idsResult.Error}");
                }

                await Task.Delay(SensorsUpdateIntervalMs, ct);
            }
        }
        catch (OperationCanceledException)
        {
            Log.Debug($"{_sensorType} sensors updating stopped");
        }
        finally
        {
            if (!ct.IsCancellationRequested)
            {
                Updating = false;
            }
        }
    }
}

public class DallasUpdateService : SensorsUpdateService, IDallasUpdateService
{
    public DallasUpdateService(CurrentDevice currentDevice, ICommunication communication, IAsynchronousMessagePublisher messagePublisher)
        : base(SensorType.DallasTemperature, currentDevice, communication, messagePublisher)
    {
    }

    protected override bool Updating { get => CurrentDevice.DallasUpdating; set => CurrentDevice.DallasUpdating = value; }

    protected override Task PublishAsync(List<string> sensorIds, CancellationToken ct) =>
        MessagePublisher.UpdateDallasSensorsAsync(sensorIds, ct);
}

public class LlsUpdateService : SensorsUpdateService, ILlsUpdateService
{
    public LlsUpdateService(CurrentDevice currentDevice, ICommunication communication, IAsynchronousMessagePublisher messagePublisher)
        : base(SensorType.LlsFuel, currentDevice, communication, messagePublisher)
    {
    }

    protected override bool Updating { get => CurrentDevice.LlsUpdating; set => CurrentDevice.LlsUpdating = value; }

    protected override Task PublishAsync(List<string> sensorIds, CancellationToken ct) =>
        MessagePublisher.UpdateLlsSensorsAsync(sensorIds, ct);
}
