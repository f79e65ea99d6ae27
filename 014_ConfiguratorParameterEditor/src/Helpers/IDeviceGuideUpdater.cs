/*
 * Contract for refreshing device guide step check marks from parameter contexts and for marking
 * one step as completed.
 */
using Configurator.LayoutModels.DeviceGuide;
using Configurator.ParameterEditor.Models.Parameters;

namespace Configurator.ParameterEditor.Helpers;

public interface IDeviceGuideUpdater
{
    void Update(DeviceGuide deviceGuide, IReadOnlyDictionary<int, ParameterContext> parameterContexts);

    void SetStepAsCompleted(DeviceGuide deviceGuide, int stepIndex);
}
