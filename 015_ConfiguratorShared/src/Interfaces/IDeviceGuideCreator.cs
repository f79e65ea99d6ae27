/*
 * Builds a DeviceGuide from a layout, parameter contexts keyed by int, and a search path creator.
 * The NotNull attributes declare that none of these arguments, nor the result, is null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Configurator.LayoutModels.DeviceGuide;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Models.LayoutModel;

namespace Configurator.Shared.Interfaces
{
    public interface IDeviceGuideCreator
    {
        [return: NotNull]
        DeviceGuide Create([NotNull] Layout layout, [NotNull] IReadOnlyDictionary<int, ParameterContext> parameterContexts,
            [NotNull] ISearchPathCreator searchPathCreator);
    }
}
