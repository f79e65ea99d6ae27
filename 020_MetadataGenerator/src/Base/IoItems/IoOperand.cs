/*
 * IO operand whose ControlType attribute reads and writes the inherited ComponentType, plus a text
 * offset.
 */
using MetadataGenerator.Enums;
using System.Xml.Serialization;

namespace MetadataGenerator.Base.IoItems
{
	public class IoOperand : Component
	{
		[XmlAttribute]
		public ComponentType ControlType { get => ComponentType; set => ComponentType = value; }

		[XmlAttribute]
		public string Offset { get; set; }
	}
}
