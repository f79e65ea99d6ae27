// Stands in for an FT-family tracker: the ":tms_info\r" text reply of "TMS key:value" rows, and
// the TMS transport of 001 (frames "TM", channel, bits, sequence, length, payload, CRC) carrying
// 022's RootRequest and RootResponse on the proto channel. Answers come from the tracker's state.
using System.Globalization;
using System.Text;
using Communication.Base.Payload;
using Communication.Base.Protocol;
using Google.Protobuf;
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class FtTracker(TrackerState state) : TrackerBase(state)
{
    private const int FrameHeaderLength = 8;
    private const int CrcLength = 2;

    /// <summary>
    /// The FT tracker the program finds when nothing else is said: an FT3000, the hardware of 017's
    /// plainest FT configuration, with its two parameters.
    /// </summary>
    public static TrackerState StartingState()
        => AddLiveData(TrackerState.Of("1.4.2", "FT3000", "352093089876543", (1000, "30"), (1001, "internet")));

    protected override int MessageLength(List<byte> received)
    {
        if (received[0] != 'T' || received.Count > 1 && received[1] != 'M')
            return TextLength(received);
        if (received.Count < FrameHeaderLength)
            return 0;
        var length = FrameHeaderLength + (received[6] | received[7] << 8) + CrcLength;
        return received.Count >= length ? length : 0;
    }

    protected override byte[] Answer(byte[] message)
    {
        if (message[0] != 'T')
        {
            var (name, arguments) = SplitText(Encoding.ASCII.GetString(message));
            return TryAnswer(name, arguments, out string text) ? Encoding.ASCII.GetBytes(text) : [];
        }

        var answer = new List<byte>();
        var payloads = new EventBasedPayloadHandler();
        payloads.OnPayloadReceived += (_, e) => answer.AddRange(e.Channel == (byte)TMSChannel.Proto
            ? AnswerRequest(RootRequest.Parser.ParseFrom(e.PayloadBytes))
            : TryAnswer((TMSChannel)e.Channel, e.PayloadBytes, out byte[] other) ? other : []);
        new TmsTransportProtocolHandler(payloads).ReceiveBytes(message);
        answer.AddRange(FileChunks());
        return answer.ToArray();
    }

    /// <summary>
    /// Every response carries the request's id; a request the tracker has no answer for gets the
    /// unknown-request response.
    /// </summary>
    private byte[] AnswerRequest(RootRequest request)
    {
        if (!TryAnswer(request.RequestCase, request, out IEnumerable<RootResponse> responses))
            responses = [new RootResponse { UnknownRequest = new UnknownRequestResponse() }];
        responses = responses.ToList();
        Log?.Invoke($"{request} -> {string.Join(" ", responses)}");
        return responses.SelectMany(response =>
        {
            response.RequestId = request.RequestId;
            return TmsTransportProtocolHandler.CreateTmsPacket((byte)TMSChannel.Proto, 0, TmsBits.NoBit, response.ToByteArray());
        }).ToArray();
    }

    private static RootResponse Ack => new() { Ack = new ACKResponse() };

    [Answers(":tms_info")]
    private string Info(string arguments) => string.Concat(State.InfoRows.Select(row => $"TMS {row.Key}:{row.Value}\r"));

    [Answers(RootRequest.RequestOneofCase.Connect)]
    private IEnumerable<RootResponse> Connect(RootRequest request)
    {
        State.Connected = true;
        return [Ack];
    }

    [Answers(RootRequest.RequestOneofCase.Disconnect)]
    private IEnumerable<RootResponse> Disconnect(RootRequest request)
    {
        State.Disconnect();
        return [Ack];
    }

    /// <summary>
    /// The table comes as one part of parameters, closed by an ack. A whole number is sent as one.
    /// </summary>
    [Answers(RootRequest.RequestOneofCase.GetTable)]
    private IEnumerable<RootResponse> Table(RootRequest request) =>
    [
        new() { GetParam = new GetParametersResponse { Params = { State.CurrentParameters.Select(p => ToCfgParameter(p.Key, p.Value)) } } },
        Ack,
    ];

    private static CfgParameter ToCfgParameter(ulong id, string value) =>
        long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
            ? new CfgParameter { Id = id, IntVal = number }
            : new CfgParameter { Id = id, StrVal = value };

    /// <summary>
    /// Counts the values taken and names each one the tracker's rule refuses, with its reason.
    /// </summary>
    [Answers(RootRequest.RequestOneofCase.SetParams)]
    private IEnumerable<RootResponse> SetParameters(RootRequest request)
    {
        var response = new SetParametersResponse();
        foreach (var parameter in request.SetParams.Params)
        {
            var value = parameter.ValueCase switch
            {
                CfgParameter.ValueOneofCase.IntVal => parameter.IntVal.ToString(CultureInfo.InvariantCulture),
                CfgParameter.ValueOneofCase.DoubleVal => parameter.DoubleVal.ToString(CultureInfo.InvariantCulture),
                _ => parameter.StrVal,
            };
            if (State.Set(parameter.Id, value))
                response.NumAcked++;
            else
                response.FailedParams.Add(new SetParamFail
                {
                    Id = parameter.Id,
                    FailReason = (int)(State.Parameters.ContainsKey(parameter.Id) ? SetParamFail.Types.SetParamFailReason.ParamOutOfBounds : SetParamFail.Types.SetParamFailReason.ParamDoesNotExist),
                });
        }
        return [new RootResponse { SetParam = response }];
    }

    [Answers(RootRequest.RequestOneofCase.SaveParams)]
    private IEnumerable<RootResponse> Save(RootRequest request)
    {
        State.Store();
        return [Ack];
    }

    /// <summary>
    /// The status groups the program reads, from what the tracker knows of itself.
    /// </summary>
    [Answers(RootRequest.RequestOneofCase.StReadParams)]
    private IEnumerable<RootResponse> Status(RootRequest request) =>
    [
        new()
        {
            StReadParams = new STReadParametersResponse
            {
                Params =
                {
                    new STParameter { DevName = new STParamDeviceName { DeviceName = State[2] } },
                    new STParameter { FwVer = new STParamFWVersion { FwVersion = State[0] } },
                    new STParameter { ModemInfo = new STParamModemModuleInfo { Imei = State[3] } },
                    new STParameter { ModemSimStatuses = SimStatuses() },
                    StatusReport(),
                },
            },
        },
    ];
}
