/*
 * Geozone latitude setting, always reported as a NumberInput component.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoLatitude : GeoItem
	{
		public override ComponentType ComponentType => ComponentType.NumberInput;
	}
}
