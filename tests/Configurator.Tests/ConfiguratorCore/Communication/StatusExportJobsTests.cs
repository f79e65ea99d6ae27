using System.Reflection;
using Configurator.Core.Formatters;
using Configurator.Core.Portation;
using Configurator.Core.Services;
using Configurator.Shared.Device;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.DeviceInternalStatuses.ResponseMappers;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.UIWidgets;
using Configurator.StaticResources;
using ConfiguratorReact.Controllers.Editor;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Tracker;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Communication;

/// <summary>
/// The live status and data export jobs on the tracker stand-in, through the services and
/// CommandExecutor as the program joins them: status updates, the CAN header widget, the status
/// export, log, accelerometer and record capture, and dump capture.
/// </summary>
public sealed class StatusExportJobsTests
{
    private readonly CurrentDevice _device = new();
    /// <summary>
    /// DispatchProxy sends every publisher call to Recorder.Invoke, so messages are recorded, not
    /// delivered.
    /// </summary>
    private readonly IAsynchronousMessagePublisher _publisher = DispatchProxy.Create<IAsynchronousMessagePublisher, Recorder>();
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    private static TrackerBase Tracker(string family) =>
        family == "FT" ? new FtTracker(FtTracker.StartingState()) : new FmbTracker(FmbTracker.StartingState());

    /// <summary>
    /// Arguments of each recorded call to the named method, in call order.
    /// </summary>
    private List<object[]> Published(string method) => ((Recorder)_publisher).Calls.Where(call => call.Method == method).Select(call => call.Arguments).ToList();

    [Theory]
    [InlineData("FMB")]
    [InlineData("FT")]
    public async Task Status_updates_follow_the_trackers_clock_and_the_status_is_exported(string family)
    {
        var tracker = Tracker(family);
        var executor = await CommandExecutorTests.ConnectAsync(tracker, _device);
        var updates = new StatusUpdateService(_device, executor, _publisher, new JsonStatusFormatter());

        await updates.TriggerStatusUpdateAsync(default);
        // More than a second between the two updates, so the tracker's uptime must have moved even
        // at whole-second resolution.
        await Task.Delay(1100);
        await updates.TriggerStatusUpdateAsync(default);

        var statuses = Published(nameof(IAsynchronousMessagePublisher.UpdateStatusInfoAsync)).Select(arguments => (DeviceStatusInformation)arguments[0]).ToList();
        // State entry 3 is the IMEI both updates must report.
        Assert.Equal([tracker.State[3], tracker.State[3]], statuses.Select(status => status.DeviceInformation.DeviceImei));
        Assert.NotEqual(statuses[0].DeviceInformation.UpTime, statuses[1].DeviceInformation.UpTime);
        Assert.Equal(13, statuses[1].GnssStatusInformation.TotalInUse);
        var path = Path.Combine(_folder, "status.json");
        // The export runs after the updates and must carry the same IMEI.
        Assert.True(new DataExportService(executor, _device, null, _publisher).ExportStatuses(path).IsSuccess);
        Assert.Contains(tracker.State[3], File.ReadAllText(path));
    }

    [Fact]
    public void The_io_values_go_to_the_clients_by_their_io_ids()
    {
        var statuses = new MappedIoStatuses();
        // The value keeps its trailing space, and the io id is 50000.
        statuses.IoItemStatuses.Add(new InternalStatus("Ignition", "1 ", 50000, InternalStatusGroup.IoExternalStatuses));

        // The io id becomes the JSON key as text, and the value is passed through unchanged, space
        // included.
        Assert.Equal("1 ", (string)JObject.Parse(new JsonStatusFormatter().FormatIoStatuses(statuses))["50000"]);
    }

    [Fact]
    public async Task The_can_header_widget_shows_the_can_configuration_the_tracker_holds()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        // The make and model go in as the hex of their UTF-8 bytes; the widget must decode them
        // back.
        tracker.State.Take("--status", $"823=10:{Convert.ToHexString("Make Model 2019"u8)}");
        tracker.State.Take("--file", "can_config.bin=[CAN]");
        var devices = new DeviceService(_device, await CommandExecutorTests.ConnectAsync(tracker, _device), null, null, null);

        var answer = await new EditorUIWidgetsController(devices).UpdateAsync(UIWidgetType.CanbusConfigurationHeader, "w1", default);

