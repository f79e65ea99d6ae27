#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Jalterex.Tms.ProtoMessages {

  /// <summary>Holder for reflection information generated from device_software.proto</summary>
  public static class DeviceSoftwareReflection {
    #region Descriptor

    /// <summary>File descriptor for device_software.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the cached descriptor. Reading this property is what triggers the static
      // constructor, so the value returned is never the unassigned null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned exactly once, in the static constructor, and never changed afterwards. All later
    /// reads of Descriptor share this one instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this at most once per application domain. If any step throws, for example a
    /// malformed base64 chunk or a descriptor that fails to build, the runtime raises
    /// TypeInitializationException. The class then stays unusable for the rest of the process, and
    /// every later access to Descriptor throws again.
    /// </summary>
    static DeviceSoftwareReflection() {
      // The string pieces are joined in the order written and then base64-decoded into the
      // serialized file descriptor. Reordering, dropping or editing any piece changes the decoded
      // bytes, which breaks either the decoding or the descriptor build below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChVkZXZpY2Vfc29mdHdhcmUucHJvdG8SBVBST1RPGgxjb25maWcucHJvdG8a",
            "E2ZpbGVfdHJhbnNmZXIucHJvdG8aFXN0YXR1c190cmFuc2Zlci5wcm90bxob",
            "ZXZlbnRzX21hbmFnZXJfY29uZmlnLnByb3RvIqsLCgtSb290UmVxdWVzdBIS",
            "CgpyZXF1ZXN0X2lkGAEgASgNEigKB2Nvbm5lY3QYAiABKAsyFS5QUk9UTy5D",
            "b25uZWN0UmVxdWVzdEgAEi4KCmRpc2Nvbm5lY3QYAyABKAsyGC5QUk9UTy5E",
            "aXNjb25uZWN0UmVxdWVzdEgAEjEKCmdldF9wYXJhbXMYBCABKAsyGy5QUk9U",
            "Ty5HZXRQYXJhbWV0ZXJzUmVxdWVzdEgAEjEKCnNldF9wYXJhbXMYBSABKAsy",
            "Gy5QUk9UTy5TZXRQYXJhbWV0ZXJzUmVxdWVzdEgAEjUKCWdldF90YWJsZRgG",
            "IAEoCzIgLlBST1RPLkdldFBhcmFtZXRlcnNUYWJsZVJlcXVlc3RIABIzCgtz",
            "YXZlX3BhcmFtcxgHIAEoCzIcLlBST1RPLlNhdmVQYXJhbWV0ZXJzUmVxdWVz",
            "dEgAEjMKC2xvYWRfcGFyYW1zGAggASgLMhwuUFJPVE8uTG9hZFBhcmFtZXRl",
            "cnNSZXF1ZXN0SAASNQoMcmVzZXRfcGFyYW1zGAkgASgLMh0uUFJPVE8uUmVz",
            "ZXRQYXJhbWV0ZXJzUmVxdWVzdEgAEjIKDXNpbV9waW5fZW50ZXIYCyABKAsy",
            "GS5QUk9UTy5TaW1QSU5FbnRlclJlcXVlc3RIABI0Cg5zaW1fcGluX2VuYWJs",
            "ZRgMIAEoCzIaLlBST1RPLlNpbVBJTkVuYWJsZVJlcXVlc3RIABI0Cg5zaW1f",
            "cGluX2NoYW5nZRgNIAEoCzIaLlBST1RPLlNpbVBJTkNoYW5nZVJlcXVlc3RI",
            "ABI6ChFzaW1fY2hhbmdlX2FjdGl2ZRgOIAEoCzIdLlBST1RPLlNpbUNoYW5n",
            "ZUFjdGl2ZVJlcXVlc3RIABI0Cg5jZmdzZWNfc2V0X2tleRgPIAEoCzIaLlBS",
            "T1RPLkNmZ1NlY1NldEtleVJlcXVlc3RIABJBChVjZmdzZWNfZ2V0X2FjdGl2",
            "ZV9rZXkYECABKAsyIC5QUk9UTy5DZmdTZWNHZXRBY3RpdmVLZXlSZXF1ZXN0",
            "SAASOQoQY2Znc2VjX2F1dGhvcmlzZRgRIAEoCzIdLlBST1RPLkNmZ1NlY0F1",
            "dGhvcmlzZVJlcXVlc3RIABJDChZjZmdzZWNfZ2V0X2F1dGhfc3RhdHVzGBIg",
            "ASgLMiEuUFJPVE8uQ2ZnU2VjR2V0QXV0aFN0YXR1c1JlcXVlc3RIABI0Cg5j",
            "ZmdzZWNfZ2V0X2RtaxgTIAEoCzIaLlBST1RPLkNmZ1NlY0dldERta1JlcXVl",
            "c3RIABJDChZjZmdzZWNfZ2V0X2tleXNfc3RhdHVzGBQgASgLMiEuUFJPVE8u",
            "Q2ZnU2VjR2V0S2V5c1N0YXR1c1JlcXVlc3RIABI4ChBjZmdzZWNfY2hlY2tf",
            "a2V5GBUgASgLMhwuUFJPVE8uQ2ZnU2VjQ2hlY2tLZXlSZXF1ZXN0SAASOAoO",
            "c3RfcmVhZF9wYXJhbXMYMyABKAsyHi5QUk9UTy5TVFJlYWRQYXJhbWV0ZXJz",
            "UmVxdWVzdEgAEjMKDWZpbGVfZG93bmxvYWQYZSABKAsyGi5QUk9UTy5GaWxl",
            "RG93bmxvYWRSZXF1ZXN0SAASLwoLZmlsZV91cGxvYWQYZiABKAsyGC5QUk9U",
            "Ty5GaWxlVXBsb2FkUmVxdWVzdEgAEjEKCWZpbGVfbGlzdBhnIAEoCzIcLlBS",
            "T1RPLkZpbGVMaXN0QnlUeXBlUmVxdWVzdEgAEkMKFWVuYWJsZV9ldmVudHNf",
            "c2VuZGluZxjKASABKAsyIS5QUk9UTy5FbmFibGVFdmVudHNTZW5kaW5nUmVx",
            "dWVzdEgAEkMKFWNhbmNlbF9wZXJpb2RpY19ldmVudBjLASABKAsyIS5QUk9U",
            "Ty5DYW5jZWxQZXJpb2RpY0V2ZW50UmVxdWVzdEgAQgkKB3JlcXVlc3QipQYK",
            "DFJvb3RSZXNwb25zZRISCgpyZXF1ZXN0X2lkGAEgASgNEiEKA2FjaxgCIAEo",
            "CzISLlBST1RPLkFDS1Jlc3BvbnNlSAASIwoEbmFjaxgDIAEoCzITLlBST1RP",
            "Lk5BQ0tSZXNwb25zZUgAEjgKD3Vua25vd25fcmVxdWVzdBgEIAEoCzIdLlBS",
            "T1RPLlVua25vd25SZXF1ZXN0UmVzcG9uc2VIABIxCglnZXRfcGFyYW0YBSAB",
            "KAsyHC5QUk9UTy5HZXRQYXJhbWV0ZXJzUmVzcG9uc2VIABIxCglzZXRfcGFy",
            "YW0YBiABKAsyHC5QUk9UTy5TZXRQYXJhbWV0ZXJzUmVzcG9uc2VIABI7ChFj",
            "ZmdzZWNfYWN0aXZlX2tleRgIIAEoCzIeLlBST1RPLkNmZ1NlY0FjdGl2ZUtl",
            "eVJlc3BvbnNlSAASLgoKY2Znc2VjX2RtaxgJIAEoCzIYLlBST1RPLkNmZ1Nl",
            "Y0Rta1Jlc3BvbnNlSAASPQoSY2Znc2VjX2tleXNfc3RhdHVzGAogASgLMh8u",
            "UFJPVE8uQ2ZnU2VjS2V5c1N0YXR1c1Jlc3BvbnNlSAASOQoOc3RfcmVhZF9w",
            "YXJhbXMYMyABKAsyHy5QUk9UTy5TVFJlYWRQYXJhbWV0ZXJzUmVzcG9uc2VI",
            "ABI0Cg1maWxlX2Rvd25sb2FkGGUgASgLMhsuUFJPVE8uRmlsZURvd25sb2Fk",
            "UmVzcG9uc2VIABIwCgtmaWxlX3VwbG9hZBhmIAEoCzIZLlBST1RPLkZpbGVV",
            "cGxvYWRSZXNwb25zZUgAEjIKCWZpbGVfbGlzdBhnIAEoCzIdLlBST1RPLkZp",
            "bGVMaXN0QnlUeXBlUmVzcG9uc2VIABJEChVlbmFibGVfZXZlbnRzX3NlbmRp",
            "bmcYygEgASgLMiIuUFJPVE8uRW5hYmxlRXZlbnRzU2VuZGluZ1Jlc3BvbnNl",
            "SAASRAoVY2FuY2VsX3BlcmlvZGljX2V2ZW50GMsBIAEoCzIiLlBST1RPLkNh",
            "bmNlbFBlcmlvZGljRXZlbnRSZXNwb25zZUgAQgoKCHJlc3BvbnNlIg0KC0FD",
            "S1Jlc3BvbnNlIqkKCgxOQUNLUmVzcG9uc2USEAoIY2F0ZWdvcnkYASABKAUS",
            "EgoKZXJyb3JfY29kZRgCIAEoBSJfCg1FcnJvckNhdGVnb3J5EhAKDEVDQVRf",
            "U1VDQ0VTUxAAEhAKDEVDQVRfR0VORVJJQxABEgsKB0VDQVRfRlMQAhIPCgtF",
            "Q0FUX1NRTElURRADEgwKCEVDQVRfQ01FEAQikQkKDkVDQVRfQ01FX0Vycm9y",
            "EhEKDVBIT05FX0ZBSUxVUkUQABIaChZOT19DT05ORUNUSU9OX1RPX1BIT05F",
            "EAESHwobUEhPTkVfQURBUFRPUl9MSU5LX1JFU0VSVkVEEAISGQoVT1BFUkFU",
            "SU9OX05PVF9BTExPV0VEEAMSGwoXT1BFUkFUSU9OX05PVF9TVVBQT1JURUQQ",
            "BBIXChNQSF9TSU1fUElOX1JFUVVJUkVEEAUSGAoUUEhfRlNJTV9QSU5fUkVR",
            "VUlSRUQQBhIYChRQSF9GU0lNX1BVS19SRVFVSVJFRBAHEhQKEFNJTV9OT1Rf",
            "SU5TRVJURUQQChIUChBTSU1fUElOX1JFUVVJUkVEEAsSFAoQU0lNX1BVS19S",
            "RVFVSVJFRBAMEg8KC1NJTV9GQUlMVVJFEA0SDAoIU0lNX0JVU1kQDhINCglT",
            "SU1fV1JPTkcQDxIWChJJTkNPUlJFQ1RfUEFTU1dPUkQQEBIVChFTSU1fUElO",
            "Ml9SRVFVSVJFRBAREhUKEVNJTV9QVUsyX1JFUVVJUkVEEBISDwoLTUVNT1JZ",
            "X0ZVTEwQFBIRCg1JTlZBTElEX0lOREVYEBUSDQoJTk9UX0ZPVU5EEBYSEgoO",
            "TUVNT1JZX0ZBSUxVUkUQFxIYChRURVhUX1NUUklOR19UT09fTE9ORxAYEiUK",
            "IUlOVkFMSURfQ0hBUkFDVEVSU19JTl9URVhUX1NUUklORxAZEhgKFERJQUxf",
            "U1RSSU5HX1RPT19MT05HEBoSJQohSU5WQUxJRF9DSEFSQUNURVJTX0lOX0RJ",
            "QUxfU1RSSU5HEBsSFgoSTk9fTkVUV09SS19TRVJWSUNFEB4SEwoPTkVUV09S",
            "S19USU1FT1VUEB8SLAooTkVUV09SS19OT1RfQUxMT1dFRF9FTUVSR0VOQ1lf",
            "Q0FMTFNfT05MWRAgEigKJE5FVFdPUktfUEVSU09OQUxJWkFUSU9OX1BJTl9S",
            "RVFVSVJFRBAoEigKJE5FVFdPUktfUEVSU09OQUxJWkFUSU9OX1BVS19SRVFV",
            "SVJFRBApEi8KK05FVFdPUktfU1VCU0VUX1BFUlNPTkFMSVpBVElPTl9QSU5f",
            "UkVRVUlSRUQQKhIvCitORVRXT1JLX1NVQlNFVF9QRVJTT05BTElaQVRJT05f",
            "UFVLX1JFUVVJUkVEECsSMQotU0VSVklDRV9QUk9WSURFUl9QRVJTT05BTEla",
            "QVRJT05fUElOX1JFUVVJUkVEECwSMQotU0VSVklDRV9QUk9WSURFUl9QRVJT",
            "T05BTElaQVRJT05fUFVLX1JFUVVJUkVEEC0SKgomQ09SUE9SQVRFX1BFUlNP",
            "TkFMSVpBVElPTl9QSU5fUkVRVUlSRUQQLhIqCiZDT1JQT1JBVEVfUEVSU09O",
            "QUxJWkFUSU9OX1BVS19SRVFVSVJFRBAvEhcKE0hJRERFTl9LRVlfUkVRVUlS",
            "RUQQMBIcChhFQVBfTUVUSE9EX05PVF9TVVBQT1JURUQQMRIYChRJTkNPUlJF",
            "Q1RfUEFSQU1FVEVSUxAyEgsKB1VOS05PV04QZCIxChZVbmtub3duUmVxdWVz",
            "dFJlc3BvbnNlEhcKD3JlcXVlc3RfdHlwZV9pZBgBIAEoBUIeqgIbVGVsdG9u",
            "aWthLlRtcy5Qcm90b01lc3NhZ2VzYgZwcm90bzM="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Jalterex.Tms.ProtoMessages.ConfigReflection.Descriptor, global::Jalterex.Tms.ProtoMessages.FileTransferReflection.Descriptor, global::Jalterex.Tms.ProtoMessages.StatusTransferReflection.Descriptor, global::Jalterex.Tms.ProtoMessages.EventsManagerConfigReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.RootRequest), global::Jalterex.Tms.ProtoMessages.RootRequest.Parser, new[]{ "RequestId", "Connect", "Disconnect", "GetParams", "SetParams", "GetTable", "SaveParams", "LoadParams", "ResetParams", "SimPinEnter", "SimPinEnable", "SimPinChange", "SimChangeActive", "CfgsecSetKey", "CfgsecGetActiveKey", "CfgsecAuthorise", "CfgsecGetAuthStatus", "CfgsecGetDmk", "CfgsecGetKeysStatus", "CfgsecCheckKey", "StReadParams", "FileDownload", "FileUpload", "FileList", "EnableEventsSending", "CancelPeriodicEvent" }, new[]{ "Request" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.RootResponse), global::Jalterex.Tms.ProtoMessages.RootResponse.Parser, new[]{ "RequestId", "Ack", "Nack", "UnknownRequest", "GetParam", "SetParam", "CfgsecActiveKey", "CfgsecDmk", "CfgsecKeysStatus", "StReadParams", "FileDownload", "FileUpload", "FileList", "EnableEventsSending", "CancelPeriodicEvent" }, new[]{ "Response" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ACKResponse), global::Jalterex.Tms.ProtoMessages.ACKResponse.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.NACKResponse), global::Jalterex.Tms.ProtoMessages.NACKResponse.Parser, new[]{ "Category", "ErrorCode" }, null, new[]{ typeof(global::Jalterex.Tms.ProtoMessages.NACKResponse.Types.ErrorCategory), typeof(global::Jalterex.Tms.ProtoMessages.NACKResponse.Types.ECAT_CME_Error) }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.UnknownRequestResponse), global::Jalterex.Tms.ProtoMessages.UnknownRequestResponse.Parser, new[]{ "RequestTypeId" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
