/*
 * UI component kinds, serialized by name. Values are implicit, so any stored number shifts if
 * members are reordered.
 */
using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.Enums;

[JsonConverter(typeof(JsonStringEnumConverter))]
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
    /// <summary>
    /// CollectionConfiguration picks this for masks that are required or "0".
    /// </summary>
    MultiCollection,
    Switch,
    LlsCalibration,
    Bluetooth,
    // Set by 006's layout mapping.
    ReadOnlyCollection,
    IoLevel,
    IoText,
    DropDownCollection,
    NumericParameter,
}
