/*
 * Contract for filling list items into layout parameters and for merging another layout into a
 * base layout.
 */
using System.Collections.Generic;
using MetadataGenerator.Lists;
using MetadataGenerator.Metadata;

namespace MetadataGenerator.Helpers;

public interface ILayoutFillHelper
{
    void FillItemsInParameters(LayoutMetadata metadata, List<ListConfiguration> listConfigurations);
    void MergeLayouts(LayoutMetadata baseLayout, LayoutMetadata otherLayout);
}
