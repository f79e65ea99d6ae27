using System.Text;
using Communication.Base.Payload;
using Communication.Base.Protocol;
using Configurator.Base.Communication;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Communication.ConnectionManagers;
using Configurator.Firmware.Update.Reader;
using Configurator.LayoutModels.Enums;
using Configurator.Logging.Base;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.Firmware.FirmwareUpdate;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Enums;
using Google.Protobuf;
using Jalterex.Tms.ProtoMessages;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Communication;

/// <summary>
/// Both tracker families, each played at the far end of a loopback link, through CommandExecutor
/// as DeviceService drives it: read the info on the port, connect, read and write parameters,
/// disconnect.
/// </summary>
public sealed class CommandExecutorTests
{
    private const string Port = "ttyTEST";
    private readonly Dictionary<string, string> _parameters = new() { ["101"] = "5", ["102"] = "abc" };
    private readonly List<byte> _answer = new();
    private readonly List<RootRequest.RequestOneofCase> _requests = new();
    private readonly CurrentDevice _device = new();
    private bool _connected;
    private bool _refuse;

    private static string Info(string rowStart, string hwVersion) => string.Concat(
        new[] { "0:3.28.1", "1:1.0.0", $"2:{hwVersion}", "3:352093081234567", "5:WORKING", "6:ABSENT" }.Select(row => $"{rowStart}{row}\r"));

