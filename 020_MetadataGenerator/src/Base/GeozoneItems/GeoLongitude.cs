/*
 * Geozone longitude setting, always reported as a NumberInput component.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoLongitude : GeoItem
	{
		public override ComponentType ComponentType => ComponentType.NumberInput;
	}
}
