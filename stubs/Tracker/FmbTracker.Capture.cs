// Stands in for what an FMB tracker captures: its log (written out while logging is on), its
// accelerometer (sampled 25 times a second between the start and the stop of a capture, sent a
// second of samples a reply) and the records it keeps until they are read and removed.
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Ids = Configurator.Shared.DeviceInternalStatuses.Constants.DeviceInternalStatusIds;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The records the tracker keeps, oldest first, each as its AVL bytes.
    /// </summary>
    public List<byte[]> Records { get; } = new();

    /// <summary>
    /// How many of the oldest records the last read gave, which a remove then deletes.
    /// </summary>
    public int RecordsRead { get; set; }

    /// <summary>
    /// When the running accelerometer capture started and stopped.
    /// </summary>
    public (DateTimeOffset Start, DateTimeOffset? Stop)? AccCapture { get; set; }
}

public partial class FmbTracker
{
    private const int AccSamplesPerSecond = 25;

    /// <summary>
    /// Two records of the tracker standing where its status says: an AVL record each, its time in
    /// milliseconds, priority, longitude and latitude (in 1e-7 degrees), altitude, angle, satellites,
    /// speed, and no I/O values.
    /// </summary>
    public static void AddRecords(TrackerState state)
    {
        var now = DateTimeOffset.UtcNow;
        foreach (var minutesAgo in new[] { 2, 1 })
        {
            state.Records.Add([.. EndianBitConverter.Big.GetBytes(now.AddMinutes(-minutesAgo).ToUnixTimeMilliseconds()), 0,
                .. EndianBitConverter.Big.GetBytes(252797000), .. EndianBitConverter.Big.GetBytes(546872000),
                .. EndianBitConverter.Big.GetBytes((short)112), .. EndianBitConverter.Big.GetBytes((short)90), 13,
                .. EndianBitConverter.Big.GetBytes((short)0), 0, 0, 0, 0, 0, 0]);
        }
    }

    /// <summary>
    /// Logging on while connected: the tracker writes out its log lines, from what its status holds,
    /// each closed by CR as its other text; logging off, or on while not connected, has no answer.
    /// </summary>
    [Answers(":cfg_log")]
    private string WriteLog(string arguments)
    {
        if (arguments != "1" || !State.Connected)
            return "";
        UpdateStatusValues(State);
        var time = DateTime.UtcNow.ToString("HH:mm:ss");
        ulong Value(Ids id) => State.StatusValues.GetValueOrDefault((ushort)id).Value?.Aggregate(0UL, (number, b) => number << 8 | b) ?? 0;
        return string.Concat(new[]
        {
            $"[{time}] [GNSS] fix {Value(Ids.FixStatus)}, satellites in use {Value(Ids.GpsTotalInUse)}",
            $"[{time}] [GSM] operator {Value(Ids.CurrentOperatorCode)}, signal {Value(Ids.SignalLevel)}",
            $"[{time}] [REC] {State.Records.Count} records kept",
            $"[{time}] [SYS] uptime {Value(Ids.DeviceUptime)}",
        }.Select(line => line + "\r"));
    }

    [Answers(CommandId.StartAdvanced)]
    private IEnumerable<(ResponseId, byte[])> StartAcc(byte[] payload)
    {
        State.AccCapture = (DateTimeOffset.UtcNow, null);
        return [(ResponseId.StartAdvanced, [1])];
    }

    [Answers(CommandId.StopAdvanced)]
    private IEnumerable<(ResponseId, byte[])> StopAcc(byte[] payload)
    {
        if (State.AccCapture is { } capture)
            State.AccCapture = (capture.Start, DateTimeOffset.UtcNow);
        return [(ResponseId.StopAdvanced, [1])];
    }

    /// <summary>
    /// The count of replies that follow (a reply of the same id), then a second of samples each: its start time in milliseconds and X,
    /// Y and Z of each sample (in mg, the tracker lying flat and shaken a little along X).
    /// </summary>
    [Answers(CommandId.GetAccData)]
    private IEnumerable<(ResponseId, byte[])> AccData(byte[] payload)
    {
        if (State.AccCapture is not { Stop: { } stop } capture)
            return [(ResponseId.GetAccData, [0])];
        var seconds = (int)Math.Ceiling((stop - capture.Start).TotalSeconds);
        var replies = Enumerable.Range(0, seconds).Select(second => (byte[])
        [
            .. EndianBitConverter.Big.GetBytes(capture.Start.AddSeconds(second).ToUnixTimeMilliseconds()),
            .. Enumerable.Range(0, AccSamplesPerSecond).SelectMany(sample => (byte[])
            [
                .. EndianBitConverter.Big.GetBytes((short)(50 * Math.Sin(2 * Math.PI * sample / AccSamplesPerSecond))),
                .. EndianBitConverter.Big.GetBytes((short)(second - sample % 3)),
                .. EndianBitConverter.Big.GetBytes((short)1000),
            ]),
        ]).ToArray();
        return [(ResponseId.GetAccData, [(byte)replies.Length]), .. replies.Select(reply => (ResponseId.GetAccData, reply))];
    }

    [Answers(CommandId.GetRecordsCount)]
    private IEnumerable<(ResponseId, byte[])> RecordsCount(byte[] payload) =>
        [(ResponseId.GetRecordsCount, [1]), (ResponseId.RecordsCountResponse, EndianBitConverter.Big.GetBytes((long)State.Records.Count))];

    /// <summary>
    /// The number of records given, then their bytes; they stay until a remove.
    /// </summary>
    [Answers(CommandId.GetRecords)]
    private IEnumerable<(ResponseId, byte[])> Records(byte[] payload)
    {
        State.RecordsRead = State.Records.Count;
        if (State.RecordsRead == 0)
            return [(ResponseId.GetRecords, [0])];
        return [(ResponseId.GetRecords, [(byte)State.RecordsRead]), (ResponseId.RecordsResponse, State.Records.SelectMany(record => record).ToArray())];
    }

    [Answers(CommandId.RemoveRecords)]
    private IEnumerable<(ResponseId, byte[])> RemoveRecords(byte[] payload)
    {
        State.Records.RemoveRange(0, State.RecordsRead);
        State.RecordsRead = 0;
        return [(ResponseId.RemoveRecords, [1])];
    }
}
