/*
 * STParameter is a protobuf message that holds at most one of 24 device-parameter sub-messages,
 * covering device identity and versions, power, storage, satellite positioning, modem, I/O
 * elements and BLE scan results. The active value lives in a single object field, and an enum
 * records which alternative it is. The typed properties read and write that pair, and every other
 * member branches on the enum. Serialisation writes only the active alternative plus any unknown
 * fields, and parsing reads tags in a loop, keeping whichever known field arrives last. Equality,
 * hashing, cloning and merging all follow the same one-active-case rule.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Jalterex.Tms.ProtoMessages {

  /// <summary>
  ///Parameters of the device
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class STParameter : pb::IMessage<STParameter>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory creates an empty STParameter for each parse; the static Parser
    /// property hands it out.
    /// </summary>
    private static readonly pb::MessageParser<STParameter> _parser = new pb::MessageParser<STParameter>(() => new STParameter());
    /// <summary>
    /// Fields read from the wire whose tag matches no case in InternalMergeFrom. They are kept here
    /// so they survive a parse-then-write round trip, and they take part in Equals, GetHashCode,
    /// CalculateSize and cloning. The field stays null until the first unknown field is seen.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "dev_name" field.</summary>
    public const int DevNameFieldNumber = 1;

    /// <summary>Field number for the "modem_info" field.</summary>
    public const int ModemInfoFieldNumber = 2;

    /// <summary>Field number for the "fw_ver" field.</summary>
    public const int FwVerFieldNumber = 3;

    /// <summary>Field number for the "dev_time" field.</summary>
    public const int DevTimeFieldNumber = 4;

    /// <summary>Field number for the "power" field.</summary>
    public const int PowerFieldNumber = 5;

    /// <summary>Field number for the "storage" field.</summary>
    public const int StorageFieldNumber = 6;

    /// <summary>Field number for the "hw_ver" field.</summary>
    public const int HwVerFieldNumber = 7;

    /// <summary>Field number for the "cfg_ver" field.</summary>
    public const int CfgVerFieldNumber = 8;

    /// <summary>Field number for the "spec_info" field.</summary>
    public const int SpecInfoFieldNumber = 9;

    /// <summary>Field number for the "sw_features" field.</summary>
    public const int SwFeaturesFieldNumber = 10;

    /// <summary>Field number for the "hw_features" field.</summary>
    public const int HwFeaturesFieldNumber = 11;

    /// <summary>Field number for the "dtb_info" field.</summary>
    public const int DtbInfoFieldNumber = 12;

    /// <summary>Field number for the "gnss_status" field.</summary>
    public const int GnssStatusFieldNumber = 20;

    /// <summary>Field number for the "gnss_sat_info" field.</summary>
    public const int GnssSatInfoFieldNumber = 21;

    /// <summary>Field number for the "gnss_pos" field.</summary>
    public const int GnssPosFieldNumber = 22;

    /// <summary>Field number for the "gnss_info" field.</summary>
    public const int GnssInfoFieldNumber = 23;

    /// <summary>Field number for the "modem_status" field.</summary>
    public const int ModemStatusFieldNumber = 40;

    /// <summary>Field number for the "modem_sim_statuses" field.</summary>
    public const int ModemSimStatusesFieldNumber = 41;

    /// <summary>Field number for the "modem_data_status" field.</summary>
    public const int ModemDataStatusFieldNumber = 42;

    /// <summary>Field number for the "modem_sockets" field.</summary>
    public const int ModemSocketsFieldNumber = 43;

    /// <summary>Field number for the "io_elements_base" field.</summary>
    public const int IoElementsBaseFieldNumber = 60;

    /// <summary>Field number for the "io_elements_obd" field.</summary>
    public const int IoElementsObdFieldNumber = 61;

    /// <summary>Field number for the "io_elements_can" field.</summary>
    public const int IoElementsCanFieldNumber = 62;

    /// <summary>Field number for the "ble_scan_devices" field.</summary>
    public const int BleScanDevicesFieldNumber = 80;

    /// <summary>
    /// Storage for whichever oneof alternative is active, typed as object because the 24
    /// alternatives use different message types. It is only meaningful together with paramCase_;
    /// the typed getters cast it only after checking that case, so a mismatched cast cannot happen
    /// through them.
    /// </summary>
    private object param_;
    /// <summary>Enum of possible cases for the "param" oneof.</summary>
    public enum ParamOneofCase {
      /// <summary>
      /// None means no alternative is set. Every other member's value equals the protobuf field
      /// number of its alternative, so casting the case to int gives the field number, as
      /// GetHashCode does.
      /// </summary>
      None = 0,
      DevName = 1,
      ModemInfo = 2,
      FwVer = 3,
      DevTime = 4,
      Power = 5,
      Storage = 6,
      HwVer = 7,
      CfgVer = 8,
      SpecInfo = 9,
      SwFeatures = 10,
      HwFeatures = 11,
      DtbInfo = 12,
      GnssStatus = 20,
      GnssSatInfo = 21,
      GnssPos = 22,
      GnssInfo = 23,
      ModemStatus = 40,
      ModemSimStatuses = 41,
      ModemDataStatus = 42,
      ModemSockets = 43,
      IoElementsBase = 60,
      IoElementsObd = 61,
      IoElementsCan = 62,
      BleScanDevices = 80,
    }
    /// <summary>
    /// Discriminator for param_. Every setter, ClearParam and the parse path update it in the same
    /// step as param_, and the two must never disagree.
    /// </summary>
    private ParamOneofCase paramCase_ = ParamOneofCase.None;

    /// <summary>
    /// Entry point for parsing bytes into a new STParameter, for example Parser.ParseFrom(bytes),
    /// which runs InternalMergeFrom on a fresh instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<STParameter> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 2 selects the third message type in the StatusTransferReflection file descriptor,
      // which is the declaration order of the message in its schema file; the index must match
      // that order or reflection and JSON formatting would describe the wrong message.
      get { return global::Jalterex.Tms.ProtoMessages.StatusTransferReflection.Descriptor.MessageTypes[2]; }
    }

    /// <summary>
    /// Explicit interface implementation so code holding only an IMessage still reaches the same
    /// static descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Creates a message with no alternative set: paramCase_ is None, param_ is null and there are
    /// no unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParameter() {
    }

    /// <summary>
    /// Deep copy: only the active alternative is copied, by calling Clone on that sub-message, so
    /// the copy never shares a mutable sub-message with the source. Assigning through the typed
    /// setter also sets the copy's case. When the source case is None the switch matches nothing
    /// and the copy stays empty.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParameter(STParameter other) : this() {
      switch (other.ParamCase) {
        case ParamOneofCase.DevName:
          DevName = other.DevName.Clone();
          break;
        case ParamOneofCase.ModemInfo:
          ModemInfo = other.ModemInfo.Clone();
          break;
        case ParamOneofCase.FwVer:
          FwVer = other.FwVer.Clone();
          break;
        case ParamOneofCase.DevTime:
          DevTime = other.DevTime.Clone();
          break;
        case ParamOneofCase.Power:
          Power = other.Power.Clone();
          break;
        case ParamOneofCase.Storage:
          Storage = other.Storage.Clone();
          break;
        case ParamOneofCase.HwVer:
          HwVer = other.HwVer.Clone();
          break;
        case ParamOneofCase.CfgVer:
          CfgVer = other.CfgVer.Clone();
          break;
        case ParamOneofCase.SpecInfo:
          SpecInfo = other.SpecInfo.Clone();
          break;
        case ParamOneofCase.SwFeatures:
          SwFeatures = other.SwFeatures.Clone();
          break;
        case ParamOneofCase.HwFeatures:
          HwFeatures = other.HwFeatures.Clone();
          break;
        case ParamOneofCase.DtbInfo:
          DtbInfo = other.DtbInfo.Clone();
          break;
        case ParamOneofCase.GnssStatus:
          GnssStatus = other.GnssStatus.Clone();
          break;
        case ParamOneofCase.GnssSatInfo:
          GnssSatInfo = other.GnssSatInfo.Clone();
          break;
        case ParamOneofCase.GnssPos:
          GnssPos = other.GnssPos.Clone();
          break;
        case ParamOneofCase.GnssInfo:
          GnssInfo = other.GnssInfo.Clone();
          break;
        case ParamOneofCase.ModemStatus:
          ModemStatus = other.ModemStatus.Clone();
          break;
        case ParamOneofCase.ModemSimStatuses:
          ModemSimStatuses = other.ModemSimStatuses.Clone();
          break;
        case ParamOneofCase.ModemDataStatus:
          ModemDataStatus = other.ModemDataStatus.Clone();
          break;
        case ParamOneofCase.ModemSockets:
          ModemSockets = other.ModemSockets.Clone();
          break;
        case ParamOneofCase.IoElementsBase:
          IoElementsBase = other.IoElementsBase.Clone();
          break;
        case ParamOneofCase.IoElementsObd:
          IoElementsObd = other.IoElementsObd.Clone();
          break;
        case ParamOneofCase.IoElementsCan:
          IoElementsCan = other.IoElementsCan.Clone();
          break;
        case ParamOneofCase.BleScanDevices:
          BleScanDevices = other.BleScanDevices.Clone();
          break;
      }

      // Unknown fields are cloned as well, so the copy keeps any unrecognised data from the source
      // and writes it back out.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns an independent deep copy built by the copy constructor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParameter Clone() {
      return new STParameter(this);
    }

    /// <summary>
    /// Alternative for field 1. The getter returns null unless this alternative is active, so it is
    /// a safe test as well as an accessor. The setter stores the value and makes it the active
    /// case, which discards whatever alternative was set before.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamDeviceName DevName {
      get { return paramCase_ == ParamOneofCase.DevName ? (STParamDeviceName) param_ : null; }
      set {
        param_ = value;
        // Assigning null clears the whole oneof to None, even if a different alternative was
        // active. For example, with ModemInfo active, setting DevName to null leaves both
        // ModemInfo and DevName returning null.
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.DevName;
      }
    }

    /// <summary>
    /// Alternative for field 2. It has the same replace-on-set and null-clears-all behaviour as
    /// DevName.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamModemModuleInfo ModemInfo {
      get { return paramCase_ == ParamOneofCase.ModemInfo ? (STParamModemModuleInfo) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.ModemInfo;
      }
    }

    /// <summary>
    /// Alternative for field 3. Setting it replaces any other active alternative, and setting null
    /// clears the oneof.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamFWVersion FwVer {
      get { return paramCase_ == ParamOneofCase.FwVer ? (STParamFWVersion) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.FwVer;
      }
    }

    /// <summary>
    /// Alternative for field 4, with the same oneof rules: the getter returns null when another
    /// case is active.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamDeviceTime DevTime {
      get { return paramCase_ == ParamOneofCase.DevTime ? (STParamDeviceTime) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.DevTime;
      }
    }

    /// <summary>
    /// Alternative for field 5. Setting it makes it the only active value.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamPowerSubsystem Power {
      get { return paramCase_ == ParamOneofCase.Power ? (STParamPowerSubsystem) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.Power;
      }
    }

    /// <summary>
    /// Alternative for field 6. Setting null clears whichever alternative was active.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamStorageStatus Storage {
      get { return paramCase_ == ParamOneofCase.Storage ? (STParamStorageStatus) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.Storage;
      }
    }

    /// <summary>
    /// Alternative for field 7, with the same single-slot behaviour as the other alternatives.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamHWVersion HwVer {
      get { return paramCase_ == ParamOneofCase.HwVer ? (STParamHWVersion) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.HwVer;
      }
    }

    /// <summary>
    /// Alternative for field 8. Setting it replaces the previous alternative.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamCFGVersion CfgVer {
      get { return paramCase_ == ParamOneofCase.CfgVer ? (STParamCFGVersion) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.CfgVer;
      }
    }

    /// <summary>
    /// Alternative for field 9. The getter is non-null only while the case is SpecInfo.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamSpecFWFeatures SpecInfo {
      get { return paramCase_ == ParamOneofCase.SpecInfo ? (STParamSpecFWFeatures) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.SpecInfo;
      }
    }

    /// <summary>
    /// Alternative for field 10, with the same replace-on-set rule.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamSoftwareFeatures SwFeatures {
      get { return paramCase_ == ParamOneofCase.SwFeatures ? (STParamSoftwareFeatures) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.SwFeatures;
      }
    }

    /// <summary>
    /// Alternative for field 11. Setting null resets the case to None.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamHardwareFeatures HwFeatures {
      get { return paramCase_ == ParamOneofCase.HwFeatures ? (STParamHardwareFeatures) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.HwFeatures;
      }
    }

    /// <summary>
    /// Alternative for field 12, the last alternative whose tag fits in one byte on the wire.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamDtbInfo DtbInfo {
      get { return paramCase_ == ParamOneofCase.DtbInfo ? (STParamDtbInfo) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.DtbInfo;
      }
    }

    /// <summary>
    /// Alternative for field 20. From here on, field numbers are 16 or higher, so their tags take
    /// two bytes when written.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamGNSSModuleStatus GnssStatus {
      get { return paramCase_ == ParamOneofCase.GnssStatus ? (STParamGNSSModuleStatus) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.GnssStatus;
      }
    }

    /// <summary>
    /// Alternative for field 21, with the same oneof rules as the others.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamGNSSSatInfo GnssSatInfo {
      get { return paramCase_ == ParamOneofCase.GnssSatInfo ? (STParamGNSSSatInfo) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.GnssSatInfo;
      }
    }

    /// <summary>
    /// Alternative for field 22. Setting it discards any previously active alternative.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamGNSSPosition GnssPos {
      get { return paramCase_ == ParamOneofCase.GnssPos ? (STParamGNSSPosition) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.GnssPos;
      }
    }

    /// <summary>
    /// Alternative for field 23. The getter returns null unless the case is GnssInfo.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamGNSSModuleInfo GnssInfo {
      get { return paramCase_ == ParamOneofCase.GnssInfo ? (STParamGNSSModuleInfo) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.GnssInfo;
      }
    }

    /// <summary>
    /// Alternative for field 40. Setting null clears the oneof.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamModemStatus ModemStatus {
      get { return paramCase_ == ParamOneofCase.ModemStatus ? (STParamModemStatus) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.ModemStatus;
      }
    }

    /// <summary>
    /// Alternative for field 41, with the same replace-on-set behaviour.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ModemSIMStatuses ModemSimStatuses {
      get { return paramCase_ == ParamOneofCase.ModemSimStatuses ? (ModemSIMStatuses) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.ModemSimStatuses;
      }
    }

    /// <summary>
    /// Alternative for field 42. The property has the same name as its type, so inside this class
    /// ModemDataStatus can name either one, and the compiler resolves which from context.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ModemDataStatus ModemDataStatus {
      get { return paramCase_ == ParamOneofCase.ModemDataStatus ? (ModemDataStatus) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.ModemDataStatus;
      }
    }

    /// <summary>
    /// Alternative for field 43. The getter is non-null only while the case is ModemSockets.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ModemSocketStatus ModemSockets {
      get { return paramCase_ == ParamOneofCase.ModemSockets ? (ModemSocketStatus) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.ModemSockets;
      }
    }

    /// <summary>
    /// Alternative for field 60. It shares the type STParamIOElements with IoElementsObd and
    /// IoElementsCan. Only paramCase_, not the runtime type of param_, tells the three apart, so
    /// any code that inspects param_ directly must check the case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamIOElements IoElementsBase {
      get { return paramCase_ == ParamOneofCase.IoElementsBase ? (STParamIOElements) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.IoElementsBase;
      }
    }

    /// <summary>
    /// Alternative for field 61. It has the same type as IoElementsBase, so assigning the same
    /// object here switches the case to IoElementsObd and IoElementsBase then returns null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamIOElements IoElementsObd {
      get { return paramCase_ == ParamOneofCase.IoElementsObd ? (STParamIOElements) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.IoElementsObd;
      }
    }

    /// <summary>
    /// Alternative for field 62, the third alternative of type STParamIOElements, told apart only
    /// by its case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamIOElements IoElementsCan {
      get { return paramCase_ == ParamOneofCase.IoElementsCan ? (STParamIOElements) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.IoElementsCan;
      }
    }

    /// <summary>
    /// Alternative for field 80, the highest field number in the oneof.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public STParamScanBLEDevices BleScanDevices {
      get { return paramCase_ == ParamOneofCase.BleScanDevices ? (STParamScanBLEDevices) param_ : null; }
      set {
        param_ = value;
        paramCase_ = value == null ? ParamOneofCase.None : ParamOneofCase.BleScanDevices;
      }
    }

    /// <summary>
    /// Reports which alternative is active, or None. Callers usually switch on it rather than
    /// null-testing all 24 getters.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ParamOneofCase ParamCase {
      get { return paramCase_; }
    }

    /// <summary>
    /// Resets the oneof to empty. Unknown fields are left untouched.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearParam() {
      paramCase_ = ParamOneofCase.None;
      param_ = null;
    }

    /// <summary>
    /// Object-level equality. The as-cast turns any non-STParameter argument into null, which the
    /// typed overload then reports as unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as STParameter);
    }

    /// <summary>
    /// Value equality: the same active case, an equal active sub-message and equal unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(STParameter other) {
      // A null argument is never equal. This check comes first so the member accesses below cannot
      // run on null.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each getter returns null for an inactive case, so only the active alternatives actually
      // compare values. An inactive pair compares null with null, which object.Equals treats as
      // equal, and an alternative present on one side only compares null against a value and
      // fails.
      if (!object.Equals(DevName, other.DevName)) return false;
      if (!object.Equals(ModemInfo, other.ModemInfo)) return false;
      if (!object.Equals(FwVer, other.FwVer)) return false;
      if (!object.Equals(DevTime, other.DevTime)) return false;
      if (!object.Equals(Power, other.Power)) return false;
      if (!object.Equals(Storage, other.Storage)) return false;
      if (!object.Equals(HwVer, other.HwVer)) return false;
      if (!object.Equals(CfgVer, other.CfgVer)) return false;
      if (!object.Equals(SpecInfo, other.SpecInfo)) return false;
      if (!object.Equals(SwFeatures, other.SwFeatures)) return false;
      if (!object.Equals(HwFeatures, other.HwFeatures)) return false;
      if (!object.Equals(DtbInfo, other.DtbInfo)) return false;
      if (!object.Equals(GnssStatus, other.GnssStatus)) return false;
      if (!object.Equals(GnssSatInfo, other.GnssSatInfo)) return false;
      if (!object.Equals(GnssPos, other.GnssPos)) return false;
      if (!object.Equals(GnssInfo, other.GnssInfo)) return false;
      if (!object.Equals(ModemStatus, other.ModemStatus)) return false;
      if (!object.Equals(ModemSimStatuses, other.ModemSimStatuses)) return false;
      if (!object.Equals(ModemDataStatus, other.ModemDataStatus)) return false;
      if (!object.Equals(ModemSockets, other.ModemSockets)) return false;
      if (!object.Equals(IoElementsBase, other.IoElementsBase)) return false;
      if (!object.Equals(IoElementsObd, other.IoElementsObd)) return false;
      if (!object.Equals(IoElementsCan, other.IoElementsCan)) return false;
      if (!object.Equals(BleScanDevices, other.BleScanDevices)) return false;
      // This case check also separates the three STParamIOElements alternatives when both sides
      // hold equal contents under different cases, and it separates None from None by matching.
      if (ParamCase != other.ParamCase) return false;
      // With two arguments this resolves to the static object.Equals, so two null unknown-field
      // sets count as equal and null against non-null does not.
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// The hash is consistent with Equals: it mixes the active sub-message hash, the case number
    /// and the unknown fields, all by XOR.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // The hash starts at 1, so an empty message with no unknown fields hashes to 1 ^ 0 = 1.
      int hash = 1;
      // At most one of these conditions holds, because paramCase_ has a single value, so at most
      // one sub-message hash is mixed in. The getter is non-null whenever its own case is active.
      if (paramCase_ == ParamOneofCase.DevName) hash ^= DevName.GetHashCode();
      if (paramCase_ == ParamOneofCase.ModemInfo) hash ^= ModemInfo.GetHashCode();
      if (paramCase_ == ParamOneofCase.FwVer) hash ^= FwVer.GetHashCode();
      if (paramCase_ == ParamOneofCase.DevTime) hash ^= DevTime.GetHashCode();
      if (paramCase_ == ParamOneofCase.Power) hash ^= Power.GetHashCode();
      if (paramCase_ == ParamOneofCase.Storage) hash ^= Storage.GetHashCode();
      if (paramCase_ == ParamOneofCase.HwVer) hash ^= HwVer.GetHashCode();
      if (paramCase_ == ParamOneofCase.CfgVer) hash ^= CfgVer.GetHashCode();
      if (paramCase_ == ParamOneofCase.SpecInfo) hash ^= SpecInfo.GetHashCode();
      if (paramCase_ == ParamOneofCase.SwFeatures) hash ^= SwFeatures.GetHashCode();
      if (paramCase_ == ParamOneofCase.HwFeatures) hash ^= HwFeatures.GetHashCode();
      if (paramCase_ == ParamOneofCase.DtbInfo) hash ^= DtbInfo.GetHashCode();
      if (paramCase_ == ParamOneofCase.GnssStatus) hash ^= GnssStatus.GetHashCode();
      if (paramCase_ == ParamOneofCase.GnssSatInfo) hash ^= GnssSatInfo.GetHashCode();
      if (paramCase_ == ParamOneofCase.GnssPos) hash ^= GnssPos.GetHashCode();
      if (paramCase_ == ParamOneofCase.GnssInfo) hash ^= GnssInfo.GetHashCode();
      if (paramCase_ == ParamOneofCase.ModemStatus) hash ^= ModemStatus.GetHashCode();
      if (paramCase_ == ParamOneofCase.ModemSimStatuses) hash ^= ModemSimStatuses.GetHashCode();
      if (paramCase_ == ParamOneofCase.ModemDataStatus) hash ^= ModemDataStatus.GetHashCode();
      if (paramCase_ == ParamOneofCase.ModemSockets) hash ^= ModemSockets.GetHashCode();
      if (paramCase_ == ParamOneofCase.IoElementsBase) hash ^= IoElementsBase.GetHashCode();
      if (paramCase_ == ParamOneofCase.IoElementsObd) hash ^= IoElementsObd.GetHashCode();
      if (paramCase_ == ParamOneofCase.IoElementsCan) hash ^= IoElementsCan.GetHashCode();
      if (paramCase_ == ParamOneofCase.BleScanDevices) hash ^= BleScanDevices.GetHashCode();
      // The case number is mixed in so equal contents under different cases tend to hash
      // differently. For example, a message with case IoElementsBase (60) and sub-message hash h
      // gives 1 ^ h ^ 60, while case IoElementsObd (61) gives 1 ^ h ^ 61.
      hash ^= (int) paramCase_;
      // Unknown fields are included only when present, which matches Equals treating a null set as
      // distinct from a non-null one.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Produces diagnostic JSON text, for example for logs and the debugger display set on the
    /// class.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Public write path. WriteRawMessage sets up a write context and calls InternalWriteTo below,
    /// so the real encoding logic lives there.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes the active alternative, if any, as a tag followed by the length-prefixed sub-message,
    /// then any unknown fields. A message with case None and no unknown fields writes nothing.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Only the branch for the current case runs. The branches are listed in ascending
      // field-number order, so the single field written is the same whichever branch it is.
      if (paramCase_ == ParamOneofCase.DevName) {
        // Each tag is (field number << 3) | 2, where wire type 2 means length-delimited. For field
        // 1 that gives 10; for field 2, 18; and so on up to 98 for field 12. All of these are
        // below 128, so each fits in one varint byte.
        output.WriteRawTag(10);
        // WriteMessage writes the sub-message's size as a varint before its bytes. A parser uses
        // that length to know where the sub-message ends.
        output.WriteMessage(DevName);
      }
      if (paramCase_ == ParamOneofCase.ModemInfo) {
        output.WriteRawTag(18);
        output.WriteMessage(ModemInfo);
      }
      if (paramCase_ == ParamOneofCase.FwVer) {
        output.WriteRawTag(26);
        output.WriteMessage(FwVer);
      }
      if (paramCase_ == ParamOneofCase.DevTime) {
        output.WriteRawTag(34);
        output.WriteMessage(DevTime);
      }
      if (paramCase_ == ParamOneofCase.Power) {
        output.WriteRawTag(42);
        output.WriteMessage(Power);
      }
      if (paramCase_ == ParamOneofCase.Storage) {
        output.WriteRawTag(50);
        output.WriteMessage(Storage);
      }
      if (paramCase_ == ParamOneofCase.HwVer) {
        output.WriteRawTag(58);
        output.WriteMessage(HwVer);
      }
      if (paramCase_ == ParamOneofCase.CfgVer) {
        output.WriteRawTag(66);
        output.WriteMessage(CfgVer);
      }
      if (paramCase_ == ParamOneofCase.SpecInfo) {
        output.WriteRawTag(74);
        output.WriteMessage(SpecInfo);
      }
      if (paramCase_ == ParamOneofCase.SwFeatures) {
        output.WriteRawTag(82);
        output.WriteMessage(SwFeatures);
      }
      if (paramCase_ == ParamOneofCase.HwFeatures) {
        output.WriteRawTag(90);
        output.WriteMessage(HwFeatures);
      }
      if (paramCase_ == ParamOneofCase.DtbInfo) {
        output.WriteRawTag(98);
        output.WriteMessage(DtbInfo);
      }
      if (paramCase_ == ParamOneofCase.GnssStatus) {
        // Field 20 gives tag (20 << 3) | 2 = 162, which needs two varint bytes: (162 & 0x7F) |
        // 0x80 = 162, then 162 >> 7 = 1, hence the bytes 162, 1.
        output.WriteRawTag(162, 1);
        output.WriteMessage(GnssStatus);
      }
      if (paramCase_ == ParamOneofCase.GnssSatInfo) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(GnssSatInfo);
      }
      if (paramCase_ == ParamOneofCase.GnssPos) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(GnssPos);
      }
      if (paramCase_ == ParamOneofCase.GnssInfo) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(GnssInfo);
      }
      if (paramCase_ == ParamOneofCase.ModemStatus) {
        // Field 40 gives tag 322. In varint form that is (322 & 0x7F) | 0x80 = 194, then 322 >> 7
        // = 2, hence 194, 2; the same scheme gives 202, 210 and 218 for fields 41 to 43.
        output.WriteRawTag(194, 2);
        output.WriteMessage(ModemStatus);
      }
      if (paramCase_ == ParamOneofCase.ModemSimStatuses) {
        output.WriteRawTag(202, 2);
        output.WriteMessage(ModemSimStatuses);
      }
      if (paramCase_ == ParamOneofCase.ModemDataStatus) {
        output.WriteRawTag(210, 2);
        output.WriteMessage(ModemDataStatus);
      }
      if (paramCase_ == ParamOneofCase.ModemSockets) {
        output.WriteRawTag(218, 2);
        output.WriteMessage(ModemSockets);
      }
      if (paramCase_ == ParamOneofCase.IoElementsBase) {
        // Field 60 gives tag 482, encoded as 226, 3, and fields 61 and 62 follow with 234, 3 and
        // 242, 3.
        output.WriteRawTag(226, 3);
        output.WriteMessage(IoElementsBase);
      }
      if (paramCase_ == ParamOneofCase.IoElementsObd) {
        output.WriteRawTag(234, 3);
        output.WriteMessage(IoElementsObd);
      }
      if (paramCase_ == ParamOneofCase.IoElementsCan) {
        output.WriteRawTag(242, 3);
        output.WriteMessage(IoElementsCan);
      }
      if (paramCase_ == ParamOneofCase.BleScanDevices) {
        // Field 80 gives tag 642: (642 & 0x7F) | 0x80 = 130, then 642 >> 7 = 5, hence 130, 5.
        output.WriteRawTag(130, 5);
        output.WriteMessage(BleScanDevices);
      }
      // Unknown fields are written last, after the known field, in the form they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Returns the exact number of bytes InternalWriteTo will emit. Any change to the tags written
    /// there must be mirrored here, or length prefixes computed from this size would disagree with
    /// the real output.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // An empty message with no unknown fields has size 0.
      int size = 0;
      if (paramCase_ == ParamOneofCase.DevName) {
        // The 1 is the one-byte tag used by fields 1 to 12. ComputeMessageSize already includes
        // the sub-message's varint length prefix, so the prefix is not added separately.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DevName);
      }
      if (paramCase_ == ParamOneofCase.ModemInfo) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ModemInfo);
      }
      if (paramCase_ == ParamOneofCase.FwVer) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(FwVer);
      }
      if (paramCase_ == ParamOneofCase.DevTime) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DevTime);
      }
      if (paramCase_ == ParamOneofCase.Power) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Power);
      }
      if (paramCase_ == ParamOneofCase.Storage) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Storage);
      }
      if (paramCase_ == ParamOneofCase.HwVer) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HwVer);
      }
      if (paramCase_ == ParamOneofCase.CfgVer) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(CfgVer);
      }
      if (paramCase_ == ParamOneofCase.SpecInfo) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SpecInfo);
      }
      if (paramCase_ == ParamOneofCase.SwFeatures) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(SwFeatures);
      }
      if (paramCase_ == ParamOneofCase.HwFeatures) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(HwFeatures);
      }
      if (paramCase_ == ParamOneofCase.DtbInfo) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DtbInfo);
      }
      if (paramCase_ == ParamOneofCase.GnssStatus) {
        // From field 20 onward the tag takes two bytes, matching the two-byte WriteRawTag calls,
        // so 2 is added instead of 1.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GnssStatus);
      }
      if (paramCase_ == ParamOneofCase.GnssSatInfo) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GnssSatInfo);
      }
      if (paramCase_ == ParamOneofCase.GnssPos) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GnssPos);
      }
      if (paramCase_ == ParamOneofCase.GnssInfo) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(GnssInfo);
      }
      if (paramCase_ == ParamOneofCase.ModemStatus) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ModemStatus);
      }
      if (paramCase_ == ParamOneofCase.ModemSimStatuses) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ModemSimStatuses);
      }
      if (paramCase_ == ParamOneofCase.ModemDataStatus) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ModemDataStatus);
      }
      if (paramCase_ == ParamOneofCase.ModemSockets) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ModemSockets);
      }
      if (paramCase_ == ParamOneofCase.IoElementsBase) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(IoElementsBase);
      }
      if (paramCase_ == ParamOneofCase.IoElementsObd) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(IoElementsObd);
      }
      if (paramCase_ == ParamOneofCase.IoElementsCan) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(IoElementsCan);
      }
      if (paramCase_ == ParamOneofCase.BleScanDevices) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(BleScanDevices);
      }
      // Unknown fields report their own encoded size, tags included.
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Merges another message into this one. A null argument is ignored. If other has the same case
    /// as this message, its sub-message is merged field by field into the existing one. If its case
    /// is different, a new sub-message is created, which replaces this message's alternative. For
    /// example, with DevName set here and FwVer set in other, only FwVer remains afterwards.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(STParameter other) {
      if (other == null) {
        return;
      }
      // When other's case is None nothing here changes, so this message keeps its own alternative;
      // only unknown fields are merged below.
      switch (other.ParamCase) {
        case ParamOneofCase.DevName:
          // The getter returns null both when nothing is set and when another alternative is
          // active. In either case a fresh instance is assigned, which also switches paramCase_,
          // before the merge.
          if (DevName == null) {
            DevName = new STParamDeviceName();
          }
          // This mutates the sub-message object already held here rather than copying it, so
          // anyone else holding a reference to it sees the change.
          DevName.MergeFrom(other.DevName);
          break;
        case ParamOneofCase.ModemInfo:
          if (ModemInfo == null) {
            ModemInfo = new STParamModemModuleInfo();
          }
          ModemInfo.MergeFrom(other.ModemInfo);
          break;
        case ParamOneofCase.FwVer:
          if (FwVer == null) {
            FwVer = new STParamFWVersion();
          }
          FwVer.MergeFrom(other.FwVer);
          break;
        case ParamOneofCase.DevTime:
          if (DevTime == null) {
            DevTime = new STParamDeviceTime();
          }
          DevTime.MergeFrom(other.DevTime);
          break;
        case ParamOneofCase.Power:
          if (Power == null) {
            Power = new STParamPowerSubsystem();
          }
          Power.MergeFrom(other.Power);
          break;
        case ParamOneofCase.Storage:
          if (Storage == null) {
            Storage = new STParamStorageStatus();
          }
          Storage.MergeFrom(other.Storage);
          break;
        case ParamOneofCase.HwVer:
          if (HwVer == null) {
            HwVer = new STParamHWVersion();
          }
          HwVer.MergeFrom(other.HwVer);
          break;
        case ParamOneofCase.CfgVer:
          if (CfgVer == null) {
            CfgVer = new STParamCFGVersion();
          }
          CfgVer.MergeFrom(other.CfgVer);
          break;
        case ParamOneofCase.SpecInfo:
          if (SpecInfo == null) {
            SpecInfo = new STParamSpecFWFeatures();
          }
          SpecInfo.MergeFrom(other.SpecInfo);
          break;
        case ParamOneofCase.SwFeatures:
          if (SwFeatures == null) {
            SwFeatures = new STParamSoftwareFeatures();
          }
          SwFeatures.MergeFrom(other.SwFeatures);
          break;
        case ParamOneofCase.HwFeatures:
          if (HwFeatures == null) {
            HwFeatures = new STParamHardwareFeatures();
          }
          HwFeatures.MergeFrom(other.HwFeatures);
          break;
        case ParamOneofCase.DtbInfo:
          if (DtbInfo == null) {
            DtbInfo = new STParamDtbInfo();
          }
          DtbInfo.MergeFrom(other.DtbInfo);
          break;
        case ParamOneofCase.GnssStatus:
          if (GnssStatus == null) {
            GnssStatus = new STParamGNSSModuleStatus();
          }
          GnssStatus.MergeFrom(other.GnssStatus);
          break;
        case ParamOneofCase.GnssSatInfo:
          if (GnssSatInfo == null) {
            GnssSatInfo = new STParamGNSSSatInfo();
          }
          GnssSatInfo.MergeFrom(other.GnssSatInfo);
          break;
        case ParamOneofCase.GnssPos:
          if (GnssPos == null) {
            GnssPos = new STParamGNSSPosition();
          }
          GnssPos.MergeFrom(other.GnssPos);
          break;
        case ParamOneofCase.GnssInfo:
          if (GnssInfo == null) {
            GnssInfo = new STParamGNSSModuleInfo();
          }
          GnssInfo.MergeFrom(other.GnssInfo);
          break;
        case ParamOneofCase.ModemStatus:
          if (ModemStatus == null) {
            ModemStatus = new STParamModemStatus();
          }
          ModemStatus.MergeFrom(other.ModemStatus);
          break;
        case ParamOneofCase.ModemSimStatuses:
          if (ModemSimStatuses == null) {
            ModemSimStatuses = new ModemSIMStatuses();
          }
          ModemSimStatuses.MergeFrom(other.ModemSimStatuses);
          break;
        case ParamOneofCase.ModemDataStatus:
          if (ModemDataStatus == null) {
            ModemDataStatus = new ModemDataStatus();
          }
          ModemDataStatus.MergeFrom(other.ModemDataStatus);
          break;
        case ParamOneofCase.ModemSockets:
          if (ModemSockets == null) {
            ModemSockets = new ModemSocketStatus();
          }
          ModemSockets.MergeFrom(other.ModemSockets);
          break;
        case ParamOneofCase.IoElementsBase:
          if (IoElementsBase == null) {
            IoElementsBase = new STParamIOElements();
          }
          // The three STParamIOElements cases each merge only into the same case. An IoElementsObd
          // value merged into a message holding IoElementsBase replaces it; the contents are not
          // combined.
          IoElementsBase.MergeFrom(other.IoElementsBase);
          break;
        case ParamOneofCase.IoElementsObd:
          if (IoElementsObd == null) {
            IoElementsObd = new STParamIOElements();
          }
          IoElementsObd.MergeFrom(other.IoElementsObd);
          break;
        case ParamOneofCase.IoElementsCan:
          if (IoElementsCan == null) {
            IoElementsCan = new STParamIOElements();
          }
          IoElementsCan.MergeFrom(other.IoElementsCan);
          break;
        case ParamOneofCase.BleScanDevices:
          if (BleScanDevices == null) {
            BleScanDevices = new STParamScanBLEDevices();
          }
          BleScanDevices.MergeFrom(other.BleScanDevices);
          break;
      }

      // Unknown fields from both messages are combined, which creates the set if this message had
      // none.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Parses from a stream into this existing instance. ReadRawMessage sets up a parse context and
    /// calls InternalMergeFrom, so data read here merges with what is already set.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until input ends, dispatching each known field to its alternative and keeping all
    /// others as unknown. When several oneof fields appear in one input, each one replaces the
    /// previous, so the last one read wins.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, or at the end of the current length-limited
      // sub-message when this runs nested inside ReadMessage, and that ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          // A tag matching no case is stored rather than skipped: a field number this message does
          // not define, or a known field number arriving with a different wire type. For example,
          // field 1 sent as a varint has tag 8, so it lands here instead of in DevName.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // 10 is the decoded tag value for field 1 with wire type 2, the same number written as
          // the raw tag byte.
          case 10: {
            global::Jalterex.Tms.ProtoMessages.STParamDeviceName subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamDeviceName();
            // If the same field already holds a value, it is copied into the new builder first, so
            // repeated occurrences of one field merge instead of overwriting. A value under a
            // different case is not copied and is dropped when the builder is assigned.
            if (paramCase_ == ParamOneofCase.DevName) {
              subBuilder.MergeFrom(DevName);
            }
            // ReadMessage reads the length prefix and parses exactly that many bytes into the
            // builder.
            input.ReadMessage(subBuilder);
            // Assigning the builder through the setter makes this alternative active, and the
            // previous object is replaced rather than mutated, unlike in MergeFrom(STParameter).
            DevName = subBuilder;
            break;
          }
          case 18: {
            global::Jalterex.Tms.ProtoMessages.STParamModemModuleInfo subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamModemModuleInfo();
            if (paramCase_ == ParamOneofCase.ModemInfo) {
              subBuilder.MergeFrom(ModemInfo);
            }
            input.ReadMessage(subBuilder);
            ModemInfo = subBuilder;
            break;
          }
          case 26: {
            global::Jalterex.Tms.ProtoMessages.STParamFWVersion subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamFWVersion();
            if (paramCase_ == ParamOneofCase.FwVer) {
              subBuilder.MergeFrom(FwVer);
            }
            input.ReadMessage(subBuilder);
            FwVer = subBuilder;
            break;
          }
          case 34: {
            global::Jalterex.Tms.ProtoMessages.STParamDeviceTime subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamDeviceTime();
            if (paramCase_ == ParamOneofCase.DevTime) {
              subBuilder.MergeFrom(DevTime);
            }
            input.ReadMessage(subBuilder);
            DevTime = subBuilder;
            break;
          }
          case 42: {
            global::Jalterex.Tms.ProtoMessages.STParamPowerSubsystem subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamPowerSubsystem();
            if (paramCase_ == ParamOneofCase.Power) {
              subBuilder.MergeFrom(Power);
            }
            input.ReadMessage(subBuilder);
            Power = subBuilder;
            break;
          }
          case 50: {
            global::Jalterex.Tms.ProtoMessages.STParamStorageStatus subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamStorageStatus();
            if (paramCase_ == ParamOneofCase.Storage) {
              subBuilder.MergeFrom(Storage);
            }
            input.ReadMessage(subBuilder);
            Storage = subBuilder;
            break;
          }
          case 58: {
            global::Jalterex.Tms.ProtoMessages.STParamHWVersion subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamHWVersion();
            if (paramCase_ == ParamOneofCase.HwVer) {
              subBuilder.MergeFrom(HwVer);
            }
            input.ReadMessage(subBuilder);
            HwVer = subBuilder;
            break;
          }
          case 66: {
            global::Jalterex.Tms.ProtoMessages.STParamCFGVersion subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamCFGVersion();
            if (paramCase_ == ParamOneofCase.CfgVer) {
              subBuilder.MergeFrom(CfgVer);
            }
            input.ReadMessage(subBuilder);
            CfgVer = subBuilder;
            break;
          }
          case 74: {
            global::Jalterex.Tms.ProtoMessages.STParamSpecFWFeatures subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamSpecFWFeatures();
            if (paramCase_ == ParamOneofCase.SpecInfo) {
              subBuilder.MergeFrom(SpecInfo);
            }
            input.ReadMessage(subBuilder);
            SpecInfo = subBuilder;
            break;
          }
          case 82: {
            global::Jalterex.Tms.ProtoMessages.STParamSoftwareFeatures subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamSoftwareFeatures();
            if (paramCase_ == ParamOneofCase.SwFeatures) {
              subBuilder.MergeFrom(SwFeatures);
            }
            input.ReadMessage(subBuilder);
            SwFeatures = subBuilder;
            break;
          }
          case 90: {
            global::Jalterex.Tms.ProtoMessages.STParamHardwareFeatures subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamHardwareFeatures();
            if (paramCase_ == ParamOneofCase.HwFeatures) {
              subBuilder.MergeFrom(HwFeatures);
            }
            input.ReadMessage(subBuilder);
            HwFeatures = subBuilder;
            break;
          }
          case 98: {
            global::Jalterex.Tms.ProtoMessages.STParamDtbInfo subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamDtbInfo();
            if (paramCase_ == ParamOneofCase.DtbInfo) {
              subBuilder.MergeFrom(DtbInfo);
            }
            input.ReadMessage(subBuilder);
            DtbInfo = subBuilder;
            break;
          }
          // Case labels hold the decoded tag value, not the raw bytes: field 20 gives 162, which
          // on the wire is the pair 162, 1 written in InternalWriteTo.
          case 162: {
            global::Jalterex.Tms.ProtoMessages.STParamGNSSModuleStatus subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamGNSSModuleStatus();
            if (paramCase_ == ParamOneofCase.GnssStatus) {
              subBuilder.MergeFrom(GnssStatus);
            }
            input.ReadMessage(subBuilder);
            GnssStatus = subBuilder;
            break;
          }
          case 170: {
            global::Jalterex.Tms.ProtoMessages.STParamGNSSSatInfo subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamGNSSSatInfo();
            if (paramCase_ == ParamOneofCase.GnssSatInfo) {
              subBuilder.MergeFrom(GnssSatInfo);
            }
            input.ReadMessage(subBuilder);
            GnssSatInfo = subBuilder;
            break;
          }
          case 178: {
            global::Jalterex.Tms.ProtoMessages.STParamGNSSPosition subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamGNSSPosition();
            if (paramCase_ == ParamOneofCase.GnssPos) {
              subBuilder.MergeFrom(GnssPos);
            }
            input.ReadMessage(subBuilder);
            GnssPos = subBuilder;
            break;
          }
          case 186: {
            global::Jalterex.Tms.ProtoMessages.STParamGNSSModuleInfo subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamGNSSModuleInfo();
            if (paramCase_ == ParamOneofCase.GnssInfo) {
              subBuilder.MergeFrom(GnssInfo);
            }
            input.ReadMessage(subBuilder);
            GnssInfo = subBuilder;
            break;
          }
          // 322 is (40 << 3) | 2, the decoded form of the wire bytes 194, 2.
          case 322: {
            global::Jalterex.Tms.ProtoMessages.STParamModemStatus subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamModemStatus();
            if (paramCase_ == ParamOneofCase.ModemStatus) {
              subBuilder.MergeFrom(ModemStatus);
            }
            input.ReadMessage(subBuilder);
            ModemStatus = subBuilder;
            break;
          }
          case 330: {
            global::Jalterex.Tms.ProtoMessages.ModemSIMStatuses subBuilder = new global::Jalterex.Tms.ProtoMessages.ModemSIMStatuses();
            if (paramCase_ == ParamOneofCase.ModemSimStatuses) {
              subBuilder.MergeFrom(ModemSimStatuses);
            }
            input.ReadMessage(subBuilder);
            ModemSimStatuses = subBuilder;
            break;
          }
          case 338: {
            global::Jalterex.Tms.ProtoMessages.ModemDataStatus subBuilder = new global::Jalterex.Tms.ProtoMessages.ModemDataStatus();
            if (paramCase_ == ParamOneofCase.ModemDataStatus) {
              subBuilder.MergeFrom(ModemDataStatus);
            }
            input.ReadMessage(subBuilder);
            ModemDataStatus = subBuilder;
            break;
          }
          case 346: {
            global::Jalterex.Tms.ProtoMessages.ModemSocketStatus subBuilder = new global::Jalterex.Tms.ProtoMessages.ModemSocketStatus();
            if (paramCase_ == ParamOneofCase.ModemSockets) {
              subBuilder.MergeFrom(ModemSockets);
            }
            input.ReadMessage(subBuilder);
            ModemSockets = subBuilder;
            break;
          }
          // 482 is (60 << 3) | 2. Fields 61 and 62 give 490 and 498, and each of these three cases
          // assigns to its own property, which is how the shared STParamIOElements type gets the
          // correct case.
          case 482: {
            global::Jalterex.Tms.ProtoMessages.STParamIOElements subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamIOElements();
            if (paramCase_ == ParamOneofCase.IoElementsBase) {
              subBuilder.MergeFrom(IoElementsBase);
            }
            input.ReadMessage(subBuilder);
            IoElementsBase = subBuilder;
            break;
          }
          case 490: {
            global::Jalterex.Tms.ProtoMessages.STParamIOElements subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamIOElements();
            if (paramCase_ == ParamOneofCase.IoElementsObd) {
              subBuilder.MergeFrom(IoElementsObd);
            }
            input.ReadMessage(subBuilder);
            IoElementsObd = subBuilder;
            break;
          }
          case 498: {
            global::Jalterex.Tms.ProtoMessages.STParamIOElements subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamIOElements();
            if (paramCase_ == ParamOneofCase.IoElementsCan) {
              subBuilder.MergeFrom(IoElementsCan);
            }
            input.ReadMessage(subBuilder);
            IoElementsCan = subBuilder;
            break;
          }
          // 642 is (80 << 3) | 2, the decoded form of the wire bytes 130, 5 and the last known
          // field in the oneof.
          case 642: {
            global::Jalterex.Tms.ProtoMessages.STParamScanBLEDevices subBuilder = new global::Jalterex.Tms.ProtoMessages.STParamScanBLEDevices();
            if (paramCase_ == ParamOneofCase.BleScanDevices) {
              subBuilder.MergeFrom(BleScanDevices);
            }
            input.ReadMessage(subBuilder);
            BleScanDevices = subBuilder;
            break;
          }
        }
      }
    }

  }

}

#endregion
