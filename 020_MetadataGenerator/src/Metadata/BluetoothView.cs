/*
 * XML shape of a Bluetooth view component: flat BluetoothModal elements, a Dialog attribute and a
 * BluetoothDialog child element.
 */
using MetadataGenerator.Base;
using MetadataGenerator.Dialogs;
using MetadataGenerator.Metadata.Custom;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

public class BluetoothView : Component
{
    [XmlElement("BluetoothModal")]
    public List<BluetoothModal>? BluetoothModals { get; set; }

    [XmlAttribute]
    public string? Dialog { get; set; }

    public Dialog? BluetoothDialog { get; set; }
}
