/*
 * Holds deserialized documents of mixed types and picks out the first layout or spec by runtime
 * type.
 */
using MetadataGenerator.Metadata;
using MetadataGenerator.SpecExp;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;

namespace MetadataGenerator.Models
{
    public class SpecDocuments
    {
        /// <summary>
        /// Layout, пресеты 
        /// </summary>
        public List<object>? Documents { get; set; }

        /// <summary>
        /// Возвращает layout
        /// </summary>
        [Pure]
        public LayoutMetadata? GetLayout()
            => Documents!.OfType<LayoutMetadata>().FirstOrDefault();

        /// <summary>
        /// Returns null when no Spec2 is present; Documents must already be set, because the
        /// null-forgiving operator does not guard it.
        /// </summary>
        [Pure]
        public Spec2? GetSpec() => Documents!.OfType<Spec2>().FirstOrDefault();
    }
}
