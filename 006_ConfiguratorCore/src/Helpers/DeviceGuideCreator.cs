/*
 * Builds the device guide shown for a layout: an ordered list of steps, each with a search path, a
 * translated name, a parameter id and a checked state. Create checks its arguments and returns an
 * empty guide when the layout has no menu items. Otherwise it picks a translator for the layout's
 * device family and passes it down to every step. The step templates come from
 * DeviceGuideModelsFactory, chosen by the layout's hardware version. Each step is filled from one
 * template, then translated, and given a placeholder name if translation left none.
 */
using System.Collections.Generic;
using Configurator.LayoutModels.DeviceGuide;
using Configurator.ParameterEditor.Helpers;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Interfaces;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;
using EnsureThat;
using Localization;
using NLog;

namespace Configurator.Core.Helpers;

public class DeviceGuideCreator : IDeviceGuideCreator
{
    public DeviceGuideCreator(IConfigurationTranslatorFactory configurationTranslatorFactory,
        DeviceGuideParameterHelper deviceGuideParameterHelper)
    {
        _configurationTranslatorFactory = configurationTranslatorFactory;
        _deviceGuideParameterHelper = deviceGuideParameterHelper;
    }

    private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;
    private readonly DeviceGuideParameterHelper _deviceGuideParameterHelper;

    public DeviceGuide Create(Layout layout, IReadOnlyDictionary<int, ParameterContext> parameterContexts,
        ISearchPathCreator searchPathCreator)
    {
        EnsureArg.IsNotNull(layout, nameof(layout));
        EnsureArg.IsNotNull(parameterContexts, nameof(parameterContexts));
        EnsureArg.IsNotNull(searchPathCreator, nameof(searchPathCreator));

        // An empty MenuItems collection is treated as "no layout", so no translator is requested
        // and GuideSteps keeps its default value.
        if (layout.MenuItems.Count == 0)
        {
            return new DeviceGuide(); //layout for device is missing
        }

        var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);
        return new DeviceGuide
        {
            GuideSteps = CreateGuideSteps(layout, parameterContexts, searchPathCreator, translator)
        };
    }

    private List<DeviceGuideStep> CreateGuideSteps(Layout layout,
        IReadOnlyDictionary<int, ParameterContext> parameterContexts,
        ISearchPathCreator searchPathCreator, IConfigurationTranslator translator)
    {
        var guideSteps = new List<DeviceGuideStep>();
        // The template set depends only on HwVersion, so two layouts with the same hardware
        // version get the same steps in the same order.
        var deviceGuideModels = DeviceGuideModelsFactory.Create(layout.HwVersion);
        var stepIndex = 0;

        foreach (var guideModel in deviceGuideModels.DeviceGuideModels)
        {
            // Steps are numbered from 0 in the order the template set yields them; with three
            // templates the indexes are 0, 1 and 2.
            guideSteps.Add(CreateGuideStep(guideModel, layout, parameterContexts, searchPathCreator, stepIndex++,
                translator));
        }

        return guideSteps;
    }

    private DeviceGuideStep CreateGuideStep(DeviceGuideModel guideModel, Layout layout,
        IReadOnlyDictionary<int, ParameterContext> parameterContexts, ISearchPathCreator searchPathCreator, int index,
        IConfigurationTranslator translator)
    {
        var guideStep = new DeviceGuideStep
        {
            SearchPath = searchPathCreator.CreateSearchPathForGuideStep(guideModel, layout, translator),
            LocalizationKey = guideModel.LocalizationKey ?? guideModel.ParameterId.ToString(),
            Index = index,
            ParameterId = guideModel.ParameterId,
            IsChecked = _deviceGuideParameterHelper.IsGuideStepChecked(guideModel.ParameterId, parameterContexts),
            GuideType = guideModel.GuideType
        };
        guideStep.Translate(translator);

        // Name is checked only after Translate runs. A null or empty result is logged as an error
        // and replaced by a visible placeholder, so the step still has a label.
        if (string.IsNullOrEmpty(guideStep.Name))
        {
            Logger.Error("Missing device guide step localization for {0}", guideStep.LocalizationKey);
            guideStep.Name = "Missing localization for " + guideStep.LocalizationKey;
        }

        return guideStep;
    }
}
