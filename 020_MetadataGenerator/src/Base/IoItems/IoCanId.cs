/*
 * CAN id sub-setting of an IOItem, adding nothing to Component.
 */
namespace MetadataGenerator.Base.IoItems
{
	public class IoCanId : Component
	{
	}
}
