/*
 * Geozone IO dependency holding an item count, a dependent view name and a long start id.
 */
using MetadataGenerator.Enums;
using System.Xml.Serialization;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoIoDependency : GeoItem
	{
		[XmlAttribute]
		public int ItemCount { get; set; }

		[XmlAttribute]
		public string DependentIoViewName { get; set; }

		[XmlAttribute]
		public long StartId { get; set; }
	}
}
