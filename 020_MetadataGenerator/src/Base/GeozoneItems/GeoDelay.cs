/*
 * Geozone delay setting whose StartId and Offset are kept as strings.
 */
using System.Xml.Serialization;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoDelay : GeoItem
	{
		[XmlAttribute]
		public string StartId { get; set; }

		[XmlAttribute]
		public string Offset { get; set; }
	}
}
