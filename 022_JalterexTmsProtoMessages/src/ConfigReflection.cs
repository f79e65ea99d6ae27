#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Jalterex.Tms.ProtoMessages
{
    /// <summary>
    /// Holds only static members, so the descriptor is shared by the whole process. Code that
    /// reaches it through Descriptor always sees the same object, because the static constructor
    /// fills the field once.
    /// </summary>
    public static class ConfigReflection
    {
        /// <summary>
        /// Reading this property first runs the static constructor, so the value is never observed
        /// unset. If building the descriptor throws, every access from then on fails with
        /// TypeInitializationException instead of returning null.
        /// </summary>
        public static pbr::FileDescriptor Descriptor { get => descriptor; }

        /// <summary>
        /// Written only by the static constructor; the class does not assign it anywhere else.
        /// </summary>
        private static pbr::FileDescriptor descriptor;

        /// <summary>
        /// The CLR runs this once per application domain, before the first use of any static
        /// member, and blocks other threads until it finishes. No explicit locking is needed around
        /// the one-time setup.
        /// </summary>
        static ConfigReflection()
        {
            // Decodes the embedded serialized descriptor. The pieces are joined with + into one
            // constant before decoding, so the split across lines has no effect on the bytes. Bad
            // Base64 here would throw FormatException, which surfaces as a type-initialization
            // failure for this class.
            var protoBytes = System.Convert.FromBase64String(
                    "Cgxjb25maWcucHJvdG8SBVBST1RPIhAKDkNvbm5lY3RSZXF1ZXN0IhMKEURp"
                  + "c2Nvbm5lY3RSZXF1ZXN0InMKDENmZ1BhcmFtZXRlchIKCgJpZBgBIAEoBBIR"
                  + "CgdpbnRfdmFsGAIgASgDSAASFAoKZG91YmxlX3ZhbBgDIAEoAUgAEhEKB3N0"
                  + "cl92YWwYBCABKAlIABISCghieXRlX3ZhbBgFIAEoDEgAQgcKBXZhbHVlIiIK"
                  + "FEdldFBhcmFtZXRlcnNSZXF1ZXN0EgoKAmlkGAEgAygEIjwKFUdldFBhcmFt"
                  + "ZXRlcnNSZXNwb25zZRIjCgZwYXJhbXMYASADKAsyEy5QUk9UTy5DZmdQYXJh"
                  + "bWV0ZXIiOwoUU2V0UGFyYW1ldGVyc1JlcXVlc3QSIwoGcGFyYW1zGAEgAygL"
                  + "MhMuUFJPVE8uQ2ZnUGFyYW1ldGVyIrQBCgxTZXRQYXJhbUZhaWwSCgoCaWQY"
                  + "ASABKAQSEwoLZmFpbF9yZWFzb24YAiABKAUiggEKElNldFBhcmFtRmFpbFJl"
                  + "YXNvbhIYChRQQVJBTV9ET0VTX05PVF9FWElTVBAAEhcKE1BBUkFNX09VVF9P"
                  + "Rl9CT1VORFMQARIbChdQQVJBTV9WQUxVRV9OT1RfUFJFU0VOVBACEhwKGFBB"
                  + "UkFNX1RZUEVfTk9UX1NVUFBPUlRFRBADIlYKFVNldFBhcmFtZXRlcnNSZXNw"
                  + "b25zZRIRCgludW1fYWNrZWQYASABKAQSKgoNZmFpbGVkX3BhcmFtcxgCIAMo"
                  + "CzITLlBST1RPLlNldFBhcmFtRmFpbCIbChlHZXRQYXJhbWV0ZXJzVGFibGVS"
                  + "ZXF1ZXN0IhcKFVNhdmVQYXJhbWV0ZXJzUmVxdWVzdCIXChVMb2FkUGFyYW1l"
                  + "dGVyc1JlcXVlc3QiGAoWUmVzZXRQYXJhbWV0ZXJzUmVxdWVzdCIxChJTaW1Q"
                  + "SU5FbnRlclJlcXVlc3QSDgoGc2ltX2lkGAEgASgNEgsKA3BpbhgCIAEoCSJC"
                  + "ChNTaW1QSU5FbmFibGVSZXF1ZXN0Eg4KBnNpbV9pZBgBIAEoDRIOCgZlbmFi"
                  + "bGUYAiABKAgSCwoDcGluGAMgASgJIksKE1NpbVBJTkNoYW5nZVJlcXVlc3QS"
                  + "DgoGc2ltX2lkGAEgASgNEhMKC2N1cnJlbnRfcGluGAIgASgJEg8KB25ld19w"
                  + "aW4YAyABKAkiKAoWU2ltQ2hhbmdlQWN0aXZlUmVxdWVzdBIOCgZzaW1faWQY"
                  + "ASABKA0iRAoTQ2ZnU2VjU2V0S2V5UmVxdWVzdBIgCgZrZXlfbm8YASABKA4y"
                  + "EC5QUk9UTy5DZmdTZWNLZXkSCwoDa2V5GAIgASgJIkYKFUNmZ1NlY0NoZWNr"
                  + "S2V5UmVxdWVzdBIgCgZrZXlfbm8YASABKA4yEC5QUk9UTy5DZmdTZWNLZXkS"
                  + "CwoDa2V5GAIgASgJIhsKGUNmZ1NlY0dldEFjdGl2ZUtleVJlcXVlc3QiJQoW"
                  + "Q2ZnU2VjQXV0aG9yaXNlUmVxdWVzdBILCgNrZXkYASABKAkiHAoaQ2ZnU2Vj"
                  + "R2V0QXV0aFN0YXR1c1JlcXVlc3QiHAoaQ2ZnU2VjR2V0S2V5c1N0YXR1c1Jl"
                  + "cXVlc3QigwEKGENmZ1NlY0tleXNTdGF0dXNSZXNwb25zZRIyChJwcmltYXJ5"
                  + "X2tleV9zdGF0dXMYASABKA4yFi5QUk9UTy5DZmdTZWNLZXlTdGF0dXMSMwoT"
                  + "cmVjb3Zlcnlfa2V5X3N0YXR1cxgCIAEoDjIWLlBST1RPLkNmZ1NlY0tleVN0"
                  + "YXR1cyJSChdDZmdTZWNBY3RpdmVLZXlSZXNwb25zZRIgCgZrZXlfbm8YASAB"
                  + "KA4yEC5QUk9UTy5DZmdTZWNLZXkSFQoNYXR0ZW1wdHNfbGVmdBgCIAEoDSIV"
                  + "ChNDZmdTZWNHZXREbWtSZXF1ZXN0IiAKEUNmZ1NlY0Rta1Jlc3BvbnNlEgsK"
                  + "A2RtaxgBIAEoCSo6CglDZmdTZWNLZXkSCQoFTm9LZXkQABILCgdQcmltYXJ5"
                  + "EAESDAoIUmVjb3ZlcnkQAhIHCgNETUsQAypBCg9DZmdTZWNLZXlTdGF0dXMS"
                  + "EQoNTm90Q29uZmlndXJlZBAAEg4KCkNvbmZpZ3VyZWQQARILCgdCbG9ja2Vk"
                  + "EAJCHqoCG1RlbHRvbmlrYS5UbXMuUHJvdG9NZXNzYWdlc2IGcHJvdG8z");
            // The empty array says this descriptor declares no dependencies on other proto files.
            // The first GeneratedClrTypeInfo lists the two top-level enums, CfgSecKey and
            // CfgSecKeyStatus, and passes null for extensions. It then gives one entry per
            // message, holding the CLR type, its parser, its property names, its oneof names, its
            // nested enums and further members. The library matches entries to declarations by
            // position: the third message entry is bound to the third message in the bytes. Inside
            // each entry, property names are likewise matched to fields in declaration order. For
            // example, CfgParameter lists Id, IntVal, DoubleVal, StrVal and ByteVal against five
            // fields, and names one oneof, Value. SetParamFail is the only entry here that
            // supplies a nested enum type, SetParamFailReason. Entries with all nulls, such as
            // ConnectRequest, describe messages without fields. Reordering, adding or removing an
            // entry without a matching change to the bytes breaks this pairing.
            descriptor = pbr::FileDescriptor.FromGeneratedCode(protoBytes,
                    new pbr::FileDescriptor[] { },
                    new pbr::GeneratedClrTypeInfo(new[] {
                        typeof(global::Jalterex.Tms.ProtoMessages.CfgSecKey), 
                        typeof(global::Jalterex.Tms.ProtoMessages.CfgSecKeyStatus), 
                    },
                null, new pbr::GeneratedClrTypeInfo[] {
                    new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ConnectRequest), global::Jalterex.Tms.ProtoMessages.ConnectRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.DisconnectRequest), global::Jalterex.Tms.ProtoMessages.DisconnectRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgParameter), global::Jalterex.Tms.ProtoMessages.CfgParameter.Parser, new[]{ "Id", "IntVal", "DoubleVal", "StrVal", "ByteVal" }, new[]{ "Value" }, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetParametersRequest), global::Jalterex.Tms.ProtoMessages.GetParametersRequest.Parser, new[]{ "Id" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetParametersResponse), global::Jalterex.Tms.ProtoMessages.GetParametersResponse.Parser, new[]{ "Params" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SetParametersRequest), global::Jalterex.Tms.ProtoMessages.SetParametersRequest.Parser, new[]{ "Params" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SetParamFail), global::Jalterex.Tms.ProtoMessages.SetParamFail.Parser, new[]{ "Id", "FailReason" }, null, new[]{ typeof(global::Jalterex.Tms.ProtoMessages.SetParamFail.Types.SetParamFailReason) }, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SetParametersResponse), global::Jalterex.Tms.ProtoMessages.SetParametersResponse.Parser, new[]{ "NumAcked", "FailedParams" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.GetParametersTableRequest), global::Jalterex.Tms.ProtoMessages.GetParametersTableRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SaveParametersRequest), global::Jalterex.Tms.ProtoMessages.SaveParametersRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.LoadParametersRequest), global::Jalterex.Tms.ProtoMessages.LoadParametersRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.ResetParametersRequest), global::Jalterex.Tms.ProtoMessages.ResetParametersRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SimPINEnterRequest), global::Jalterex.Tms.ProtoMessages.SimPINEnterRequest.Parser, new[]{ "SimId", "Pin" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SimPINEnableRequest), global::Jalterex.Tms.ProtoMessages.SimPINEnableRequest.Parser, new[]{ "SimId", "Enable", "Pin" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SimPINChangeRequest), global::Jalterex.Tms.ProtoMessages.SimPINChangeRequest.Parser, new[]{ "SimId", "CurrentPin", "NewPin" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.SimChangeActiveRequest), global::Jalterex.Tms.ProtoMessages.SimChangeActiveRequest.Parser, new[]{ "SimId" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecSetKeyRequest), global::Jalterex.Tms.ProtoMessages.CfgSecSetKeyRequest.Parser, new[]{ "KeyNo", "Key" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecCheckKeyRequest), global::Jalterex.Tms.ProtoMessages.CfgSecCheckKeyRequest.Parser, new[]{ "KeyNo", "Key" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecGetActiveKeyRequest), global::Jalterex.Tms.ProtoMessages.CfgSecGetActiveKeyRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecAuthoriseRequest), global::Jalterex.Tms.ProtoMessages.CfgSecAuthoriseRequest.Parser, new[]{ "Key" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecGetAuthStatusRequest), global::Jalterex.Tms.ProtoMessages.CfgSecGetAuthStatusRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecGetKeysStatusRequest), global::Jalterex.Tms.ProtoMessages.CfgSecGetKeysStatusRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecKeysStatusResponse), global::Jalterex.Tms.ProtoMessages.CfgSecKeysStatusResponse.Parser, new[]{ "PrimaryKeyStatus", "RecoveryKeyStatus" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecActiveKeyResponse), global::Jalterex.Tms.ProtoMessages.CfgSecActiveKeyResponse.Parser, new[]{ "KeyNo", "AttemptsLeft" }, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecGetDmkRequest), global::Jalterex.Tms.ProtoMessages.CfgSecGetDmkRequest.Parser, null, null, null, null, null)
                    , new pbr::GeneratedClrTypeInfo(typeof(global::Jalterex.Tms.ProtoMessages.CfgSecDmkResponse), global::Jalterex.Tms.ProtoMessages.CfgSecDmkResponse.Parser, new[]{ "Dmk" }, null, null, null, null)
                }));
        }
    }
}

#endregion Designer generated code
