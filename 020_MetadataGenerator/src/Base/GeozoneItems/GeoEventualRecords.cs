/*
 * Geozone eventual-records setting, always reported as a Collection component.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoEventualRecords : GeoItem
	{
		public override ComponentType ComponentType => ComponentType.Collection;
	}
}
