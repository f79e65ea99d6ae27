/*
 * A Component subtype that adds no members of its own.
 */
namespace MetadataGenerator.Base;

public class AveragingConstant : Component
{
}
