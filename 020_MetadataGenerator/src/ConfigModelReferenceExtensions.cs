/*
 * Helpers over ConfigModelReference values. One walks everything beneath a reference with
 * ConfigModelVisitor and keeps only the elements that count as parameters. The other orders
 * references by software version and then by hardware version.
 */
using EnsureThat;
using MetadataGenerator.Base;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace MetadataGenerator
{
    public static class ConfigModelReferenceExtensions
    {
        /// <summary>
        /// Enumerates all parameters that can be found in a <see cref="Configuration"/>.
        /// </summary>
        public static IEnumerable<ConfigModelReference> EnumerateParameters([NotNull] this ConfigModelReference @ref)
        {
            var visitor = new ConfigModelVisitor();
            // VisitReferenceChildren yields the starting element before its descendants, so the
            // reference passed in is also returned when it qualifies. The filter runs lazily as
            // the caller enumerates.
            return visitor.VisitReferenceChildren(@ref).Where(IsParameterRef);
        }

        /// <summary>
        /// Sorts a sequence of <see cref="ConfigModelReference"/>s by software and hardware versions.
        /// </summary>
        public static IEnumerable<ConfigModelReference> OrderBySoftHardVersions([NotNull] this IEnumerable<ConfigModelReference> refs)
        {
            return refs.OrderBy(@ref => @ref.Software.Version)
                .ThenBy(@ref => @ref.Hardware.Version);
        }

        private static bool IsParameterRef([NotNull] ConfigModelReference @ref)
        {
            // Any element that is not a Component falls through to the final false.
            var element = @ref.Element as Component;
            if (element != null)
            {
                if (!string.IsNullOrEmpty(element.ParameterId))
                {
                    return true;
                }

                // An IOItem counts only with a non-zero IoId and a List only with a non-empty
                // ListAttribute. The types checked after them count whatever their ParameterId
                // holds.
                if (element is IOItem ioItem && ioItem.IoId != 0) return true;

                if (element is List list && !string.IsNullOrEmpty(list.ListAttribute)) return true;

                if (element is AveragingConstant) return true;
                if (element is Bluetooth) return true;
                if (element is Bluetooth40) return true;
                if (element is Column) return true;
                if (element is Geofencing) return true;
                if (element is DropDownList) return true;
                if (element is Geozones) return true;
                if (element is Rs232Rs485) return true;
                if (element is CustomButton) return true;
                if (element is Calculator) return true;
                if (element is Lls) return true;
                if (element is FileTransfer) return true;
                if (element is CustomIoTable) return true;
            }

            return false;
        }
    }
}
