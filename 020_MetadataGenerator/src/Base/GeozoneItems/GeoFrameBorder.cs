/*
 * Geozone frame border setting, always reported as a NumberInput component.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoFrameBorder : GeoItem
	{
		public override ComponentType ComponentType => ComponentType.NumberInput;
	}
}
