/*
 * Contract for cleaning up a built layout metadata object.
 */
using MetadataGenerator.Metadata;

namespace MetadataGenerator.Helpers;

public interface ILayoutCleanHelper
{
    void CleanupLayout(LayoutMetadata layoutMetadata);
}
