/*
 * Base for geozone settings; the three Geozones values serialize as elements, not attributes.
 */
namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoItem : Component
	{
		public int GeozonesStartId { get; set; }
		public int GeozonesOffset { get; set; }
		public int GeozonesCount { get; set; }
	}
}
