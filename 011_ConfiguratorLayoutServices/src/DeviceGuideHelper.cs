/*
 * Static entry point for device guides: it fetches the current parameters from the parameter
 * editor and passes them, together with the guide, to one shared DeviceGuideUpdater.
 */
using Configurator.LayoutModels.DeviceGuide;
using Configurator.Logging.Base;
using Configurator.ParameterEditor;
using Configurator.ParameterEditor.Helpers;

namespace Configurator.LayoutServices;

public static class DeviceGuideHelper
{
    /// <summary>
    /// Built once when the type is initialized, with a logger factory from
    /// DummyLoggerFactoryProvider, and shared by all calls.
    /// </summary>
    private static readonly DeviceGuideUpdater DeviceGuideUpdater = new(new DeviceGuideParameterHelper(DummyLoggerFactoryProvider.Provide()));

    public static void UpdateDeviceGuide(DeviceGuide deviceGuide)
    {
        var parameterContexts = ParameterEditor.ParameterEditor.GetParameters();
        DeviceGuideUpdater.Update(deviceGuide, parameterContexts);
    }

    public static void SetStepAsCompleted(DeviceGuide deviceGuide, int stepIndex)
    {
        DeviceGuideUpdater.SetStepAsCompleted(deviceGuide, stepIndex);
    }
}