    /// <summary>
    /// The FMB tracker answers a binary command (its frame starts with the protocol id "FMBX") with
    /// a reply of an id none expects, as one that has no such status.
    /// </summary>
    private byte[] Fmb(byte[] bytes) => bytes[0] == (byte)'F' ? [.. bytes[..8], 0xFF, 0xFF, 0, 0, 0, 0] : Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(bytes) switch
    {
        ":cfg_info\r:tms_info\r" => Info("cfg_info:", "FMB920"),
        ":cfg_connect\r" => "<CFG_CONNECT>\r",
        ":cfg_disconnect\r" => "",
        ":cfg_read\r" => string.Join(";", _parameters.Select(p => $"{p.Key}:{p.Value}")) + "\u0017\u001c\u0014\0\r",
        ":cfg_store\r" => "<CFG_STORE>1\r",
        var text when text.StartsWith(":cfg_setparam:") => $"<SETPARAM_RESULT>{(_refuse ? 0 : Store(text[14..^1].Split(';')))}\r",
        _ => "",
    });

    private int Store(IEnumerable<string> entries) =>
        entries.Select(entry => entry.Split(':')).Count(pair => (_parameters[pair[0]] = pair[1]) != null);

    private byte[] Ft(byte[] bytes)
    {
        if (!_connected && Encoding.ASCII.GetString(bytes) == ":cfg_log:0\r")
            return [];
        if (bytes[0] != (byte)'T')
            return Encoding.ASCII.GetBytes(Info("TMS ", "FT3000"));

        _answer.Clear();
        var received = new EventBasedPayloadHandler();
        received.OnPayloadReceived += (_, e) => Answer(RootRequest.Parser.ParseFrom(e.PayloadBytes));
        new TmsTransportProtocolHandler(received).ReceiveBytes(bytes);
        return _answer.ToArray();
    }

    private void Answer(RootRequest request)
    {
        _requests.Add(request.RequestCase);
        var ack = new RootResponse { RequestId = request.RequestId, Ack = new ACKResponse() };
        var response = request.RequestCase switch
        {
            RootRequest.RequestOneofCase.GetTable => new RootResponse { RequestId = request.RequestId, GetParam = new GetParametersResponse { Params = { _parameters.Select(p => new CfgParameter { Id = ulong.Parse(p.Key), StrVal = p.Value }) } } },
            RootRequest.RequestOneofCase.SetParams => new RootResponse { RequestId = request.RequestId, SetParam = SetParams(request.SetParams) },
            RootRequest.RequestOneofCase.CfgsecGetActiveKey => new RootResponse { RequestId = request.RequestId, CfgsecActiveKey = new CfgSecActiveKeyResponse { KeyNo = CfgSecKey.NoKey } },
            _ => ack,
        };
        _connected |= request.RequestCase == RootRequest.RequestOneofCase.Connect;
        Send(response);
        if (request.RequestCase == RootRequest.RequestOneofCase.GetTable)
            Send(ack);
    }

    private SetParametersResponse SetParams(SetParametersRequest request)
    {
        var response = new SetParametersResponse();
        foreach (var parameter in request.Params)
        {
            if (_refuse)
                response.FailedParams.Add(new SetParamFail { Id = parameter.Id, FailReason = (int)SetParamFail.Types.SetParamFailReason.ParamOutOfBounds });
            else
                (_parameters[parameter.Id.ToString()], response.NumAcked) = (parameter.StrVal, response.NumAcked + 1);
        }
        return response;
    }

    private void Send(IMessage message) =>
        _answer.AddRange(TmsTransportProtocolHandler.CreateTmsPacket((byte)TMSChannel.Proto, 0, TmsBits.NoBit, message.ToByteArray()));

    /// <summary>
    /// An FMB tracker that accepts the update query, enters boot mode and takes YMODEM blocks.
    /// </summary>
    private byte[] FmbFlash(byte[] bytes) => bytes[0] switch
    {
        0x02 => Encoding.ASCII.GetBytes("\x6").Concat(Flashed(bytes[3..^2])).ToArray(),
        0x01 or 0x04 => Encoding.ASCII.GetBytes(bytes[0] == 0x04 || bytes[3] != 0 ? "\u0006C" : "\x6"),
        _ => Encoding.ASCII.GetString(bytes) switch
        {
            var text when text.StartsWith(":cfg_updquery:") => Encoding.ASCII.GetBytes("<UPDQUERY>:0\r"),
            ".tst_device_info\r\n" => Encoding.ASCII.GetBytes("tst:fm_device_inf:03.27.07\r\n"),
            ".imei\r\n" => Encoding.ASCII.GetBytes("IMEI:352093081234567\r"),
            ".boot\r\n" => Encoding.ASCII.GetBytes("C"),
            _ => Fmb(bytes),
        },
    };

    private byte[] Flashed(byte[] block)
    {
        _answer.AddRange(block);
        return [];
    }

    private async Task<CommandExecutor> ConnectAsync(Func<byte[], byte[]> tracker)
    {
        var loggerFactory = new DummyLoggerFactory();
        var features = new SimpleDynamicFeaturesChecker();
        var executor = new CommandExecutor(_device, new ConnectionManager(new StpLoopbackLink(tracker), _device, new NoTerminal(), loggerFactory, 20000, features), null, loggerFactory, features);
        var info = await executor.Generic.OnGetDeviceInfoFromPort(Port, ConnectionType.Serial, default);
        _device.Initialize(Port, ConnectionType.Serial, info.Value, new CurrentConfigurationContext());
        Assert.True((await executor.OnConnectAsyncCommand(false, default)).IsSuccess);
        return executor;
    }

    [Fact]
    public async Task An_ft_trackers_keyword_is_checked_without_being_set()
    {
        var executor = await ConnectAsync(Ft);

        Assert.True((await executor.Security.CheckKeyword(ConfigurationKeyType.ROOT, "abc12", default)).IsSuccess);
        Assert.Contains(RootRequest.RequestOneofCase.CfgsecCheckKey, _requests);
        Assert.DoesNotContain(RootRequest.RequestOneofCase.CfgsecSetKey, _requests);
    }

    [Fact]
    public async Task An_fmb_tracker_that_accepts_the_firmware_is_flashed_with_its_image()
    {
        var executor = await ConnectAsync(FmbFlash);
        var image = Enumerable.Range(0, 1500).Select(i => (byte)i).ToArray();
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, [4, 0, .. BitConverter.GetBytes(image.Length), .. image]);

        var result = await executor.Firmware.UpdateFirmware(new FirmwareConfiguration(path, "352093081234567", new Version(3, 28, 1), false, false), _ => { }, default);

        Assert.Equal(FirmwareUpdateResultType.Ok, result.Type);
        Assert.Equal(image, _answer.Take(image.Length));
        Assert.False(_device.Connected);
        File.Delete(path);
    }

    [Theory]
    [InlineData("FMB920")]
    [InlineData("FT3000")]
    public async Task ConnectsReadsWritesAndDisconnectsATrackerOfEachFamily(string hwVersion)
    {
        var ft = hwVersion.StartsWith("FT");
        var loggerFactory = new DummyLoggerFactory();
        var features = new SimpleDynamicFeaturesChecker();
        var manager = new ConnectionManager(new StpLoopbackLink(ft ? Ft : Fmb), _device, new NoTerminal(), loggerFactory, 20000, features);
        var executor = new CommandExecutor(_device, manager, null, loggerFactory, features);
        var ct = CancellationToken.None;

        var info = await executor.Generic.OnGetDeviceInfoFromPort(Port, ConnectionType.Serial, ct);
        Assert.Equal(hwVersion, info.Value.HwVersion);
        _device.Initialize(Port, ConnectionType.Serial, info.Value, new CurrentConfigurationContext());
        Assert.True((await executor.OnConnectAsyncCommand(false, ct)).IsSuccess);

        var read = await executor.Configuration.OnReadConfigurationAsyncCommand(ct);
        Assert.Equal(["101:5", "102:abc"], read.Value.Select(v => $"{v.Key}:{v.Value}"));
        var changed = new List<ParameterObjectWithType> { new() { Id = 102, Value = "xyz", ParameterType = ParameterType.String } };
        Assert.True((await executor.Configuration.OnStoreConfigurationAsyncCommand(changed, ct)).IsSuccess);
        Assert.Equal("xyz", _parameters["102"]);

        _refuse = true;
        var refused = await executor.Configuration.OnStoreConfigurationAsyncCommand(changed, ct);
        Assert.True(refused.IsFailure);
        Assert.NotEmpty(refused.Error);

        Assert.True((await executor.OnDisconnectAsyncCommand(ct)).IsSuccess);
        Assert.False(_device.Connected);
    }

    private sealed class NoTerminal : ITerminalHubPublisher
    {
        public Task SendPortAvailabilityEventAsync(string portName, PortAvailabilityEventType eventType) => Task.CompletedTask;
        public Task SendPortMessagesForGroupAsync(string portName, IEnumerable<TerminalMessage> messages) => Task.CompletedTask;
        public Task SendPortMessagesEventAsync(IEnumerable<TerminalMessage> messages) => Task.CompletedTask;
    }
}