        var state = (CanConfigurationUIWidgetState)Assert.IsType<OkObjectResult>(answer).Value;
        Assert.Equal(("w1", "Make Model 2019"), (state.Uid, state.MakeModelYear));
        // The widget time is compared with the tracker's file time in whole Unix seconds.
        Assert.Equal(tracker.State.Files["can_config.bin"].Time, new DateTimeOffset(state.CanFileTime).ToUnixTimeSeconds());
    }

    [Fact]
    public async Task The_log_and_the_accelerometer_are_captured()
    {
        var executor = await CommandExecutorTests.ConnectAsync(new FmbTracker(FmbTracker.StartingState()), _device);

        Assert.Contains("[GNSS] fix 1", (await executor.Capture.CaptureLog(TimeSpan.FromSeconds(1), default)).Value.ToString());

        Assert.True((await executor.Capture.StartCaptureAcc(1, default)).IsSuccess);
        // The capture runs about one second between start and stop.
        await Task.Delay(1000);
        Assert.True((await executor.Capture.StopCaptureAcc(default)).IsSuccess);
        var samples = await executor.Capture.UploadAccData(_folder, default);
        // One line per sample goes into the only file in the folder, so the line count equals the
        // samples over all seconds.
        Assert.Equal(samples.Value.Sum(second => second.AccCoordinates.Count), File.ReadAllLines(Directory.GetFiles(_folder).Single()).Length);
    }

    [Fact]
    public async Task Records_are_read_and_are_gone_after_a_read_that_removes_them()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        var export = new DataExportService(await CommandExecutorTests.ConnectAsync(tracker, _device), _device, null, _publisher);
        var records = tracker.State.Records.SelectMany(record => record).ToArray();

        Assert.Equal(records, (await export.ReadRecords(false, default)).Value.Data[17..]);
        Assert.Equal(records, (await export.ReadRecords(true, default)).Value.Data[17..]);

        // The removing read above leaves nothing, so a plain read now finds no records.
        Assert.Equal(Resources.NoRecords, (await export.ReadRecords(false, default)).ErrorTitle);
        Assert.NotEmpty(Published(nameof(IAsynchronousMessagePublisher.SignalRecordReadStatusAsync)));
    }

    [Theory]
    [InlineData("FMB", "dump/")]
    [InlineData("FT", "logs/")]
    public async Task A_dump_capture_saves_the_trackers_dump_files_and_tells_its_progress(string family, string dumpFolder)
    {
        // The folder the saved dumps are compared from differs by family.
        var tracker = Tracker(family);
        tracker.State.Take("--file", $"dump/crash_1.bin={new string('a', 700)}");
        // The files differ in size and content, so a mix-up shows in the byte comparison.
        tracker.State.Take("--file", $"dump/crash_2.bin={new string('b', 1500)}");
        var executor = await CommandExecutorTests.ConnectAsync(tracker, _device, new FileStore());
        var progress = new List<string>();

        // Both progress callbacks add to one list; "2/2" shows the second of two files was
        // reported.
        var result = await executor.Files.CaptureDump(_folder,
            (file, _) => Task.Run(() => progress.Add($"{file.CurrentFile}/{file.FilesCount}")),
            (chunk, _) => Task.Run(() => progress.Add($"{chunk.CurrentChunk}/{chunk.ChunksCount}")), default);

        Assert.True(result.IsSuccess);
        var dumps = tracker.State.Files.Where(file => file.Key.StartsWith(dumpFolder)).Select(file => file.Value.Bytes);
        // The saved files, sorted by path, must match the tracker's dumps byte for byte.
        Assert.Equal(dumps, Directory.GetFiles(_folder, "*", SearchOption.AllDirectories).Order().Select(File.ReadAllBytes));
        Assert.Contains("2/2", progress);
    }

    [Fact]
    public async Task A_dump_capture_without_a_device_makes_no_folder()
    {
        var executor = await CommandExecutorTests.ConnectAsync(new FmbTracker(FmbTracker.StartingState()), _device);
        // Disconnected first, so the capture below has no device.
        await executor.OnDisconnectAsyncCommand(default);
        var logs = await new SettingsService(null).GetLogPathAsync(PathType.DeviceLog);
        // A log folder that does not exist yet counts as having no subfolders.
        string[] Folders() => Directory.Exists(logs) ? Directory.GetDirectories(logs) : [];
        var before = Folders();

        var result = await new DataExportService(executor, _device, new SettingsService(null), _publisher).CaptureDump(null, null);

        Assert.Equal(Resources.DeviceNotConnected, result.Error);
        // The failure must come before any folder is made.
        Assert.Equal(before, Folders());
    }

    /// <summary>
    /// Keeps every message the program publishes to its clients.
    /// </summary>
    public class Recorder : DispatchProxy
    {
        public List<(string Method, object[] Arguments)> Calls { get; } = new();

        protected override object Invoke(MethodInfo method, object[] arguments)
        {
            // Locked because publications may come from several threads at once.
            lock (Calls)
                Calls.Add((method.Name, arguments));
            // Every call is answered with a completed task, since publisher calls are awaited.
            return Task.CompletedTask;
        }
    }
}
