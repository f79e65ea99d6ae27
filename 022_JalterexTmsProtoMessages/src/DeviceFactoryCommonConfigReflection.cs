#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Jalterex.Tms.ProtoMessages {

  /// <summary>Holder for reflection information generated from device_factory_common_config.proto</summary>
  public static class DeviceFactoryCommonConfigReflection {

    #region Descriptor
    /// <summary>
    /// This is the only public member of the class, and the only way callers reach the descriptor.
    /// C# runs the static constructor before this getter is first used, so callers always see the
    /// value it built. If that constructor threw, every access here raises a
    /// `TypeInitializationException`, wrapping the first failure, instead of returning null.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      // The getter takes no lock. Thread safety comes from the runtime's type initialization: the
      // static constructor runs once, even when several threads touch the class at the same
      // moment. Each caller therefore gets the same `FileDescriptor` instance.
      get { return descriptor; }
    }
    /// <summary>
    /// This field is set only inside the static constructor, and the getter above is its only
    /// reader. It is not marked readonly, so any new code that assigns it would change what every
    /// caller of `Descriptor` sees.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The steps have a fixed order. The Base64 text is decoded first, then parsed into a
    /// descriptor, and only then stored in the field. Any exception along the way, such as a
    /// `FormatException` from malformed Base64 or a parse error from bad descriptor bytes, leaves
    /// the field unset. The runtime then reports it as a `TypeInitializationException` the first
    /// time the class is used, and again on every later use.
    /// </summary>
    static DeviceFactoryCommonConfigReflection() {
      // `string.Concat` joins the quoted pieces into one Base64 text before decoding. The split
      // into pieces only keeps the lines short and has no effect on the bytes. Every 4 Base64
      // characters decode to 3 bytes, so each full 60-character piece adds 45 bytes. The final
      // `==` padding means the last group of four yields just 1 byte. Changing any character
      // changes the serialized descriptor, which must stay in step with the class table passed
      // below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiJkZXZpY2VfZmFjdG9yeV9jb21tb25fY29uZmlnLnByb3RvEgVQUk9UTyI1",
            "Cg5TZXRET1VUUmVxdWVzdBISCgpwaW5fbnVtYmVyGAEgASgNEg8KB2VuYWJs",
            "ZWQYAiABKAgiJQoPU2V0RE9VVFJlc3BvbnNlEhIKCmVycm9yX2NvZGUYASAB",
            "KA0iJAoOR2V0RE9VVFJlcXVlc3QSEgoKcGluX251bWJlchgBIAEoDSI2Cg9H",
            "ZXRET1VUUmVzcG9uc2USEgoKZXJyb3JfY29kZRgBIAEoDRIPCgdlbmFibGVk",
            "GAIgASgIIiMKDUdldEFJTlJlcXVlc3QSEgoKcGluX251bWJlchgBIAEoDSI/",
            "Cg5HZXRBSU5SZXNwb25zZRISCgplcnJvcl9jb2RlGAEgASgNEhkKEW91dHB1",
            "dF92b2x0YWdlX21WGAIgASgNIiMKDUdldERJTlJlcXVlc3QSEgoKcGluX251",
            "bWJlchgBIAEoDSI1Cg5HZXRESU5SZXNwb25zZRISCgplcnJvcl9jb2RlGAEg",
            "ASgNEg8KB2VuYWJsZWQYAiABKAgiHgocR2V0UG93ZXJTdXBwbHlWb2x0YWdl",
            "UmVxdWVzdCJOCh1HZXRQb3dlclN1cHBseVZvbHRhZ2VSZXNwb25zZRISCgpl",
            "cnJvcl9jb2RlGAEgASgNEhkKEXN1cHBseV92b2x0YWdlX21WGAIgASgNIhoK",
            "GEdldEJhdHRlcnlWb2x0YWdlUmVxdWVzdCJKChlHZXRCYXR0ZXJ5Vm9sdGFn",
            "ZVJlc3BvbnNlEhIKCmVycm9yX2NvZGUYASABKA0SGQoRb3V0cHV0X3ZvbHRh",
            "Z2VfbVYYAiABKA0iHgocR2V0TW9kZW1TaWduYWxRdWFsaXR5UmVxdWVzdCJB",
            "Ch1HZXRNb2RlbVNpZ25hbFF1YWxpdHlSZXNwb25zZRISCgplcnJvcl9jb2Rl",
            "GAEgASgNEgwKBHJzc2kYAiABKAUiHwodQ2hlY2tNb2RlbURhdGFUcmFuc2Zl",
            "clJlcXVlc3QiNAoeQ2hlY2tNb2RlbURhdGFUcmFuc2ZlclJlc3BvbnNlEhIK",
            "CmVycm9yX2NvZGUYASABKA0iHAoaQ2hlY2tFeHRlcm5hbE1lbW9yeVJlcXVl",
            "c3QiZwobQ2hlY2tFeHRlcm5hbE1lbW9yeVJlc3BvbnNlEhIKCmVycm9yX2Nv",
            "ZGUYASABKA0SEAoIamVkZWNfaWQYAiABKAkSDwoHcGFydF9ubxgDIAEoCRIR",
            "CglwYXJ0X3R5cGUYBCABKAkiGwoZQ2hlY2tBY2NlbGVyb21ldGVyUmVxdWVz",
            "dCJaChpDaGVja0FjY2VsZXJvbWV0ZXJSZXNwb25zZRISCgplcnJvcl9jb2Rl",
            "GAEgASgNEgwKBHhfbWcYAiABKAUSDAoEeV9tZxgDIAEoBRIMCgR6X21nGAQg",
            "ASgFIjkKGVdyaXRlVWFydEludGVyZmFjZVJlcXVlc3QSDAoEZGF0YRgBIAMo",
            "DRIOCgZsZW5ndGgYAiABKA0iMAoaV3JpdGVVYXJ0SW50ZXJmYWNlUmVzcG9u",
            "c2USEgoKZXJyb3JfY29kZRgBIAEoDSJHChhSZWFkVWFydEludGVyZmFjZVJl",
            "cXVlc3QSFwoPZXhwZWN0ZWRfbGVuZ3RoGAIgASgNEhIKCnRpbWVvdXRfbXMY",
            "AyABKA0iTQoZUmVhZFVhcnRJbnRlcmZhY2VSZXNwb25zZRISCgplcnJvcl9j",
            "b2RlGAEgASgNEgwKBGRhdGEYAiADKA0SDgoGbGVuZ3RoGAMgASgNIjEKHEdl",
            "dE9uZVdpcmVUZW1wZXJhdHVyZVJlcXVlc3QSEQoJc2Vuc29yX2lkGAEgAygN",
            "IkoKHUdldE9uZVdpcmVUZW1wZXJhdHVyZVJlc3BvbnNlEhIKCmVycm9yX2Nv",
            "ZGUYASABKA0SFQoNdGVtcGVyYXR1cmVfQxgCIAEoBSIiCiBHZXREdXRIYXJk",
            "d2FyZUluZm9ybWF0aW9uUmVxdWVzdCKNAQohR2V0RHV0SGFyZHdhcmVJbmZv",
            "cm1hdGlvblJlc3BvbnNlEhIKCmVycm9yX2NvZGUYASABKA0SEgoKYm9hcmRf",
            "bmFtZRgCIAEoCRIdChVoYXJkd2FyZV9tb2RpZmljYXRpb24YAyABKA0SIQoZ",
            "aGFyZHdhcmVfdmVyc2lvbl9wb3NpdGlvbhgEIAEoDSI6ChpXcml0ZVJzMjMy",
            "SW50ZXJmYWNlUmVxdWVzdBIMCgRkYXRhGAEgAygNEg4KBmxlbmd0aBgCIAEo",
            "DSIxChtXcml0ZVJzMjMySW50ZXJmYWNlUmVzcG9uc2USEgoKZXJyb3JfY29k",
            "ZRgBIAEoDSJIChlSZWFkUnMyMzJJbnRlcmZhY2VSZXF1ZXN0EhcKD2V4cGVj",
            "dGVkX2xlbmd0aBgBIAEoDRISCgp0aW1lb3V0X21zGAIgASgNIk4KGlJlYWRS",
            "czIzMkludGVyZmFjZVJlc3BvbnNlEhIKCmVycm9yX2NvZGUYASABKA0SDAoE",
            "ZGF0YRgCIAMoDRIOCgZsZW5ndGgYAyABKA0iOgoaV3JpdGVSczQ4NUludGVy",
            "ZmFjZVJlcXVlc3QSDAoEZGF0YRgBIAMoDRIOCgZsZW5ndGgYAiABKA0iMQob",
            "V3JpdGVSczQ4NUludGVyZmFjZVJlc3BvbnNlEhIKCmVycm9yX2NvZGUYASAB",
            "KA0iSAoZUmVhZFJzNDg1SW50ZXJmYWNlUmVxdWVzdBIXCg9leHBlY3RlZF9s",
            "ZW5ndGgYASABKA0SEgoKdGltZW91dF9tcxgCIAEoDSJOChpSZWFkUnM0ODVJ",
            "bnRlcmZhY2VSZXNwb25zZRISCgplcnJvcl9jb2RlGAEgASgNEgwKBGRhdGEY",
            "AiADKA0SDgoGbGVuZ3RoGAMgASgNIjoKGldyaXRlSjE3MDhJbnRlcmZhY2VS",
            "ZXF1ZXN0EgwKBGRhdGEYASADKA0SDgoGbGVuZ3RoGAIgASgNIjEKG1dyaXRl",
            "SjE3MDhJbnRlcmZhY2VSZXNwb25zZRISCgplcnJvcl9jb2RlGAEgASgNIkgK",
            "GVJlYWRKMTcwOEludGVyZmFjZVJlcXVlc3QSFwoPZXhwZWN0ZWRfbGVuZ3Ro",
            "GAEgASgNEhIKCnRpbWVvdXRfbXMYAiABKA0iTgoaUmVhZEoxNzA4SW50ZXJm",
            "YWNlUmVzcG9uc2USEgoKZXJyb3JfY29kZRgBIAEoDRIMCgRkYXRhGAIgAygN",
            "Eg4KBmxlbmd0aBgDIAEoDSIbChlHZXRPbmVXaXJlU2Vuc29ySURSZXF1ZXN0",
            "IkMKGkdldE9uZVdpcmVTZW5zb3JJRFJlc3BvbnNlEhIKCmVycm9yX2NvZGUY",
            "ASABKA0SEQoJc2Vuc29yX2lkGAIgAygNIiIKIEdldE1vZGVtU2ltUHJlc2Vu",
            "Y2VTdGF0dXNSZXF1ZXN0IkkKIUdldE1vZGVtU2ltUHJlc2VuY2VTdGF0dXNS",
            "ZXNwb25zZRISCgplcnJvcl9jb2RlGAEgASgNEhAKCGluc2VydGVkGAIgASgI",
            "Qh6qAhtUZWx0b25pa2EuVG1zLlByb3RvTWVzc2FnZXNiBnByb3RvMw=="));
      // The empty `FileDescriptor` array declares no dependencies on other descriptors. In the
      // outer `GeneratedClrTypeInfo`, the two nulls mean no top-level enum types and no
      // extensions. The inner array has 44 entries, one per message class, in 22 pairs, each
      // request followed by its response. The library matches these entries to the serialized
      // message types by position, so reordering, adding or dropping an entry breaks that match.
      // Each property-name list follows the field order of its message and must name real
      // properties on the class. The nine field-less requests, such as
      // `GetPowerSupplyVoltageRequest`, pass null instead.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SetDOUTRequest), global::Jalterex.Tms.ProtoMessages.SetDOUTRequest.Parser, new[]{ "PinNumber", "Enabled" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SetDOUTResponse), global::Jalterex.Tms.ProtoMessages.SetDOUTResponse.Parser, new[]{ "ErrorCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetDOUTRequest), global::Jalterex.Tms.ProtoMessages.GetDOUTRequest.Parser, new[]{ "PinNumber" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetDOUTResponse), global::Jalterex.Tms.ProtoMessages.GetDOUTResponse.Parser, new[]{ "ErrorCode", "Enabled" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetAINRequest), global::Jalterex.Tms.ProtoMessages.GetAINRequest.Parser, new[]{ "PinNumber" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetAINResponse), global::Jalterex.Tms.ProtoMessages.GetAINResponse.Parser, new[]{ "ErrorCode", "OutputVoltageMV" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetDINRequest), global::Jalterex.Tms.ProtoMessages.GetDINRequest.Parser, new[]{ "PinNumber" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetDINResponse), global::Jalterex.Tms.ProtoMessages.GetDINResponse.Parser, new[]{ "ErrorCode", "Enabled" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetPowerSupplyVoltageRequest), global::Jalterex.Tms.ProtoMessages.GetPowerSupplyVoltageRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetPowerSupplyVoltageResponse), global::Jalterex.Tms.ProtoMessages.GetPowerSupplyVoltageResponse.Parser, new[]{ "ErrorCode", "SupplyVoltageMV" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetBatteryVoltageRequest), global::Jalterex.Tms.ProtoMessages.GetBatteryVoltageRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetBatteryVoltageResponse), global::Jalterex.Tms.ProtoMessages.GetBatteryVoltageResponse.Parser, new[]{ "ErrorCode", "OutputVoltageMV" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetModemSignalQualityRequest), global::Jalterex.Tms.ProtoMessages.GetModemSignalQualityRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetModemSignalQualityResponse), global::Jalterex.Tms.ProtoMessages.GetModemSignalQualityResponse.Parser, new[]{ "ErrorCode", "Rssi" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CheckModemDataTransferRequest), global::Jalterex.Tms.ProtoMessages.CheckModemDataTransferRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CheckModemDataTransferResponse), global::Jalterex.Tms.ProtoMessages.CheckModemDataTransferResponse.Parser, new[]{ "ErrorCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CheckExternalMemoryRequest), global::Jalterex.Tms.ProtoMessages.CheckExternalMemoryRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CheckExternalMemoryResponse), global::Jalterex.Tms.ProtoMessages.CheckExternalMemoryResponse.Parser, new[]{ "ErrorCode", "JedecId", "PartNo", "PartType" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CheckAccelerometerRequest), global::Jalterex.Tms.ProtoMessages.CheckAccelerometerRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CheckAccelerometerResponse), global::Jalterex.Tms.ProtoMessages.CheckAccelerometerResponse.Parser, new[]{ "ErrorCode", "XMg", "YMg", "ZMg" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.WriteUartInterfaceRequest), global::Jalterex.Tms.ProtoMessages.WriteUartInterfaceRequest.Parser, new[]{ "Data", "Length" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.WriteUartInterfaceResponse), global::Jalterex.Tms.ProtoMessages.WriteUartInterfaceResponse.Parser, new[]{ "ErrorCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ReadUartInterfaceRequest), global::Jalterex.Tms.ProtoMessages.ReadUartInterfaceRequest.Parser, new[]{ "ExpectedLength", "TimeoutMs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ReadUartInterfaceResponse), global::Jalterex.Tms.ProtoMessages.ReadUartInterfaceResponse.Parser, new[]{ "ErrorCode", "Data", "Length" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetOneWireTemperatureRequest), global::Jalterex.Tms.ProtoMessages.GetOneWireTemperatureRequest.Parser, new[]{ "SensorId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetOneWireTemperatureResponse), global::Jalterex.Tms.ProtoMessages.GetOneWireTemperatureResponse.Parser, new[]{ "ErrorCode", "TemperatureC" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetDutHardwareInformationRequest), global::Jalterex.Tms.ProtoMessages.GetDutHardwareInformationRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetDutHardwareInformationResponse), global::Jalterex.Tms.ProtoMessages.GetDutHardwareInformationResponse.Parser, new[]{ "ErrorCode", "BoardName", "HardwareModification", "HardwareVersionPosition" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.WriteRs232InterfaceRequest), global::Jalterex.Tms.ProtoMessages.WriteRs232InterfaceRequest.Parser, new[]{ "Data", "Length" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.WriteRs232InterfaceResponse), global::Jalterex.Tms.ProtoMessages.WriteRs232InterfaceResponse.Parser, new[]{ "ErrorCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ReadRs232InterfaceRequest), global::Jalterex.Tms.ProtoMessages.ReadRs232InterfaceRequest.Parser, new[]{ "ExpectedLength", "TimeoutMs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ReadRs232InterfaceResponse), global::Jalterex.Tms.ProtoMessages.ReadRs232InterfaceResponse.Parser, new[]{ "ErrorCode", "Data", "Length" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.WriteRs485InterfaceRequest), global::Jalterex.Tms.ProtoMessages.WriteRs485InterfaceRequest.Parser, new[]{ "Data", "Length" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.WriteRs485InterfaceResponse), global::Jalterex.Tms.ProtoMessages.WriteRs485InterfaceResponse.Parser, new[]{ "ErrorCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ReadRs485InterfaceRequest), global::Jalterex.Tms.ProtoMessages.ReadRs485InterfaceRequest.Parser, new[]{ "ExpectedLength", "TimeoutMs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ReadRs485InterfaceResponse), global::Jalterex.Tms.ProtoMessages.ReadRs485InterfaceResponse.Parser, new[]{ "ErrorCode", "Data", "Length" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.WriteJ1708InterfaceRequest), global::Jalterex.Tms.ProtoMessages.WriteJ1708InterfaceRequest.Parser, new[]{ "Data", "Length" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.WriteJ1708InterfaceResponse), global::Jalterex.Tms.ProtoMessages.WriteJ1708InterfaceResponse.Parser, new[]{ "ErrorCode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ReadJ1708InterfaceRequest), global::Jalterex.Tms.ProtoMessages.ReadJ1708InterfaceRequest.Parser, new[]{ "ExpectedLength", "TimeoutMs" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ReadJ1708InterfaceResponse), global::Jalterex.Tms.ProtoMessages.ReadJ1708InterfaceResponse.Parser, new[]{ "ErrorCode", "Data", "Length" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetOneWireSensorIDRequest), global::Jalterex.Tms.ProtoMessages.GetOneWireSensorIDRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetOneWireSensorIDResponse), global::Jalterex.Tms.ProtoMessages.GetOneWireSensorIDResponse.Parser, new[]{ "ErrorCode", "SensorId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetModemSimPresenceStatusRequest), global::Jalterex.Tms.ProtoMessages.GetModemSimPresenceStatusRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetModemSimPresenceStatusResponse), global::Jalterex.Tms.ProtoMessages.GetModemSimPresenceStatusResponse.Parser, new[]{ "ErrorCode", "Inserted" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
