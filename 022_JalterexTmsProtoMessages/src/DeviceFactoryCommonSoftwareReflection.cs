#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Jalterex.Tms.ProtoMessages {

  /// <summary>Holder for reflection information generated from device_factory_common_software.proto</summary>
  public static class DeviceFactoryCommonSoftwareReflection {

    #region Descriptor
    /// <summary>
    /// Assigned only in the static constructor. If that constructor throws, the field stays unset
    /// and every later use of the class raises TypeInitializationException instead of returning
    /// null.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    /// <summary>
    /// The first read of this property runs the static constructor, so callers always get the fully
    /// built descriptor and never have to initialize anything themselves.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// The runtime runs this at most once per application domain and blocks other threads until it
    /// finishes. The bytes must be decoded before the descriptor can be built from them, which is
    /// why the two steps come in this order.
    /// </summary>
    static DeviceFactoryCommonSoftwareReflection() {
      // string.Concat joins the chunks back into one base64 string, and FromBase64String throws
      // FormatException if any chunk is damaged. The resulting bytes are the serialized descriptor
      // that FromGeneratedCode parses below. Changing them without also changing the type table
      // would make the two disagree.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiRkZXZpY2VfZmFjdG9yeV9jb21tb25fc29mdHdhcmUucHJvdG8SBVBST1RP",
            "GiJkZXZpY2VfZmFjdG9yeV9jb21tb25fY29uZmlnLnByb3RvIqgLChREZXZp",
            "Y2VGYWN0b3J5UmVxdWVzdBIpCghzZXRfZG91dBgBIAEoCzIVLlBST1RPLlNl",
            "dERPVVRSZXF1ZXN0SAASKQoIZ2V0X2RvdXQYAiABKAsyFS5QUk9UTy5HZXRE",
            "T1VUUmVxdWVzdEgAEicKB2dldF9haW4YAyABKAsyFC5QUk9UTy5HZXRBSU5S",
            "ZXF1ZXN0SAASJwoHZ2V0X2RpbhgEIAEoCzIULlBST1RPLkdldERJTlJlcXVl",
            "c3RIABJHChhnZXRfcG93ZXJfc3VwcGx5X3ZvbHRhZ2UYBSABKAsyIy5QUk9U",
            "Ty5HZXRQb3dlclN1cHBseVZvbHRhZ2VSZXF1ZXN0SAASPgoTZ2V0X2JhdHRl",
            "cnlfdm9sdGFnZRgGIAEoCzIfLlBST1RPLkdldEJhdHRlcnlWb2x0YWdlUmVx",
            "dWVzdEgAEkcKGGdldF9tb2RlbV9zaWduYWxfcXVhbGl0eRgHIAEoCzIjLlBS",
            "T1RPLkdldE1vZGVtU2lnbmFsUXVhbGl0eVJlcXVlc3RIABJJChljaGVja19t",
            "b2RlbV9kYXRhX3RyYW5zZmVyGAggASgLMiQuUFJPVE8uQ2hlY2tNb2RlbURh",
            "dGFUcmFuc2ZlclJlcXVlc3RIABJCChVjaGVja19leHRlcm5hbF9tZW1vcnkY",
            "CSABKAsyIS5QUk9UTy5DaGVja0V4dGVybmFsTWVtb3J5UmVxdWVzdEgAEj8K",
            "E2NoZWNrX2FjY2VsZXJvbWV0ZXIYCiABKAsyIC5QUk9UTy5DaGVja0FjY2Vs",
            "ZXJvbWV0ZXJSZXF1ZXN0SAASQAoUd3JpdGVfdWFydF9pbnRlcmZhY2UYCyAB",
            "KAsyIC5QUk9UTy5Xcml0ZVVhcnRJbnRlcmZhY2VSZXF1ZXN0SAASPgoTcmVh",
            "ZF91YXJ0X2ludGVyZmFjZRgMIAEoCzIfLlBST1RPLlJlYWRVYXJ0SW50ZXJm",
            "YWNlUmVxdWVzdEgAEkcKGGdldF9vbmVfd2lyZV90ZW1wZXJhdHVyZRgNIAEo",
            "CzIjLlBST1RPLkdldE9uZVdpcmVUZW1wZXJhdHVyZVJlcXVlc3RIABJPChxn",
            "ZXRfZHV0X2hhcmR3YXJlX2luZm9ybWF0aW9uGA4gASgLMicuUFJPVE8uR2V0",
            "RHV0SGFyZHdhcmVJbmZvcm1hdGlvblJlcXVlc3RIABJCChV3cml0ZV9yczIz",
            "Ml9pbnRlcmZhY2UYDyABKAsyIS5QUk9UTy5Xcml0ZVJzMjMySW50ZXJmYWNl",
            "UmVxdWVzdEgAEkAKFHJlYWRfcnMyMzJfaW50ZXJmYWNlGBAgASgLMiAuUFJP",
            "VE8uUmVhZFJzMjMySW50ZXJmYWNlUmVxdWVzdEgAEkIKFXdyaXRlX3JzNDg1",
            "X2ludGVyZmFjZRgRIAEoCzIhLlBST1RPLldyaXRlUnM0ODVJbnRlcmZhY2VS",
            "ZXF1ZXN0SAASQAoUcmVhZF9yczQ4NV9pbnRlcmZhY2UYEiABKAsyIC5QUk9U",
            "Ty5SZWFkUnM0ODVJbnRlcmZhY2VSZXF1ZXN0SAASQgoVd3JpdGVfajE3MDhf",
            "aW50ZXJmYWNlGBMgASgLMiEuUFJPVE8uV3JpdGVKMTcwOEludGVyZmFjZVJl",
            "cXVlc3RIABJAChRyZWFkX2oxNzA4X2ludGVyZmFjZRgUIAEoCzIgLlBST1RP",
            "LlJlYWRKMTcwOEludGVyZmFjZVJlcXVlc3RIABJCChZnZXRfb25lX3dpcmVf",
            "c2Vuc29yX2lkGBUgASgLMiAuUFJPVE8uR2V0T25lV2lyZVNlbnNvcklEUmVx",
            "dWVzdEgAEkkKFmdldF9tb2RlbV9zaW1fcHJlc2VuY2UYFiABKAsyJy5QUk9U",
            "Ty5HZXRNb2RlbVNpbVByZXNlbmNlU3RhdHVzUmVxdWVzdEgAQgkKB3JlcXVl",
            "c3QiwAsKFURldmljZUZhY3RvcnlSZXNwb25zZRIqCghzZXRfZG91dBgBIAEo",
            "CzIWLlBST1RPLlNldERPVVRSZXNwb25zZUgAEioKCGdldF9kb3V0GAIgASgL",
            "MhYuUFJPVE8uR2V0RE9VVFJlc3BvbnNlSAASKAoHZ2V0X2FpbhgDIAEoCzIV",
            "LlBST1RPLkdldEFJTlJlc3BvbnNlSAASKAoHZ2V0X2RpbhgEIAEoCzIVLlBS",
            "T1RPLkdldERJTlJlc3BvbnNlSAASSAoYZ2V0X3Bvd2VyX3N1cHBseV92b2x0",
            "YWdlGAUgASgLMiQuUFJPVE8uR2V0UG93ZXJTdXBwbHlWb2x0YWdlUmVzcG9u",
            "c2VIABI/ChNnZXRfYmF0dGVyeV92b2x0YWdlGAYgASgLMiAuUFJPVE8uR2V0",
            "QmF0dGVyeVZvbHRhZ2VSZXNwb25zZUgAEkgKGGdldF9tb2RlbV9zaWduYWxf",
            "cXVhbGl0eRgHIAEoCzIkLlBST1RPLkdldE1vZGVtU2lnbmFsUXVhbGl0eVJl",
            "c3BvbnNlSAASSgoZY2hlY2tfbW9kZW1fZGF0YV90cmFuc2ZlchgIIAEoCzIl",
            "LlBST1RPLkNoZWNrTW9kZW1EYXRhVHJhbnNmZXJSZXNwb25zZUgAEkMKFWNo",
            "ZWNrX2V4dGVybmFsX21lbW9yeRgJIAEoCzIiLlBST1RPLkNoZWNrRXh0ZXJu",
            "YWxNZW1vcnlSZXNwb25zZUgAEkAKE2NoZWNrX2FjY2VsZXJvbWV0ZXIYCiAB",
            "KAsyIS5QUk9UTy5DaGVja0FjY2VsZXJvbWV0ZXJSZXNwb25zZUgAEkEKFHdy",
            "aXRlX3VhcnRfaW50ZXJmYWNlGAsgASgLMiEuUFJPVE8uV3JpdGVVYXJ0SW50",
            "ZXJmYWNlUmVzcG9uc2VIABI/ChNyZWFkX3VhcnRfaW50ZXJmYWNlGAwgASgL",
            "MiAuUFJPVE8uUmVhZFVhcnRJbnRlcmZhY2VSZXNwb25zZUgAEkgKGGdldF9v",
            "bmVfd2lyZV90ZW1wZXJhdHVyZRgNIAEoCzIkLlBST1RPLkdldE9uZVdpcmVU",
            "ZW1wZXJhdHVyZVJlc3BvbnNlSAASUAocZ2V0X2R1dF9oYXJkd2FyZV9pbmZv",
            "cm1hdGlvbhgOIAEoCzIoLlBST1RPLkdldER1dEhhcmR3YXJlSW5mb3JtYXRp",
            "b25SZXNwb25zZUgAEkMKFXdyaXRlX3JzMjMyX2ludGVyZmFjZRgPIAEoCzIi",
            "LlBST1RPLldyaXRlUnMyMzJJbnRlcmZhY2VSZXNwb25zZUgAEkEKFHJlYWRf",
            "cnMyMzJfaW50ZXJmYWNlGBAgASgLMiEuUFJPVE8uUmVhZFJzMjMySW50ZXJm",
            "YWNlUmVzcG9uc2VIABJDChV3cml0ZV9yczQ4NV9pbnRlcmZhY2UYESABKAsy",
            "Ii5QUk9UTy5Xcml0ZVJzNDg1SW50ZXJmYWNlUmVzcG9uc2VIABJBChRyZWFk",
            "X3JzNDg1X2ludGVyZmFjZRgSIAEoCzIhLlBST1RPLlJlYWRSczQ4NUludGVy",
            "ZmFjZVJlc3BvbnNlSAASQwoVd3JpdGVfajE3MDhfaW50ZXJmYWNlGBMgASgL",
            "MiIuUFJPVE8uV3JpdGVKMTcwOEludGVyZmFjZVJlc3BvbnNlSAASQQoUcmVh",
            "ZF9qMTcwOF9pbnRlcmZhY2UYFCABKAsyIS5QUk9UTy5SZWFkSjE3MDhJbnRl",
            "cmZhY2VSZXNwb25zZUgAEkMKFmdldF9vbmVfd2lyZV9zZW5zb3JfaWQYFSAB",
            "KAsyIS5QUk9UTy5HZXRPbmVXaXJlU2Vuc29ySURSZXNwb25zZUgAEkoKFmdl",
            "dF9tb2RlbV9zaW1fcHJlc2VuY2UYFiABKAsyKC5QUk9UTy5HZXRNb2RlbVNp",
            "bVByZXNlbmNlU3RhdHVzUmVzcG9uc2VIAEIKCghyZXNwb25zZUIeqgIbVGVs",
            "dG9uaWthLlRtcy5Qcm90b01lc3NhZ2VzYgZwcm90bzM="));
      // Reading DeviceFactoryCommonConfigReflection.Descriptor in the dependency array forces that
      // class to build its descriptor first, so the imports can be resolved. The type infos are
      // matched by position: the first entry binds to the first message in the descriptor, the
      // second to the second. Within each entry, the 22 property names, SetDout through
      // GetModemSimPresence, bind in order to the 22 fields, and "Request" or "Response" names the
      // single oneof that holds them. The three trailing nulls in each message entry mean no
      // nested enums, extensions or nested types. The two leading nulls at file level mean the
      // file declares no enums and no extensions.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Jalterex.Tms.ProtoMessages.DeviceFactoryCommonConfigReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.DeviceFactoryRequest), global::Jalterex.Tms.ProtoMessages.DeviceFactoryRequest.Parser, new[]{ "SetDout", "GetDout", "GetAin", "GetDin", "GetPowerSupplyVoltage", "GetBatteryVoltage", "GetModemSignalQuality", "CheckModemDataTransfer", "CheckExternalMemory", "CheckAccelerometer", "WriteUartInterface", "ReadUartInterface", "GetOneWireTemperature", "GetDutHardwareInformation", "WriteRs232Interface", "ReadRs232Interface", "WriteRs485Interface", "ReadRs485Interface", "WriteJ1708Interface", "ReadJ1708Interface", "GetOneWireSensorId", "GetModemSimPresence" }, new[]{ "Request" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.DeviceFactoryResponse), global::Jalterex.Tms.ProtoMessages.DeviceFactoryResponse.Parser, new[]{ "SetDout", "GetDout", "GetAin", "GetDin", "GetPowerSupplyVoltage", "GetBatteryVoltage", "GetModemSignalQuality", "CheckModemDataTransfer", "CheckExternalMemory", "CheckAccelerometer", "WriteUartInterface", "ReadUartInterface", "GetOneWireTemperature", "GetDutHardwareInformation", "WriteRs232Interface", "ReadRs232Interface", "WriteRs485Interface", "ReadRs485Interface", "WriteJ1708Interface", "ReadJ1708Interface", "GetOneWireSensorId", "GetModemSimPresence" }, new[]{ "Response" }, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
