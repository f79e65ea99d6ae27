/*
 * Phone dropdown whose ControlType attribute reads and writes the inherited ComponentType
 * directly.
 */
using MetadataGenerator.Enums;
using System.Xml.Serialization;

namespace MetadataGenerator.Base.IoItems
{
	public class IoPhone : DropDownList
	{
		[XmlAttribute]
		public ComponentType ControlType { get => ComponentType; set => ComponentType = value; }
	}
}
