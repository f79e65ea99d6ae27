/*
 * Enumerations shared by metadata generation: UI component kinds, custom table kinds, transfer
 * directions, parameter value types and layout styling options.
 */
using System;

namespace MetadataGenerator.Enums;

public enum ComponentType
{
    Collection,
    DropDownList,
    Lls,
    FileTransfer,
    CertificateFileTransfer,
    IOItem,
    List,
    NumberInput,
    PasswordBox,
    TableControl,
    TextBox,
    TextBoxMasked,
    MultiCollection,
    Switch,
    LlsCalibration,
    Bluetooth,
    Geozones,
    CustomButton
}

public enum CustomTableType
{
    CustomSensorTable,
    UniversalBle
}

/// <summary>
/// This is a Flags enum, so values combine bitwise: UploadDownload equals 3, and HasFlag(Download)
/// is true for it.
/// </summary>
[Flags]
public enum TransferTypes
{
    None        = 0,
    Download    = 1,
    Upload      = 2,
    UploadDownload = Download | Upload
}

/// <summary>
/// Explicit values pin each numeric code, so reordering members keeps the codes the same.
/// </summary>
public enum ParameterType
{
    String = 0,
    Int32 = 1,
    UInt32 = 2,
    Double = 3,
    Float = 4,
    Byte = 5,
    Int16 = 6,
    UInt16 = 7,
    Int64 = 8,
    UInt64 = 9,
    LLS = 10,
    Dallas = 11,
}

public enum LinkBoxStyle
{
    ButtonPrimary,
    ButtonSecondary,
}

public enum Orientation
{
    Vertical,
    Horizontal,
}

public enum ContentAlignment
{
    Normal,
    Center,
    SpaceBetween,
    SpaceAround,
    SpaceEvenly,
}
