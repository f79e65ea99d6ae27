/*
 * Custom IO option that adds an Offset attribute kept as text.
 */
using System.Xml.Serialization;

namespace MetadataGenerator.Base.IoItems
{
	public class IoCustom : Component
	{
		[XmlAttribute]
		public string Offset { get; set; }
	}
}
