/*
 * IO level value, reused for high, low, averaging and time-interval elements.
 */
namespace MetadataGenerator.Base.IoItems
{
	public class IoLevel : Component
	{
	}
}
