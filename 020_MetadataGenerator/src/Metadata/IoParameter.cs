/*
 * An IoParameter element carries exactly the attributes of Parameter and adds none.
 */
namespace MetadataGenerator.Metadata;

public class IoParameter : Parameter
{
}
