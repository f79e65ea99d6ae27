using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Configurator.Base.Communication;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Communication.ConnectionManagers;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Portation;
using Configurator.Core.Services;
using Configurator.Logging.Base;
using Configurator.Shared.Configuration;
using Configurator.Shared.Conventions;
using Configurator.Shared.Communication.Models;
using Configurator.Shared.Device;
using Configurator.Shared.DeviceInternalStatuses.Constants;
using Configurator.Shared.DeviceInternalStatuses.Douts;
using Configurator.Shared.Models;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Helpers.Enums.FileManagement;
using Configurator.Shared.Models.Enums;
using Configurator.Tests.ConfiguratorCore.Services;
using ConfiguratorReact.Controllers;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Jalterex.Tms.ProtoMessages;
using Tracker;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Communication;

/// <summary>
/// The command page's jobs as CommandController asks them of CommandsService, on a tracker
/// stand-in connected over the loopback link.
/// </summary>
public sealed class DeviceCommandsTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this device record is shared only by the
    /// executor and service of one test.
    /// </summary>
    private readonly CurrentDevice _device = new();
    private CommandExecutor _executor;

    /// <summary>
    /// Keeps the executor in a field so a test can read statuses through the same connection and
    /// device record the service uses.
    /// </summary>
    private async Task<CommandsService> ConnectAsync(TrackerBase tracker)
    {
        _executor = await CommandExecutorTests.ConnectAsync(tracker, _device);
        return new CommandsService(_executor, _device);
    }

    [Fact]
    public async Task The_counters_asked_for_are_reset()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        var commands = await ConnectAsync(tracker);

        Assert.True((await commands.ResetSms(ResetType.Sent, default)).IsSuccess);
        Assert.True((await commands.ResetData(ResetType.Reveived, default)).IsSuccess);

        // The counters are read back through the status, so this checks what the tracker reports
        // after both resets, not what the service returned.
        var cellular = (FmbCellularStatus)(await _executor.Status.OnGetInternalStatusAsync(default)).Value.CellularInformation;
        // Only the sent SMS count and the received data bytes are zeroed. The received SMS count
        // of 3 and the 48 000 sent bytes are left as the starting state has them.
        Assert.Equal((0, 3, 48_000, 0), (cellular.SentSmsCount, cellular.ReceivedSmsCount, cellular.SentDataB, cellular.ReceivedDataB));
    }

    [Fact]
    public async Task A_digital_output_is_switched_from_the_state_the_status_showed()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        var commands = await ConnectAsync(tracker);
        // GetDoutList and ToggleDoutState work from the statuses held on the device record, so
        // those must be loaded first.
        _device.CurrentStatuses = (await _executor.Status.OnGetInternalStatusAsync(default)).Value;

        Assert.Equal([DoutState.Inactive, DoutState.Inactive], commands.GetDoutList(default).Value.Select(dout => dout.State));
        Assert.True((await commands.ToggleDoutState(1, default)).IsSuccess);
        // There are only two outputs, so output 7 is refused rather than switched.
        Assert.True((await commands.ToggleDoutState(7, default)).IsFailure);

        // The held statuses do not change with a toggle; they are read again before listing.
        _device.CurrentStatuses = (await _executor.Status.OnGetInternalStatusAsync(default)).Value;
        Assert.Equal([DoutState.Inactive, DoutState.Active], commands.GetDoutList(default).Value.Select(dout => dout.State));
    }

    [Theory]
    [InlineData("FMB")]
    [InlineData("FT")]
    public async Task A_sim_pin_is_taken_only_when_right(string family)
    {
        // The same assertions must hold for both tracker families.
        TrackerBase tracker = family == "FT" ? new FtTracker(FtTracker.StartingState()) : new FmbTracker(FmbTracker.StartingState());
        var commands = await ConnectAsync(tracker);

        var entered = await commands.ExecuteSimPinOperationAsync(0, SimPinOperationCode.EnterPin, "1234", null, default);
        // The current PIN given here is wrong, so the change is refused, one attempt is spent and
        // the PIN stays "1234".
        var wrong = await commands.ExecuteSimPinOperationAsync(0, SimPinOperationCode.ChangePin, "9999", "4321", default);

        Assert.True(entered.Value.Success);
        Assert.False(wrong.Value.Success);
        // The count in the answer and the count the tracker keeps must agree: one below the full
        // allowance.
        Assert.Equal(TrackerState.PinAttempts - 1, wrong.Value.RetriesLeft);
        Assert.Equal(TrackerState.PinAttempts - 1, tracker.State.Sims[0].PinAttemptsLeft);
        Assert.Equal("1234", tracker.State.Sims[0].Pin);
    }

    [Theory]
    [InlineData("FMB")]
    [InlineData("FT")]
    public async Task A_password_is_changed_only_from_the_one_set_and_removed(string family)
    {
        TrackerBase tracker = family == "FT" ? new FtTracker(FtTracker.StartingState()) : new FmbTracker(FmbTracker.StartingState());
        await ConnectAsync(tracker);
        var security = _executor.Security;

        // A new keyword is given twice, as new value and its repeat.
        Assert.True((await security.SetKeyword("abc12", "abc12", ConfigurationKeyType.Primary, default)).Value.ResultSuccess);
        var wrong = await security.ChangeKeyword("wrong1", "xyz12", ConfigurationKeyType.Primary, default);
        // A wrong current keyword may come back as a failed call or as a refused result; either
        // passes.
        Assert.False(wrong.IsSuccess && wrong.Value.ResultSuccess);
        Assert.True((await security.ChangeKeyword("abc12", "xyz12", ConfigurationKeyType.Primary, default)).Value.ResultSuccess);
        Assert.Equal("xyz12", tracker.State.Keys[CfgSecKey.Primary]);

        Assert.True((await security.RemoveKeyword(ConfigurationKeyType.Primary, default)).Value.ResultSuccess);
        // Removing the only key leaves the tracker with none.
        Assert.Empty(tracker.State.Keys);
    }

    /// <summary>
    /// The program's host, its link the loopback link to the tracker, connected as the client
    /// connects; the connect's answer.
    /// </summary>
    private static async Task<JsonElement> ConnectThroughTheHostAsync(HttpClient client)
    {
        await client.GetAsync("/api/authenticate?token=x");
        var connected = await client.PostAsJsonAsync("/api/en/device/connect", new { port = "ttyTEST", connectionType = 0, returnWithParameters = false });
        Assert.Equal(HttpStatusCode.OK, connected.StatusCode);
        return await connected.Content.ReadFromJsonAsync<JsonElement>();
    }

    /// <summary>
    /// Replaces the host's ICommunication with an executor on the given tracker. It uses the host's
    /// own CurrentDevice and IFileStore, so controllers and executor share one device record.
    /// </summary>
    private static WebApplicationFactory<global::ConfiguratorReact.Startup> Host(CoreServices services, TrackerBase tracker) =>
        services.WithWebHostBuilder(builder => builder.ConfigureTestServices(registered => registered.AddSingleton<ICommunication>(provider =>
            CommandExecutorTests.Executor(tracker, provider.GetRequiredService<CurrentDevice>(), provider.GetRequiredService<IFileStore>()))));

    [Theory]
    [InlineData("FMB")]
    [InlineData("FT")]
    public async Task The_recovery_keyword_is_set_changed_and_removed_and_its_parameter_follows(string family)
    {
        TrackerBase tracker = family == "FT" ? new FtTracker(FtTracker.StartingState()) : new FmbTracker(FmbTracker.StartingState());
        var directory = Directory.CreateTempSubdirectory().FullName;
        using (var services = CoreServices.Build(directory))
        using (var client = Host(services, tracker).CreateClient())
        {
            // The connect answer's id is the configuration id the editor's menu item request
            // needs.
            var id = (await ConnectThroughTheHostAsync(client)).GetProperty("id").GetInt32();
            // Joins status code and body so one assertion covers both.
            async Task<string> Answer(HttpResponseMessage response) => $"{(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}";

            Assert.Equal("200 Password set.", await Answer(await client.PostAsJsonAsync("/api/en/command/setpassword?keyNo=Recovery", "rec123")));
            Assert.Equal("200 Password changed.", await Answer(await client.PutAsJsonAsync("/api/en/command/changepassword?keyNo=Recovery", new { currentPassword = "rec123", newPassword = "rec456" })));
            // The editor must show the changed recovery keyword as the parameter's value, with an
            // empty default.
            Assert.Contains("\"parameterId\":11,\"default\":\"\",\"parameterValue\":\"rec456\"", await client.GetStringAsync($"/api/en/editor/menuitem/0?configurationId={id}"));
            // Removing takes the current keyword in the body.
            Assert.Equal("200 Password disabled.", await Answer(await client.PostAsJsonAsync("/api/en/command/removepassword?keyNo=Recovery", "rec456")));
            Assert.Empty(tracker.State.Keys);
        }
        // The temp directory is deleted only after the using blocks have disposed the host and
        // services.
        Directory.Delete(directory, true);
    }

    [Fact]
    public async Task An_fmb_trackers_connect_answers_that_its_records_can_be_read()
    {
        var directory = Directory.CreateTempSubdirectory().FullName;
        using (var services = CoreServices.Build(directory))
        using (var client = Host(services, new FmbTracker(FmbTracker.StartingState())).CreateClient())
        {
            Assert.True((await ConnectThroughTheHostAsync(client)).GetProperty("readRecordsEnabled").GetBoolean());
        }
        Directory.Delete(directory, true);
    }

    [Fact]
    public async Task A_generic_command_answers_as_its_ack_or_its_nack()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        var commands = await ConnectAsync(tracker);

        // The request, ack and nack ids are hex text, and the payload "00" goes with the request.
        var sent = await commands.SendGenericCommand(new GenericCommandArgs { RequestId = "42", ResponseAckId = "49", ResponseNackId = "FFFF", Payload = "00" }, default);
        var refused = await commands.SendGenericCommand(new GenericCommandArgs { RequestId = "99", ResponseAckId = "36", ResponseNackId = "FFFF" }, default);

        Assert.True(sent.IsSuccess);
        Assert.Equal(new byte[4], tracker.State.StatusValues[(ushort)DeviceInternalStatusIds.SentSms].Value);
        // The nack's own text (none), not a reply that could not be read.
        Assert.Equal("", refused.Error);
    }

    [Fact]
    public async Task Files_are_uploaded_read_downloaded_and_deleted_and_a_missing_one_is_not()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        var commands = await ConnectAsync(tracker);
        // The byte values run 0..255 and repeat, so a dropped or reordered piece shows in the
        // comparison.
        var bytes = Enumerable.Range(0, 1300).Select(i => (byte)i).ToArray();

        Assert.True((await commands.UploadFile("sd/a.bin", new MemoryStream(bytes), default)).IsSuccess);
        Assert.True((await commands.UploadFile("sd/b.txt", new MemoryStream("b"u8.ToArray()), default)).IsSuccess);
        Assert.Equal(1300, (await commands.GetFileInfo("sd/a.bin", default)).Value.FileSize);
        Assert.Equal(bytes, (await commands.DownloadFile("sd/a.bin", default)).Value);
        // sd/c.bin was never uploaded, so its download must fail.
        Assert.True((await commands.DownloadFile("sd/c.bin", default)).IsFailure);

        Assert.True((await commands.DeleteFiles(["sd/a.bin", "sd/b.txt"], default)).IsSuccess);
        // sd/b.txt is already gone, so deleting it again fails.
        Assert.True((await commands.DeleteFiles(["sd/b.txt"], default)).IsFailure);
        // Only the sd/ files are checked; other files in the starting state may stay.
        Assert.Empty(tracker.State.Files.Keys.Where(path => path.StartsWith("sd/")));
    }

    [Fact]
    public async Task Certificates_are_listed_by_slot_and_two_downloaded_as_one_archive()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        var commands = await ConnectAsync(tracker);
        // Each certificate's content is its own name in ASCII, so its length equals the name's
        // length.
        IFormFile Pem(string name) => new FormFile(new MemoryStream(Encoding.ASCII.GetBytes(name)), 0, name.Length, "files", name);

        Assert.True((await commands.UploadCertificates([Pem("ca.pem"), Pem("client.pem.crt")], default)).IsSuccess);
        // Listed by slot: the root certificate first, then the device certificate.
        Assert.Equal([FileManagementRequestParameterDownloadValue.RootCertificate, FileManagementRequestParameterDownloadValue.DeviceCertificate],
            (await commands.GetCertificatesInfo(default)).Value.Select(certificate => certificate.CertificateType));

        var response = new MemoryStream();
        // A file result resolves its executor and logging from RequestServices and writes into
        // Response.Body, so both are set up here.
        var http = new DefaultHttpContext { RequestServices = new ServiceCollection().AddLogging().AddMvc().Services.BuildServiceProvider(), Response = { Body = response } };
        var controller = new CommandController(commands, null) { ControllerContext = new ControllerContext { HttpContext = http } };
        // The framework runs what the action returns.
        await (await controller.DownloadCertificates(["ca.pem", "client.pem.crt"], default)).ExecuteResultAsync(controller.ControllerContext);

        using var archive = new ZipArchive(new MemoryStream(response.ToArray()));
        // The archive's entry order is not fixed by the test, so names are sorted before
        // comparing.
        Assert.Equal(["ca.pem", "client.pem.crt"], archive.Entries.Select(entry => entry.Name).Order());
    }
}
