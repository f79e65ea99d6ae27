/*
 * Geozone SMS recipient setting, always reported as a DropDownList component.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base.GeozoneItems
{
	public class GeoSendSmsTo : GeoItem
	{
		public override ComponentType ComponentType => ComponentType.DropDownList;
	}
}
