/*
 * RootRequest is a Protocol Buffers message that carries a uint request id and at most one request
 * body, chosen from a set of alternatives that share a single oneof slot. Each body property reads
 * and writes the shared request_ object together with requestCase_. Assigning one body therefore
 * drops whichever body was there, and assigning null empties the slot. Bytes enter through Parser
 * or MergeFrom(CodedInputStream), which route to InternalMergeFrom, and leave through WriteTo,
 * which routes to InternalWriteTo; CalculateSize has to report exactly the byte count
 * InternalWriteTo produces. Clone, MergeFrom(RootRequest) and GetHashCode branch on requestCase_,
 * so only the active body is copied, merged or hashed, and fields the parser does not recognise
 * are kept in _unknownFields and written back out after the known ones.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Jalterex.Tms.ProtoMessages {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class RootRequest : pb::IMessage<RootRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser instance is shared by all callers. Its factory lambda yields an empty
    /// RootRequest, which parsing then fills through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<RootRequest> _parser = new pb::MessageParser<RootRequest>(() => new RootRequest());
    /// <summary>
    /// Holds input fields whose tags match no case in InternalMergeFrom. It stays null until such a
    /// field is met, so every use either checks for null or passes it through the UnknownFieldSet
    /// helpers, which accept a null set.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<RootRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is looked up by position. That is only right while RootRequest stays at
      // index 0 of the DeviceSoftwareReflection descriptor's message types; if messages there are
      // reordered, reflection on this class would describe a different type.
      get { return global::Jalterex.Tms.ProtoMessages.DeviceSoftwareReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit IMessage member that forwards to the static Descriptor, so reflection through the
      // interface and direct static access return the same object.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RootRequest() {
    }

    /// <summary>
    /// Deep copy: the request id is copied as a value, and the active body, if any, is duplicated
    /// with its own Clone so the two RootRequests never hold the same submessage object. When
    /// other's case is None, no branch of the switch runs and the new slot stays empty.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RootRequest(RootRequest other) : this() {
      requestId_ = other.requestId_;
      // Each assignment goes through the property setter, which also sets requestCase_, so the
      // copy ends with the same case as other without touching requestCase_ directly.
      switch (other.RequestCase) {
        case RequestOneofCase.Connect:
          Connect = other.Connect.Clone();
          break;
        case RequestOneofCase.Disconnect:
          Disconnect = other.Disconnect.Clone();
          break;
        case RequestOneofCase.GetParams:
          GetParams = other.GetParams.Clone();
          break;
        case RequestOneofCase.SetParams:
          SetParams = other.SetParams.Clone();
          break;
        case RequestOneofCase.GetTable:
          GetTable = other.GetTable.Clone();
          break;
        case RequestOneofCase.SaveParams:
          SaveParams = other.SaveParams.Clone();
          break;
        case RequestOneofCase.LoadParams:
          LoadParams = other.LoadParams.Clone();
          break;
        case RequestOneofCase.ResetParams:
          ResetParams = other.ResetParams.Clone();
          break;
        case RequestOneofCase.SimPinEnter:
          SimPinEnter = other.SimPinEnter.Clone();
          break;
        case RequestOneofCase.SimPinEnable:
          SimPinEnable = other.SimPinEnable.Clone();
          break;
        case RequestOneofCase.SimPinChange:
          SimPinChange = other.SimPinChange.Clone();
          break;
        case RequestOneofCase.SimChangeActive:
          SimChangeActive = other.SimChangeActive.Clone();
          break;
        case RequestOneofCase.CfgsecSetKey:
          CfgsecSetKey = other.CfgsecSetKey.Clone();
          break;
        case RequestOneofCase.CfgsecGetActiveKey:
          CfgsecGetActiveKey = other.CfgsecGetActiveKey.Clone();
          break;
        case RequestOneofCase.CfgsecAuthorise:
          CfgsecAuthorise = other.CfgsecAuthorise.Clone();
          break;
        case RequestOneofCase.CfgsecGetAuthStatus:
          CfgsecGetAuthStatus = other.CfgsecGetAuthStatus.Clone();
          break;
        case RequestOneofCase.CfgsecGetDmk:
          CfgsecGetDmk = other.CfgsecGetDmk.Clone();
          break;
        case RequestOneofCase.CfgsecGetKeysStatus:
          CfgsecGetKeysStatus = other.CfgsecGetKeysStatus.Clone();
          break;
        case RequestOneofCase.CfgsecCheckKey:
          CfgsecCheckKey = other.CfgsecCheckKey.Clone();
          break;
        case RequestOneofCase.StReadParams:
          StReadParams = other.StReadParams.Clone();
          break;
        case RequestOneofCase.FileDownload:
          FileDownload = other.FileDownload.Clone();
          break;
        case RequestOneofCase.FileUpload:
          FileUpload = other.FileUpload.Clone();
          break;
        case RequestOneofCase.FileList:
          FileList = other.FileList.Clone();
          break;
        case RequestOneofCase.EnableEventsSending:
          EnableEventsSending = other.EnableEventsSending.Clone();
          break;
        case RequestOneofCase.CancelPeriodicEvent:
          CancelPeriodicEvent = other.CancelPeriodicEvent.Clone();
          break;
      }

      // other._unknownFields may be null when the source met no unrecognised fields;
      // UnknownFieldSet.Clone is handed that value as it is.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RootRequest Clone() {
      // Clone is just the copy constructor, so it inherits that constructor's deep-copy behaviour
      // for the active body and the unknown fields.
      return new RootRequest(this);
    }

    /// <summary>Field number for the "request_id" field.</summary>
    public const int RequestIdFieldNumber = 1;
    /// <summary>
    /// Backing value for RequestId, default 0. Because 0 is skipped when writing, sizing and
    /// hashing, a message with id 0 encodes the same as one whose id was never assigned.
    /// </summary>
    private uint requestId_;
    /// <summary>
    /// Plain get/set over requestId_; the setter accepts any uint, including 0, with no check.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint RequestId {
      get { return requestId_; }
      set {
        requestId_ = value;
      }
    }

    /// <summary>Field number for the "connect" field.</summary>
    public const int ConnectFieldNumber = 2;
    /// <summary>
    /// The getter returns the shared slot cast to ConnectRequest only while the case is Connect,
    /// and null otherwise. The setter stores value and sets the case to Connect, or to None when
    /// value is null. So Connect = null also clears any other body that happened to be active, not
    /// just a Connect body.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.ConnectRequest Connect {
      get { return requestCase_ == RequestOneofCase.Connect ? (global::Jalterex.Tms.ProtoMessages.ConnectRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.Connect;
      }
    }

    /// <summary>Field number for the "disconnect" field.</summary>
    public const int DisconnectFieldNumber = 3;
    /// <summary>
    /// Same pattern as Connect. Every body property below repeats it with its own case and type, so
    /// a null assignment through any of them empties the whole slot.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.DisconnectRequest Disconnect {
      get { return requestCase_ == RequestOneofCase.Disconnect ? (global::Jalterex.Tms.ProtoMessages.DisconnectRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.Disconnect;
      }
    }

    /// <summary>Field number for the "get_params" field.</summary>
    public const int GetParamsFieldNumber = 4;
    /// <summary>
    /// Field 4. The property name, the field-number constant and the RequestOneofCase member all
    /// carry the same number, and the wire tags further down are derived from it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.GetParametersRequest GetParams {
      get { return requestCase_ == RequestOneofCase.GetParams ? (global::Jalterex.Tms.ProtoMessages.GetParametersRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.GetParams;
      }
    }

    /// <summary>Field number for the "set_params" field.</summary>
    public const int SetParamsFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.SetParametersRequest SetParams {
      get { return requestCase_ == RequestOneofCase.SetParams ? (global::Jalterex.Tms.ProtoMessages.SetParametersRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.SetParams;
      }
    }

    /// <summary>Field number for the "get_table" field.</summary>
    public const int GetTableFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.GetParametersTableRequest GetTable {
      get { return requestCase_ == RequestOneofCase.GetTable ? (global::Jalterex.Tms.ProtoMessages.GetParametersTableRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.GetTable;
      }
    }

    /// <summary>Field number for the "save_params" field.</summary>
    public const int SaveParamsFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.SaveParametersRequest SaveParams {
      get { return requestCase_ == RequestOneofCase.SaveParams ? (global::Jalterex.Tms.ProtoMessages.SaveParametersRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.SaveParams;
      }
    }

    /// <summary>Field number for the "load_params" field.</summary>
    public const int LoadParamsFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.LoadParametersRequest LoadParams {
      get { return requestCase_ == RequestOneofCase.LoadParams ? (global::Jalterex.Tms.ProtoMessages.LoadParametersRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.LoadParams;
      }
    }

    /// <summary>Field number for the "reset_params" field.</summary>
    public const int ResetParamsFieldNumber = 9;
    /// <summary>
    /// Field 9, the last number before the gap: no member here uses 10.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.ResetParametersRequest ResetParams {
      get { return requestCase_ == RequestOneofCase.ResetParams ? (global::Jalterex.Tms.ProtoMessages.ResetParametersRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ResetParams;
      }
    }

    /// <summary>Field number for the "sim_pin_enter" field.</summary>
    public const int SimPinEnterFieldNumber = 11;
    /// <summary>
    /// Field numbers jump from 9 to 11. A field 10 arriving in input has no case in
    /// InternalMergeFrom and is kept in _unknownFields instead of being set here.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.SimPINEnterRequest SimPinEnter {
      get { return requestCase_ == RequestOneofCase.SimPinEnter ? (global::Jalterex.Tms.ProtoMessages.SimPINEnterRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.SimPinEnter;
      }
    }

    /// <summary>Field number for the "sim_pin_enable" field.</summary>
    public const int SimPinEnableFieldNumber = 12;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.SimPINEnableRequest SimPinEnable {
      get { return requestCase_ == RequestOneofCase.SimPinEnable ? (global::Jalterex.Tms.ProtoMessages.SimPINEnableRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.SimPinEnable;
      }
    }

    /// <summary>Field number for the "sim_pin_change" field.</summary>
    public const int SimPinChangeFieldNumber = 13;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.SimPINChangeRequest SimPinChange {
      get { return requestCase_ == RequestOneofCase.SimPinChange ? (global::Jalterex.Tms.ProtoMessages.SimPINChangeRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.SimPinChange;
      }
    }

    /// <summary>Field number for the "sim_change_active" field.</summary>
    public const int SimChangeActiveFieldNumber = 14;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.SimChangeActiveRequest SimChangeActive {
      get { return requestCase_ == RequestOneofCase.SimChangeActive ? (global::Jalterex.Tms.ProtoMessages.SimChangeActiveRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.SimChangeActive;
      }
    }

    /// <summary>Field number for the "cfgsec_set_key" field.</summary>
    public const int CfgsecSetKeyFieldNumber = 15;
    /// <summary>
    /// Field 15 is the highest number whose tag still fits in one byte (15 &lt;&lt; 3 | 2 = 122).
    /// That is why CalculateSize charges 1 tag byte up to here and 2 from CfgsecGetActiveKey
    /// onward.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.CfgSecSetKeyRequest CfgsecSetKey {
      get { return requestCase_ == RequestOneofCase.CfgsecSetKey ? (global::Jalterex.Tms.ProtoMessages.CfgSecSetKeyRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.CfgsecSetKey;
      }
    }

    /// <summary>Field number for the "cfgsec_get_active_key" field.</summary>
    public const int CfgsecGetActiveKeyFieldNumber = 16;
    /// <summary>
    /// Field 16 is the first body whose tag needs two varint bytes: 16 &lt;&lt; 3 | 2 = 130, which
    /// is written as bytes 130, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.CfgSecGetActiveKeyRequest CfgsecGetActiveKey {
      get { return requestCase_ == RequestOneofCase.CfgsecGetActiveKey ? (global::Jalterex.Tms.ProtoMessages.CfgSecGetActiveKeyRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.CfgsecGetActiveKey;
      }
    }

    /// <summary>Field number for the "cfgsec_authorise" field.</summary>
    public const int CfgsecAuthoriseFieldNumber = 17;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.CfgSecAuthoriseRequest CfgsecAuthorise {
      get { return requestCase_ == RequestOneofCase.CfgsecAuthorise ? (global::Jalterex.Tms.ProtoMessages.CfgSecAuthoriseRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.CfgsecAuthorise;
      }
    }

    /// <summary>Field number for the "cfgsec_get_auth_status" field.</summary>
    public const int CfgsecGetAuthStatusFieldNumber = 18;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.CfgSecGetAuthStatusRequest CfgsecGetAuthStatus {
      get { return requestCase_ == RequestOneofCase.CfgsecGetAuthStatus ? (global::Jalterex.Tms.ProtoMessages.CfgSecGetAuthStatusRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.CfgsecGetAuthStatus;
      }
    }

    /// <summary>Field number for the "cfgsec_get_dmk" field.</summary>
    public const int CfgsecGetDmkFieldNumber = 19;
    /// <summary>
    /// Field 19. Its decoded tag is 154, the same number as the first raw byte written for field
    /// 51; the two must not be confused when reading InternalWriteTo beside InternalMergeFrom.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.CfgSecGetDmkRequest CfgsecGetDmk {
      get { return requestCase_ == RequestOneofCase.CfgsecGetDmk ? (global::Jalterex.Tms.ProtoMessages.CfgSecGetDmkRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.CfgsecGetDmk;
      }
    }

    /// <summary>Field number for the "cfgsec_get_keys_status" field.</summary>
    public const int CfgsecGetKeysStatusFieldNumber = 20;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.CfgSecGetKeysStatusRequest CfgsecGetKeysStatus {
      get { return requestCase_ == RequestOneofCase.CfgsecGetKeysStatus ? (global::Jalterex.Tms.ProtoMessages.CfgSecGetKeysStatusRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.CfgsecGetKeysStatus;
      }
    }

    /// <summary>Field number for the "cfgsec_check_key" field.</summary>
    public const int CfgsecCheckKeyFieldNumber = 21;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.CfgSecCheckKeyRequest CfgsecCheckKey {
      get { return requestCase_ == RequestOneofCase.CfgsecCheckKey ? (global::Jalterex.Tms.ProtoMessages.CfgSecCheckKeyRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.CfgsecCheckKey;
      }
    }

    /// <summary>Field number for the "st_read_params" field.</summary>
    public const int StReadParamsFieldNumber = 51;
    /// <summary>
    /// Numbering jumps from 21 to 51. Tag 51 &lt;&lt; 3 | 2 = 410 is still a two-byte varint,
    /// written as 154, 3.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.STReadParametersRequest StReadParams {
      get { return requestCase_ == RequestOneofCase.StReadParams ? (global::Jalterex.Tms.ProtoMessages.STReadParametersRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.StReadParams;
      }
    }

    /// <summary>Field number for the "file_download" field.</summary>
    public const int FileDownloadFieldNumber = 101;
    /// <summary>
    /// Numbering jumps again to 101, giving tag 810 (bytes 170, 6). FileUpload and FileList follow
    /// at 102 and 103.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.FileDownloadRequest FileDownload {
      get { return requestCase_ == RequestOneofCase.FileDownload ? (global::Jalterex.Tms.ProtoMessages.FileDownloadRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.FileDownload;
      }
    }

    /// <summary>Field number for the "file_upload" field.</summary>
    public const int FileUploadFieldNumber = 102;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.FileUploadRequest FileUpload {
      get { return requestCase_ == RequestOneofCase.FileUpload ? (global::Jalterex.Tms.ProtoMessages.FileUploadRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.FileUpload;
      }
    }

    /// <summary>Field number for the "file_list" field.</summary>
    public const int FileListFieldNumber = 103;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.FileListByTypeRequest FileList {
      get { return requestCase_ == RequestOneofCase.FileList ? (global::Jalterex.Tms.ProtoMessages.FileListByTypeRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.FileList;
      }
    }

    /// <summary>Field number for the "enable_events_sending" field.</summary>
    public const int EnableEventsSendingFieldNumber = 202;
    /// <summary>
    /// Field 202 and CancelPeriodicEvent at 203 have tags 1618 and 1626. Both stay two bytes, since
    /// any tag below 16384 fits in two varint bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.EnableEventsSendingRequest EnableEventsSending {
      get { return requestCase_ == RequestOneofCase.EnableEventsSending ? (global::Jalterex.Tms.ProtoMessages.EnableEventsSendingRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.EnableEventsSending;
      }
    }

    /// <summary>Field number for the "cancel_periodic_event" field.</summary>
    public const int CancelPeriodicEventFieldNumber = 203;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Jalterex.Tms.ProtoMessages.CancelPeriodicEventRequest CancelPeriodicEvent {
      get { return requestCase_ == RequestOneofCase.CancelPeriodicEvent ? (global::Jalterex.Tms.ProtoMessages.CancelPeriodicEventRequest) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.CancelPeriodicEvent;
      }
    }

    /// <summary>
    /// Holds whichever body is active, typed as object. The cast in each getter relies on the
    /// setters always updating request_ and requestCase_ together; writing either field on its own
    /// would break that pairing.
    /// </summary>
    private object request_;
    /// <summary>Enum of possible cases for the "request" oneof.</summary>
    public enum RequestOneofCase {
      /// <summary>
      /// Each member's value equals the field number of the matching property, so (int)requestCase_
      /// is the active field number and None = 0 stands for no body.
      /// </summary>
      None = 0,
      Connect = 2,
      Disconnect = 3,
      GetParams = 4,
      SetParams = 5,
      GetTable = 6,
      SaveParams = 7,
      LoadParams = 8,
      ResetParams = 9,
      SimPinEnter = 11,
      SimPinEnable = 12,
      SimPinChange = 13,
      SimChangeActive = 14,
      CfgsecSetKey = 15,
      CfgsecGetActiveKey = 16,
      CfgsecAuthorise = 17,
      CfgsecGetAuthStatus = 18,
      CfgsecGetDmk = 19,
      CfgsecGetKeysStatus = 20,
      CfgsecCheckKey = 21,
      StReadParams = 51,
      FileDownload = 101,
      FileUpload = 102,
      FileList = 103,
      EnableEventsSending = 202,
      CancelPeriodicEvent = 203,
    }
    /// <summary>
    /// Starts as None. Only the body property setters and ClearRequest change it; parsing and
    /// merging also go through those setters.
    /// </summary>
    private RequestOneofCase requestCase_ = RequestOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RequestOneofCase RequestCase {
      // Read-only from outside. Callers switch on it to find out which body property will return
      // non-null.
      get { return requestCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRequest() {
      // Empties the body slot only; RequestId and _unknownFields keep their values.
      requestCase_ = RequestOneofCase.None;
      request_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // The as-cast yields null for any object that is not a RootRequest, and the typed overload
      // answers false for null.
      return Equals(other as RootRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(RootRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The request id is compared first as a cheap early exit.
      if (RequestId != other.RequestId) return false;
      // Every body property is compared. Inactive getters return null on both sides and
      // object.Equals(null, null) is true, so in practice only the active body decides, using that
      // body type's own Equals.
      if (!object.Equals(Connect, other.Connect)) return false;
      if (!object.Equals(Disconnect, other.Disconnect)) return false;
      if (!object.Equals(GetParams, other.GetParams)) return false;
      if (!object.Equals(SetParams, other.SetParams)) return false;
      if (!object.Equals(GetTable, other.GetTable)) return false;
      if (!object.Equals(SaveParams, other.SaveParams)) return false;
      if (!object.Equals(LoadParams, other.LoadParams)) return false;
      if (!object.Equals(ResetParams, other.ResetParams)) return false;
      if (!object.Equals(SimPinEnter, other.SimPinEnter)) return false;
      if (!object.Equals(SimPinEnable, other.SimPinEnable)) return false;
      if (!object.Equals(SimPinChange, other.SimPinChange)) return false;
      if (!object.Equals(SimChangeActive, other.SimChangeActive)) return false;
      if (!object.Equals(CfgsecSetKey, other.CfgsecSetKey)) return false;
      if (!object.Equals(CfgsecGetActiveKey, other.CfgsecGetActiveKey)) return false;
      if (!object.Equals(CfgsecAuthorise, other.CfgsecAuthorise)) return false;
      if (!object.Equals(CfgsecGetAuthStatus, other.CfgsecGetAuthStatus)) return false;
      if (!object.Equals(CfgsecGetDmk, other.CfgsecGetDmk)) return false;
      if (!object.Equals(CfgsecGetKeysStatus, other.CfgsecGetKeysStatus)) return false;
      if (!object.Equals(CfgsecCheckKey, other.CfgsecCheckKey)) return false;
      if (!object.Equals(StReadParams, other.StReadParams)) return false;
      if (!object.Equals(FileDownload, other.FileDownload)) return false;
      if (!object.Equals(FileUpload, other.FileUpload)) return false;
      if (!object.Equals(FileList, other.FileList)) return false;
      if (!object.Equals(EnableEventsSending, other.EnableEventsSending)) return false;
      if (!object.Equals(CancelPeriodicEvent, other.CancelPeriodicEvent)) return false;
      // Besides the bodies, the active case itself has to match.
      if (RequestCase != other.RequestCase) return false;
      // Static object.Equals treats two null sets as equal and one null set as unequal; otherwise
      // the comparison falls to UnknownFieldSet's own Equals.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and folds each present part in with XOR. Equal messages thus hash alike,
      // because Equals compares the same parts.
      int hash = 1;
      // Id 0 is skipped, matching the rule that 0 is the unset default; ids that are set
      // contribute their own hash.
      if (RequestId != 0) hash ^= RequestId.GetHashCode();
      // Each line checks requestCase_ before calling the getter, so only the active body's hash is
      // mixed in and no null getter result is dereferenced.
      if (requestCase_ == RequestOneofCase.Connect) hash ^= Connect.GetHashCode();
      if (requestCase_ == RequestOneofCase.Disconnect) hash ^= Disconnect.GetHashCode();
      if (requestCase_ == RequestOneofCase.GetParams) hash ^= GetParams.GetHashCode();
      if (requestCase_ == RequestOneofCase.SetParams) hash ^= SetParams.GetHashCode();
      if (requestCase_ == RequestOneofCase.GetTable) hash ^= GetTable.GetHashCode();
      if (requestCase_ == RequestOneofCase.SaveParams) hash ^= SaveParams.GetHashCode();
      if (requestCase_ == RequestOneofCase.LoadParams) hash ^= LoadParams.GetHashCode();
      if (requestCase_ == RequestOneofCase.ResetParams) hash ^= ResetParams.GetHashCode();
      if (requestCase_ == RequestOneofCase.SimPinEnter) hash ^= SimPinEnter.GetHashCode();
      if (requestCase_ == RequestOneofCase.SimPinEnable) hash ^= SimPinEnable.GetHashCode();
      if (requestCase_ == RequestOneofCase.SimPinChange) hash ^= SimPinChange.GetHashCode();
      if (requestCase_ == RequestOneofCase.SimChangeActive) hash ^= SimChangeActive.GetHashCode();
      if (requestCase_ == RequestOneofCase.CfgsecSetKey) hash ^= CfgsecSetKey.GetHashCode();
      if (requestCase_ == RequestOneofCase.CfgsecGetActiveKey) hash ^= CfgsecGetActiveKey.GetHashCode();
      if (requestCase_ == RequestOneofCase.CfgsecAuthorise) hash ^= CfgsecAuthorise.GetHashCode();
      if (requestCase_ == RequestOneofCase.CfgsecGetAuthStatus) hash ^= CfgsecGetAuthStatus.GetHashCode();
      if (requestCase_ == RequestOneofCase.CfgsecGetDmk) hash ^= CfgsecGetDmk.GetHashCode();
      if (requestCase_ == RequestOneofCase.CfgsecGetKeysStatus) hash ^= CfgsecGetKeysStatus.GetHashCode();
      if (requestCase_ == RequestOneofCase.CfgsecCheckKey) hash ^= CfgsecCheckKey.GetHashCode();
      if (requestCase_ == RequestOneofCase.StReadParams) hash ^= StReadParams.GetHashCode();
      if (requestCase_ == RequestOneofCase.FileDownload) hash ^= FileDownload.GetHashCode();
      if (requestCase_ == RequestOneofCase.FileUpload) hash ^= FileUpload.GetHashCode();
      if (requestCase_ == RequestOneofCase.FileList) hash ^= FileList.GetHashCode();
      if (requestCase_ == RequestOneofCase.EnableEventsSending) hash ^= EnableEventsSending.GetHashCode();
      if (requestCase_ == RequestOneofCase.CancelPeriodicEvent) hash ^= CancelPeriodicEvent.GetHashCode();
      // The case number is mixed in as well. For example, an active Connect body contributes its
      // own hash and then 2; with no body set this XORs in 0 and leaves the hash unchanged.
      hash ^= (int) requestCase_;
      // Unknown fields count only when some were read, because the set stays null otherwise.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      // Renders the message as diagnostic JSON through JsonFormatter; the DebuggerDisplay
      // attribute on the class shows this same string.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage hands off to InternalWriteTo below, which writes the actual fields.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 8 is field 1 with wire type 0 (varint): 1 << 3 | 0. The field is omitted entirely when
      // the id is 0.
      if (RequestId != 0) {
        output.WriteRawTag(8);
        output.WriteUInt32(RequestId);
      }
      // Tag 18 = 2 << 3 | 2, where wire type 2 means length-delimited. WriteMessage adds the
      // body's length and then its bytes.
      if (requestCase_ == RequestOneofCase.Connect) {
        output.WriteRawTag(18);
        output.WriteMessage(Connect);
      }
      // At most one of these oneof branches can match, because requestCase_ holds a single value;
      // with None, none of them write anything.
      if (requestCase_ == RequestOneofCase.Disconnect) {
        output.WriteRawTag(26);
        output.WriteMessage(Disconnect);
      }
      if (requestCase_ == RequestOneofCase.GetParams) {
        output.WriteRawTag(34);
        output.WriteMessage(GetParams);
      }
      if (requestCase_ == RequestOneofCase.SetParams) {
        output.WriteRawTag(42);
        output.WriteMessage(SetParams);
      }
      if (requestCase_ == RequestOneofCase.GetTable) {
        output.WriteRawTag(50);
        output.WriteMessage(GetTable);
      }
      if (requestCase_ == RequestOneofCase.SaveParams) {
        output.WriteRawTag(58);
        output.WriteMessage(SaveParams);
      }
      if (requestCase_ == RequestOneofCase.LoadParams) {
        output.WriteRawTag(66);
        output.WriteMessage(LoadParams);
      }
      if (requestCase_ == RequestOneofCase.ResetParams) {
        output.WriteRawTag(74);
        output.WriteMessage(ResetParams);
      }
      // 90 = 11 << 3 | 2, following the gap where field 10 has no entry.
      if (requestCase_ == RequestOneofCase.SimPinEnter) {
        output.WriteRawTag(90);
        output.WriteMessage(SimPinEnter);
      }
      if (requestCase_ == RequestOneofCase.SimPinEnable) {
        output.WriteRawTag(98);
        output.WriteMessage(SimPinEnable);
      }
      if (requestCase_ == RequestOneofCase.SimPinChange) {
        output.WriteRawTag(106);
        output.WriteMessage(SimPinChange);
      }
      if (requestCase_ == RequestOneofCase.SimChangeActive) {
        output.WriteRawTag(114);
        output.WriteMessage(SimChangeActive);
      }
      // 122 = 15 << 3 | 2, the last tag written as a single byte.
      if (requestCase_ == RequestOneofCase.CfgsecSetKey) {
        output.WriteRawTag(122);
        output.WriteMessage(CfgsecSetKey);
      }
      // 130 = 16 << 3 | 2 does not fit in 7 bits. It is written as varint bytes 130 & 0x7F | 0x80
      // = 130 and then 130 >> 7 = 1.
      if (requestCase_ == RequestOneofCase.CfgsecGetActiveKey) {
        output.WriteRawTag(130, 1);
        output.WriteMessage(CfgsecGetActiveKey);
      }
      if (requestCase_ == RequestOneofCase.CfgsecAuthorise) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(CfgsecAuthorise);
      }
      if (requestCase_ == RequestOneofCase.CfgsecGetAuthStatus) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(CfgsecGetAuthStatus);
      }
      if (requestCase_ == RequestOneofCase.CfgsecGetDmk) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(CfgsecGetDmk);
      }
      if (requestCase_ == RequestOneofCase.CfgsecGetKeysStatus) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(CfgsecGetKeysStatus);
      }
      if (requestCase_ == RequestOneofCase.CfgsecCheckKey) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(CfgsecCheckKey);
      }
      // 410 = 51 << 3 | 2 becomes bytes 410 & 0x7F | 0x80 = 26 | 128 = 154, then 410 >> 7 = 3.
      if (requestCase_ == RequestOneofCase.StReadParams) {
        output.WriteRawTag(154, 3);
        output.WriteMessage(StReadParams);
      }
      // 810 = 101 << 3 | 2 becomes bytes 42 | 128 = 170, then 810 >> 7 = 6.
      if (requestCase_ == RequestOneofCase.FileDownload) {
        output.WriteRawTag(170, 6);
        output.WriteMessage(FileDownload);
      }
      if (requestCase_ == RequestOneofCase.FileUpload) {
        output.WriteRawTag(178, 6);
        output.WriteMessage(FileUpload);
      }
      if (requestCase_ == RequestOneofCase.FileList) {
        output.WriteRawTag(186, 6);
        output.WriteMessage(FileList);
      }
      // 1618 = 202 << 3 | 2 becomes bytes 82 | 128 = 210, then 1618 >> 7 = 12.
      if (requestCase_ == RequestOneofCase.EnableEventsSending) {
        output.WriteRawTag(210, 12);
        output.WriteMessage(EnableEventsSending);
      }
      // 1626 = 203 << 3 | 2 becomes bytes 90 | 128 = 218, then 12.
      if (requestCase_ == RequestOneofCase.CancelPeriodicEvent) {
        output.WriteRawTag(218, 12);
        output.WriteMessage(CancelPeriodicEvent);
      }
      // Unrecognised fields that were read are written back after all known fields, so passing a
      // message through this class keeps them.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // This must equal the byte count InternalWriteTo produces, since the result is used when
      // sizing this message and when it is nested inside another message.
      int size = 0;
      if (RequestId != 0) {
        // One tag byte plus the varint length of the id. For example, an id of 300 needs two
        // varint bytes, so 3 in total.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(RequestId);
      }
      if (requestCase_ == RequestOneofCase.Connect) {
        // ComputeMessageSize counts the body's length prefix plus its bytes; the leading 1 is the
        // single-byte tag 18.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Connect);
      }
      if (requestCase_ == RequestOneofCase.Disconnect) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Disconnect);
      }
      if (requestCase_ == RequestOneofCase.GetParams) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetParams);
      }
      if (requestCase_ == RequestOneofCase.SetParams) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetParams);
      }
      if (requestCase_ == RequestOneofCase.GetTable) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetTable);
      }
      if (requestCase_ == RequestOneofCase.SaveParams) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SaveParams);
      }
      if (requestCase_ == RequestOneofCase.LoadParams) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoadParams);
      }
      if (requestCase_ == RequestOneofCase.ResetParams) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ResetParams);
      }
      if (requestCase_ == RequestOneofCase.SimPinEnter) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SimPinEnter);
      }
      if (requestCase_ == RequestOneofCase.SimPinEnable) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SimPinEnable);
      }
      if (requestCase_ == RequestOneofCase.SimPinChange) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SimPinChange);
      }
      if (requestCase_ == RequestOneofCase.SimChangeActive) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SimChangeActive);
      }
      if (requestCase_ == RequestOneofCase.CfgsecSetKey) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(CfgsecSetKey);
      }
      if (requestCase_ == RequestOneofCase.CfgsecGetActiveKey) {
        // 2 because every tag from field 16 upward takes two bytes; this has to stay in step with
        // the two-byte WriteRawTag calls.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(CfgsecGetActiveKey);
      }
      if (requestCase_ == RequestOneofCase.CfgsecAuthorise) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(CfgsecAuthorise);
      }
      if (requestCase_ == RequestOneofCase.CfgsecGetAuthStatus) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(CfgsecGetAuthStatus);
      }
      if (requestCase_ == RequestOneofCase.CfgsecGetDmk) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(CfgsecGetDmk);
      }
      if (requestCase_ == RequestOneofCase.CfgsecGetKeysStatus) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(CfgsecGetKeysStatus);
      }
      if (requestCase_ == RequestOneofCase.CfgsecCheckKey) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(CfgsecCheckKey);
      }
      if (requestCase_ == RequestOneofCase.StReadParams) {
        // Still 2 for field 51 (bytes 154, 3), and likewise for the 101–103 and 202–203 fields
        // below.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(StReadParams);
      }
      if (requestCase_ == RequestOneofCase.FileDownload) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(FileDownload);
      }
      if (requestCase_ == RequestOneofCase.FileUpload) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(FileUpload);
      }
      if (requestCase_ == RequestOneofCase.FileList) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(FileList);
      }
      if (requestCase_ == RequestOneofCase.EnableEventsSending) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(EnableEventsSending);
      }
      if (requestCase_ == RequestOneofCase.CancelPeriodicEvent) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(CancelPeriodicEvent);
      }
      if (_unknownFields != null) {
        // Adds the exact size of the stored unknown fields, which InternalWriteTo writes last.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(RootRequest other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only a non-zero id overwrites this one, so merging can never reset the id back to 0.
      if (other.RequestId != 0) {
        RequestId = other.RequestId;
      }
      // Nothing happens to the body when other has no body. If other's case differs from this
      // one's, this message's body is replaced; if the case is the same, the two bodies are
      // merged.
      switch (other.RequestCase) {
        case RequestOneofCase.Connect:
          // The getter returns null whenever this message's case is not Connect. Assigning a fresh
          // instance then switches the case and discards the old body; otherwise the existing
          // instance is merged into in place, so any other holder of that same object sees the
          // change.
          if (Connect == null) {
            Connect = new global::Jalterex.Tms.ProtoMessages.ConnectRequest();
          }
          // The source body is merged rather than shared, so this message never ends up holding
          // other's submessage object.
          Connect.MergeFrom(other.Connect);
          break;
        case RequestOneofCase.Disconnect:
          if (Disconnect == null) {
            Disconnect = new global::Jalterex.Tms.ProtoMessages.DisconnectRequest();
          }
          Disconnect.MergeFrom(other.Disconnect);
          break;
        case RequestOneofCase.GetParams:
          if (GetParams == null) {
            GetParams = new global::Jalterex.Tms.ProtoMessages.GetParametersRequest();
          }
          GetParams.MergeFrom(other.GetParams);
          break;
        case RequestOneofCase.SetParams:
          if (SetParams == null) {
            SetParams = new global::Jalterex.Tms.ProtoMessages.SetParametersRequest();
          }
          SetParams.MergeFrom(other.SetParams);
          break;
        case RequestOneofCase.GetTable:
          if (GetTable == null) {
            GetTable = new global::Jalterex.Tms.ProtoMessages.GetParametersTableRequest();
          }
          GetTable.MergeFrom(other.GetTable);
          break;
        case RequestOneofCase.SaveParams:
          if (SaveParams == null) {
            SaveParams = new global::Jalterex.Tms.ProtoMessages.SaveParametersRequest();
          }
          SaveParams.MergeFrom(other.SaveParams);
          break;
        case RequestOneofCase.LoadParams:
          if (LoadParams == null) {
            LoadParams = new global::Jalterex.Tms.ProtoMessages.LoadParametersRequest();
          }
          LoadParams.MergeFrom(other.LoadParams);
          break;
        case RequestOneofCase.ResetParams:
          if (ResetParams == null) {
            ResetParams = new global::Jalterex.Tms.ProtoMessages.ResetParametersRequest();
          }
          ResetParams.MergeFrom(other.ResetParams);
          break;
        case RequestOneofCase.SimPinEnter:
          if (SimPinEnter == null) {
            SimPinEnter = new global::Jalterex.Tms.ProtoMessages.SimPINEnterRequest();
          }
          SimPinEnter.MergeFrom(other.SimPinEnter);
          break;
        case RequestOneofCase.SimPinEnable:
          if (SimPinEnable == null) {
            SimPinEnable = new global::Jalterex.Tms.ProtoMessages.SimPINEnableRequest();
          }
          SimPinEnable.MergeFrom(other.SimPinEnable);
          break;
        case RequestOneofCase.SimPinChange:
          if (SimPinChange == null) {
            SimPinChange = new global::Jalterex.Tms.ProtoMessages.SimPINChangeRequest();
          }
          SimPinChange.MergeFrom(other.SimPinChange);
          break;
        case RequestOneofCase.SimChangeActive:
          if (SimChangeActive == null) {
            SimChangeActive = new global::Jalterex.Tms.ProtoMessages.SimChangeActiveRequest();
          }
          SimChangeActive.MergeFrom(other.SimChangeActive);
          break;
        case RequestOneofCase.CfgsecSetKey:
          if (CfgsecSetKey == null) {
            CfgsecSetKey = new global::Jalterex.Tms.ProtoMessages.CfgSecSetKeyRequest();
          }
          CfgsecSetKey.MergeFrom(other.CfgsecSetKey);
          break;
        case RequestOneofCase.CfgsecGetActiveKey:
          if (CfgsecGetActiveKey == null) {
            CfgsecGetActiveKey = new global::Jalterex.Tms.ProtoMessages.CfgSecGetActiveKeyRequest();
          }
          CfgsecGetActiveKey.MergeFrom(other.CfgsecGetActiveKey);
          break;
        case RequestOneofCase.CfgsecAuthorise:
          if (CfgsecAuthorise == null) {
            CfgsecAuthorise = new global::Jalterex.Tms.ProtoMessages.CfgSecAuthoriseRequest();
          }
          CfgsecAuthorise.MergeFrom(other.CfgsecAuthorise);
          break;
        case RequestOneofCase.CfgsecGetAuthStatus:
          if (CfgsecGetAuthStatus == null) {
            CfgsecGetAuthStatus = new global::Jalterex.Tms.ProtoMessages.CfgSecGetAuthStatusRequest();
          }
          CfgsecGetAuthStatus.MergeFrom(other.CfgsecGetAuthStatus);
          break;
        case RequestOneofCase.CfgsecGetDmk:
          if (CfgsecGetDmk == null) {
            CfgsecGetDmk = new global::Jalterex.Tms.ProtoMessages.CfgSecGetDmkRequest();
          }
          CfgsecGetDmk.MergeFrom(other.CfgsecGetDmk);
          break;
        case RequestOneofCase.CfgsecGetKeysStatus:
          if (CfgsecGetKeysStatus == null) {
            CfgsecGetKeysStatus = new global::Jalterex.Tms.ProtoMessages.CfgSecGetKeysStatusRequest();
          }
          CfgsecGetKeysStatus.MergeFrom(other.CfgsecGetKeysStatus);
          break;
        case RequestOneofCase.CfgsecCheckKey:
          if (CfgsecCheckKey == null) {
            CfgsecCheckKey = new global::Jalterex.Tms.ProtoMessages.CfgSecCheckKeyRequest();
          }
          CfgsecCheckKey.MergeFrom(other.CfgsecCheckKey);
          break;
        case RequestOneofCase.StReadParams:
          if (StReadParams == null) {
            StReadParams = new global::Jalterex.Tms.ProtoMessages.STReadParametersRequest();
          }
          StReadParams.MergeFrom(other.StReadParams);
          break;
        case RequestOneofCase.FileDownload:
          if (FileDownload == null) {
            FileDownload = new global::Jalterex.Tms.ProtoMessages.FileDownloadRequest();
          }
          FileDownload.MergeFrom(other.FileDownload);
          break;
        case RequestOneofCase.FileUpload:
          if (FileUpload == null) {
            FileUpload = new global::Jalterex.Tms.ProtoMessages.FileUploadRequest();
          }
          FileUpload.MergeFrom(other.FileUpload);
          break;
        case RequestOneofCase.FileList:
          if (FileList == null) {
            FileList = new global::Jalterex.Tms.ProtoMessages.FileListByTypeRequest();
          }
          FileList.MergeFrom(other.FileList);
          break;
        case RequestOneofCase.EnableEventsSending:
          if (EnableEventsSending == null) {
            EnableEventsSending = new global::Jalterex.Tms.ProtoMessages.EnableEventsSendingRequest();
          }
          EnableEventsSending.MergeFrom(other.EnableEventsSending);
          break;
        case RequestOneofCase.CancelPeriodicEvent:
          if (CancelPeriodicEvent == null) {
            CancelPeriodicEvent = new global::Jalterex.Tms.ProtoMessages.CancelPeriodicEventRequest();
          }
          // This branch follows the same replace-or-merge rule as Connect.
          CancelPeriodicEvent.MergeFrom(other.CancelPeriodicEvent);
          break;
      }

      // Combines both unknown-field sets into one; the result can stay null when neither message
      // has any.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage hands off to InternalMergeFrom below. Parsing into a message that already
      // has content therefore merges into it instead of clearing it first.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns the whole decoded tag (field number << 3 | wire type) and returns 0 at the
      // end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed lands here. That includes a known field number sent with another
            // wire type, such as 16 (field 2 as a varint), which is then kept as an unknown field.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Tag 8 is field 1 as a varint. When it appears more than once, the last value read
            // wins.
            RequestId = input.ReadUInt32();
            break;
          }
          case 18: {
            // A fresh body is built and, if the same body is already active, seeded with it. The
            // input is then read on top, and the result is assigned through the setter. Repeated
            // occurrences of one field in a stream therefore merge, while a different body field
            // replaces the previous one.
            global::Jalterex.Tms.ProtoMessages.ConnectRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.ConnectRequest();
            if (requestCase_ == RequestOneofCase.Connect) {
              subBuilder.MergeFrom(Connect);
            }
            // ReadMessage reads the length prefix and then parses exactly that many bytes into
            // subBuilder.
            input.ReadMessage(subBuilder);
            Connect = subBuilder;
            break;
          }
          case 26: {
            global::Jalterex.Tms.ProtoMessages.DisconnectRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.DisconnectRequest();
            if (requestCase_ == RequestOneofCase.Disconnect) {
              subBuilder.MergeFrom(Disconnect);
            }
            input.ReadMessage(subBuilder);
            Disconnect = subBuilder;
            break;
          }
          case 34: {
            global::Jalterex.Tms.ProtoMessages.GetParametersRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.GetParametersRequest();
            if (requestCase_ == RequestOneofCase.GetParams) {
              subBuilder.MergeFrom(GetParams);
            }
            input.ReadMessage(subBuilder);
            GetParams = subBuilder;
            break;
          }
          case 42: {
            global::Jalterex.Tms.ProtoMessages.SetParametersRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.SetParametersRequest();
            if (requestCase_ == RequestOneofCase.SetParams) {
              subBuilder.MergeFrom(SetParams);
            }
            input.ReadMessage(subBuilder);
            SetParams = subBuilder;
            break;
          }
          case 50: {
            global::Jalterex.Tms.ProtoMessages.GetParametersTableRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.GetParametersTableRequest();
            if (requestCase_ == RequestOneofCase.GetTable) {
              subBuilder.MergeFrom(GetTable);
            }
            input.ReadMessage(subBuilder);
            GetTable = subBuilder;
            break;
          }
          case 58: {
            global::Jalterex.Tms.ProtoMessages.SaveParametersRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.SaveParametersRequest();
            if (requestCase_ == RequestOneofCase.SaveParams) {
              subBuilder.MergeFrom(SaveParams);
            }
            input.ReadMessage(subBuilder);
            SaveParams = subBuilder;
            break;
          }
          case 66: {
            global::Jalterex.Tms.ProtoMessages.LoadParametersRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.LoadParametersRequest();
            if (requestCase_ == RequestOneofCase.LoadParams) {
              subBuilder.MergeFrom(LoadParams);
            }
            input.ReadMessage(subBuilder);
            LoadParams = subBuilder;
            break;
          }
          case 74: {
            global::Jalterex.Tms.ProtoMessages.ResetParametersRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.ResetParametersRequest();
            if (requestCase_ == RequestOneofCase.ResetParams) {
              subBuilder.MergeFrom(ResetParams);
            }
            input.ReadMessage(subBuilder);
            ResetParams = subBuilder;
            break;
          }
          case 90: {
            global::Jalterex.Tms.ProtoMessages.SimPINEnterRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.SimPINEnterRequest();
            if (requestCase_ == RequestOneofCase.SimPinEnter) {
              subBuilder.MergeFrom(SimPinEnter);
            }
            input.ReadMessage(subBuilder);
            SimPinEnter = subBuilder;
            break;
          }
          case 98: {
            global::Jalterex.Tms.ProtoMessages.SimPINEnableRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.SimPINEnableRequest();
            if (requestCase_ == RequestOneofCase.SimPinEnable) {
              subBuilder.MergeFrom(SimPinEnable);
            }
            input.ReadMessage(subBuilder);
            SimPinEnable = subBuilder;
            break;
          }
          case 106: {
            global::Jalterex.Tms.ProtoMessages.SimPINChangeRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.SimPINChangeRequest();
            if (requestCase_ == RequestOneofCase.SimPinChange) {
              subBuilder.MergeFrom(SimPinChange);
            }
            input.ReadMessage(subBuilder);
            SimPinChange = subBuilder;
            break;
          }
          case 114: {
            global::Jalterex.Tms.ProtoMessages.SimChangeActiveRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.SimChangeActiveRequest();
            if (requestCase_ == RequestOneofCase.SimChangeActive) {
              subBuilder.MergeFrom(SimChangeActive);
            }
            input.ReadMessage(subBuilder);
            SimChangeActive = subBuilder;
            break;
          }
          case 122: {
            global::Jalterex.Tms.ProtoMessages.CfgSecSetKeyRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.CfgSecSetKeyRequest();
            if (requestCase_ == RequestOneofCase.CfgsecSetKey) {
              subBuilder.MergeFrom(CfgsecSetKey);
            }
            input.ReadMessage(subBuilder);
            CfgsecSetKey = subBuilder;
            break;
          }
          // Case labels are decoded tags, not raw bytes. 130 here is the field 16 tag that
          // InternalWriteTo writes as bytes 130, 1.
          case 130: {
            global::Jalterex.Tms.ProtoMessages.CfgSecGetActiveKeyRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.CfgSecGetActiveKeyRequest();
            if (requestCase_ == RequestOneofCase.CfgsecGetActiveKey) {
              subBuilder.MergeFrom(CfgsecGetActiveKey);
            }
            input.ReadMessage(subBuilder);
            CfgsecGetActiveKey = subBuilder;
            break;
          }
          case 138: {
            global::Jalterex.Tms.ProtoMessages.CfgSecAuthoriseRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.CfgSecAuthoriseRequest();
            if (requestCase_ == RequestOneofCase.CfgsecAuthorise) {
              subBuilder.MergeFrom(CfgsecAuthorise);
            }
            input.ReadMessage(subBuilder);
            CfgsecAuthorise = subBuilder;
            break;
          }
          case 146: {
            global::Jalterex.Tms.ProtoMessages.CfgSecGetAuthStatusRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.CfgSecGetAuthStatusRequest();
            if (requestCase_ == RequestOneofCase.CfgsecGetAuthStatus) {
              subBuilder.MergeFrom(CfgsecGetAuthStatus);
            }
            input.ReadMessage(subBuilder);
            CfgsecGetAuthStatus = subBuilder;
            break;
          }
          // 154 = 19 << 3 | 2. It differs from the raw byte 154 written first for field 51, whose
          // decoded tag is 410.
          case 154: {
            global::Jalterex.Tms.ProtoMessages.CfgSecGetDmkRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.CfgSecGetDmkRequest();
            if (requestCase_ == RequestOneofCase.CfgsecGetDmk) {
              subBuilder.MergeFrom(CfgsecGetDmk);
            }
            input.ReadMessage(subBuilder);
            CfgsecGetDmk = subBuilder;
            break;
          }
          case 162: {
            global::Jalterex.Tms.ProtoMessages.CfgSecGetKeysStatusRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.CfgSecGetKeysStatusRequest();
            if (requestCase_ == RequestOneofCase.CfgsecGetKeysStatus) {
              subBuilder.MergeFrom(CfgsecGetKeysStatus);
            }
            input.ReadMessage(subBuilder);
            CfgsecGetKeysStatus = subBuilder;
            break;
          }
          // 170 = 21 << 3 | 2, the last of the consecutive numbers. No cases exist for 22 through
          // 50, so those fields go to _unknownFields.
          case 170: {
            global::Jalterex.Tms.ProtoMessages.CfgSecCheckKeyRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.CfgSecCheckKeyRequest();
            if (requestCase_ == RequestOneofCase.CfgsecCheckKey) {
              subBuilder.MergeFrom(CfgsecCheckKey);
            }
            input.ReadMessage(subBuilder);
            CfgsecCheckKey = subBuilder;
            break;
          }
          // 410 = 51 << 3 | 2, written on the wire as 154, 3.
          case 410: {
            global::Jalterex.Tms.ProtoMessages.STReadParametersRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.STReadParametersRequest();
            if (requestCase_ == RequestOneofCase.StReadParams) {
              subBuilder.MergeFrom(StReadParams);
            }
            input.ReadMessage(subBuilder);
            StReadParams = subBuilder;
            break;
          }
          // 810 = 101 << 3 | 2, written as 170, 6. The next two cases, 818 and 826, are fields 102
          // and 103.
          case 810: {
            global::Jalterex.Tms.ProtoMessages.FileDownloadRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.FileDownloadRequest();
            if (requestCase_ == RequestOneofCase.FileDownload) {
              subBuilder.MergeFrom(FileDownload);
            }
            input.ReadMessage(subBuilder);
            FileDownload = subBuilder;
            break;
          }
          case 818: {
            global::Jalterex.Tms.ProtoMessages.FileUploadRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.FileUploadRequest();
            if (requestCase_ == RequestOneofCase.FileUpload) {
              subBuilder.MergeFrom(FileUpload);
            }
            input.ReadMessage(subBuilder);
            FileUpload = subBuilder;
            break;
          }
          case 826: {
            global::Jalterex.Tms.ProtoMessages.FileListByTypeRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.FileListByTypeRequest();
            if (requestCase_ == RequestOneofCase.FileList) {
              subBuilder.MergeFrom(FileList);
            }
            input.ReadMessage(subBuilder);
            FileList = subBuilder;
            break;
          }
          // 1618 = 202 << 3 | 2, written as 210, 12.
          case 1618: {
            global::Jalterex.Tms.ProtoMessages.EnableEventsSendingRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.EnableEventsSendingRequest();
            if (requestCase_ == RequestOneofCase.EnableEventsSending) {
              subBuilder.MergeFrom(EnableEventsSending);
            }
            input.ReadMessage(subBuilder);
            EnableEventsSending = subBuilder;
            break;
          }
          // 1626 = 203 << 3 | 2, written as 218, 12. Like every body case, it replaces a different
          // active body or merges into an existing CancelPeriodicEvent.
          case 1626: {
            global::Jalterex.Tms.ProtoMessages.CancelPeriodicEventRequest subBuilder = new global::Jalterex.Tms.ProtoMessages.CancelPeriodicEventRequest();
            if (requestCase_ == RequestOneofCase.CancelPeriodicEvent) {
              subBuilder.MergeFrom(CancelPeriodicEvent);
            }
            input.ReadMessage(subBuilder);
            CancelPeriodicEvent = subBuilder;
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
