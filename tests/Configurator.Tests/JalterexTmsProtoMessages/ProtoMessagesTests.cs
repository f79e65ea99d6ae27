using Google.Protobuf;
using Jalterex.Tms.ProtoMessages;
using Xunit;

namespace Configurator.Tests.JalterexTmsProtoMessages;

public class ProtoMessagesTests
{
    [Fact]
    public void Set_parameters_request_round_trips_through_its_bytes()
    {
        // Each parameter sets a different member of the value oneof: string, signed int and bytes.
        var request = new RootRequest
        {
            RequestId = 7,
            SetParams = new SetParametersRequest
            {
                Params =
                {
                    new CfgParameter { Id = 2004, StrVal = "apn" },
                    new CfgParameter { Id = 11000, IntVal = -5 },
                    new CfgParameter { Id = 12, ByteVal = ByteString.CopyFrom(1, 2, 3) },
                }
            }
        };

        var parsed = RootRequest.Parser.ParseFrom(request.ToByteArray());

        // Generated equality compares every field, so this proves the round trip loses nothing.
        Assert.Equal(request, parsed);
        Assert.Equal(RootRequest.RequestOneofCase.SetParams, parsed.RequestCase);
        // Which oneof member was set survives the bytes.
        Assert.Equal(CfgParameter.ValueOneofCase.IntVal, parsed.SetParams.Params[1].ValueCase);
        // ToString prints JSON with lowerCamel field names.
        Assert.Contains("\"strVal\": \"apn\"", parsed.ToString());
    }

    [Fact]
    public void Status_read_response_round_trips_through_its_bytes()
    {
        // Three different STParameter kinds, so their order and oneof cases can be checked after
        // parsing.
        var response = new RootResponse
        {
            RequestId = 9,
            StReadParams = new STReadParametersResponse
            {
                Params =
                {
                    new STParameter { DevName = new STParamDeviceName { DeviceName = "tracker" } },
                    new STParameter { Power = new STParamPowerSubsystem { PowerVoltageMv = 12400, ChargerStatus = STParamPowerSubsystem.Types.ChargerStatus.ChargerCharging } },
                    new STParameter { IoElementsCan = new STParamIOElements { IoElements = { new STParamIOElements.Types.STParamIOValue { Id = 3, DoubleValue = 1.5 } } } },
                }
            }
        };

        var parsed = RootResponse.Parser.ParseFrom(response.ToByteArray());

        Assert.Equal(response, parsed);
        Assert.Equal(RootResponse.ResponseOneofCase.StReadParams, parsed.ResponseCase);
        Assert.Equal(
            [STParameter.ParamOneofCase.DevName, STParameter.ParamOneofCase.Power, STParameter.ParamOneofCase.IoElementsCan],
            parsed.StReadParams.Params.Select(p => p.ParamCase));
        // Enum values print by their proto names.
        Assert.Contains("\"chargerStatus\": \"CHARGER_CHARGING\"", parsed.ToString());
    }
}
