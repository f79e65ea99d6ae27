/*
 * IO text value, reused by IOItem for its Text and DataMask elements.
 */
namespace MetadataGenerator.Base.IoItems
{
	public class IoText : Component
	{
	}
}
