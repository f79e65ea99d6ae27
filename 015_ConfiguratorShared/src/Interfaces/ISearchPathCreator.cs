/*
 * Creates SearchPath values for three origins: a link, a device guide step and a disabled-element
 * tooltip. Each method takes a layout element and an IConfigurationTranslator, and the tooltip
 * variant also takes the IDisablable involved.
 */
using Configurator.LayoutModels;
using Configurator.LayoutModels.Disablable;
using Configurator.LayoutModels.DeviceGuide;
using Configurator.LayoutModels.Search;
using Configurator.Shared.Web;

namespace Configurator.Shared.Interfaces
{
    public interface ISearchPathCreator
    {
        SearchPath CreateSearchPath(string link, ILayoutElement layoutElement, IConfigurationTranslator translator);

        SearchPath CreateSearchPathForGuideStep(DeviceGuideModel guideModel, ILayoutElement layout,
            IConfigurationTranslator translator);

        SearchPath CreateSearchPathForDisabledTooltip(ILayoutElement layoutElement, IDisablable dependable, IConfigurationTranslator translator);
    }
}
