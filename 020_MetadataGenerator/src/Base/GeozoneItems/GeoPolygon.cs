/*
 * Polygon geozone setting reported as a float NumberInput, with its own start id, offset, point
 * count and latitude and longitude bounds read as attributes.
 */
using MetadataGenerator.Enums;
using System.Xml.Serialization;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoPolygon : GeoItem
	{
		public override ComponentType ComponentType => ComponentType.NumberInput;
		public override ParameterType ParameterType => ParameterType.Float;

		[XmlAttribute]
		public int StartId { get; set; }

		[XmlAttribute]
		public int Offset { get; set; }

		[XmlAttribute]
		public int PointsCount { get; set; }

		/// <summary>
		/// The bounds are doubles, so an absent attribute reads as 0.
		/// </summary>
		[XmlAttribute]
		public double MinLat { get; set; }

		[XmlAttribute]
		public double MaxLat { get; set; }

		[XmlAttribute]
		public double MinLong { get; set; }

		[XmlAttribute]
		public double MaxLong { get; set; }
	}
}
