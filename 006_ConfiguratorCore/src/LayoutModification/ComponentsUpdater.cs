/*
 * Refreshes layout components from current parameter values. UpdateLayoutElementWithLatestValues
 * first lets LayoutUpdater apply values with the translator. It then copies the device's LLS info
 * into the first LlsCalibration element found and rebuilds the geofence table of the first
 * ManualGeozones element, skipping either step when that element is absent. AdjustSwitchObjects
 * treats each switch on its own. A switch finds its parameter either by its numeric SwitchId, used
 * as the dictionary key, or by DynamicSwitchId compared with each parameter's LocalizationKey. It
 * then takes that parameter's value and, if it has none yet, a default.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.Core.Geofence;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.List;
using Configurator.LayoutModels.Lls;
using Configurator.LayoutServices;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Device;
using Configurator.Shared.Models.LayoutModel.Geofence;
using Configurator.Shared.Web;

namespace Configurator.Core.LayoutModification;

public class ComponentsUpdater : IComponentsUpdater
{
    /// <summary>
    /// Source of the LLS information written into LlsCalibration elements; it is read again on
    /// every layout element update.
    /// </summary>
    private readonly CurrentDevice _currentDevice;

    public ComponentsUpdater(CurrentDevice currentDevice)
    {
        _currentDevice = currentDevice;
    }

    public void AdjustSwitchObjects(IEnumerable<Switchable> switches, IDictionary<int, ParameterContext> parameterContexts)
    {
        foreach (var @switch in switches)
        {
            AdjustSwitchObject(@switch, parameterContexts);
        }
    }

    public void UpdateLayoutElementWithLatestValues(
        ILayoutElement layoutElement,
        IDictionary<int, ParameterContext> parameterContexts,
        IConfigurationTranslator translator
    )
    {
        LayoutUpdater.UpdateLayoutElementWithLatestValues(layoutElement, parameterContexts, translator);
        // These steps run after LayoutUpdater, so the LLS info and geofence table are set on top
        // of whatever it applied.
        UpdateLlsCalibration(layoutElement);
        UpdateManualGeofence(layoutElement, parameterContexts);
    }

    private void UpdateLlsCalibration(ILayoutElement layoutElement)
    {
        var llsCalibration = layoutElement.FindAllElements<LlsCalibration>().FirstOrDefault();
        if (llsCalibration is not null)
        {
            llsCalibration.LlsInfo = _currentDevice.Lls;
        }
    }

    private static void UpdateManualGeofence(ILayoutElement layoutElement, IDictionary<int, ParameterContext> parameterContextList)
    {
        var manualGeozones = layoutElement.FindAllElements<ManualGeozones>().FirstOrDefault();
        if (manualGeozones is not null)
        {
            GeofenceTableCreator.Create(parameterContextList, manualGeozones);
        }
    }

    private static void AdjustSwitchObject(Switchable @switch, IDictionary<int, ParameterContext> parameterContexts)
    {
        // A SwitchId of zero counts as unset, so the static lookup is skipped. When both IDs are
        // set, the static pass runs first and the dynamic pass may then overwrite SwitchId and the
        // values.
        if (@switch.SwitchId != default)
        {
            SetStaticSwitchValue(@switch, parameterContexts);
        }

        if (!string.IsNullOrEmpty(@switch.DynamicSwitchId))
        {
            SetDynamicSwitchValue(@switch, parameterContexts);
        }
    }

    private static void SetDynamicSwitchValue(Switchable @switch, IDictionary<int, ParameterContext> parameterContexts)
    {
        // Takes the first parameter whose LocalizationKey equals DynamicSwitchId, in the
        // dictionary's value order; with no match, SwitchId and the values stay as they were.
        var parameterContext =
            parameterContexts.Values.FirstOrDefault(p => p.ParameterProperties.LocalizationKey == @switch.DynamicSwitchId);

        if (parameterContext is not null)
        {
            // The matched parameter's ID replaces whatever SwitchId held, including one set by the
            // static pass.
            @switch.SwitchId = parameterContext.ParameterProperties.ParameterId;
            SetSwitchValue(@switch, parameterContext);
        }

        AddDisabledTooltipIfNecessary(@switch);
    }

    private static void SetStaticSwitchValue(Switchable @switch, IDictionary<int, ParameterContext> parameterContexts)
    {
        if (parameterContexts.TryGetValue(@switch.SwitchId, out var parameterContext))
        {
            SetSwitchValue(@switch, parameterContext);
        }

        AddDisabledTooltipIfNecessary(@switch);
    }

    private static void SetSwitchValue(Switchable @switch, ParameterContext parameterContext)
    {
        @switch.SwitchValue = parameterContext.ParameterProperties.ParameterValue;

        // Only an empty SwitchDefaultValue is filled. A parameter default of "0" becomes "1" and
        // any other default is copied: default "0" gives "1", default "5" gives "5".
        if (string.IsNullOrEmpty(@switch.SwitchDefaultValue))
        {
            @switch.SwitchDefaultValue =
                parameterContext.ParameterProperties.Default == "0" ? "1" : parameterContext.ParameterProperties.Default;
        }
    }

    private static void AddDisabledTooltipIfNecessary(Switchable @switch)
    {
        // Runs whether or not a parameter matched. The component's tooltip is copied only when one
        // exists, otherwise the switch keeps its own.
        if (@switch.SwitchComponent?.DisabledTooltip is not null)
        {
            @switch.DisabledTooltip = @switch.SwitchComponent.DisabledTooltip;
        }
    }
}
