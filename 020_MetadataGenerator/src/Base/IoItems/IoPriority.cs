/*
 * IO priority value, reused by IOItem for both Priority and EventOnly.
 */
namespace MetadataGenerator.Base.IoItems
{
	public class IoPriority : Component
	{
	}
}
