/*
 * Modify lists share the RemoveItems shape: a flat list of Item elements.
 */
namespace MetadataGenerator.BaseExtension;

public class ModifyItems : RemoveItems { }
