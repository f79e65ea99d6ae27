/*
 * Geozone maximum speed setting, always reported as a NumberInput component.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoMaxSpeed : GeoItem
	{
		public override ComponentType ComponentType => ComponentType.NumberInput;
	}
}
