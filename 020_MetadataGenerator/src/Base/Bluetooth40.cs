/*
 * A NestedComponent subtype, separate from Bluetooth, with no members of its own.
 */
namespace MetadataGenerator.Base;

public class Bluetooth40 : NestedComponent
{
}
