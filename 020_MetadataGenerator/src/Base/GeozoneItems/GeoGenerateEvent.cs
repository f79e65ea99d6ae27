/*
 * Geozone generate-event setting, always reported as a Collection component.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoGenerateEvent : GeoItem
	{
		public override ComponentType ComponentType => ComponentType.Collection;
	}
}
