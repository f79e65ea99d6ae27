/*
 * Keeps the checked state of device guide steps in line with the parameters. Update recomputes the
 * flag for necessary parameter steps by asking the injected helper about each step's parameter.
 * SetStepAsCompleted marks a single step as checked by its Index. Both methods change the steps in
 * place and return nothing.
 */
using Configurator.LayoutModels.DeviceGuide;
using Configurator.ParameterEditor.Models.Parameters;

namespace Configurator.ParameterEditor.Helpers;

public class DeviceGuideUpdater : IDeviceGuideUpdater
{
    /// <summary>
    /// Decides from the parameter contexts whether the step tied to a parameter id counts as
    /// checked.
    /// </summary>
    private readonly DeviceGuideParameterHelper _deviceGuideParameterHelper;

    public DeviceGuideUpdater(DeviceGuideParameterHelper deviceGuideParameterHelper)
    {
        _deviceGuideParameterHelper = deviceGuideParameterHelper;
    }

    public void Update(DeviceGuide deviceGuide, IReadOnlyDictionary<int, ParameterContext> parameterContexts)
    {
        EnsureThat.EnsureArg6.IsNotNull(deviceGuide, paramName: nameof(deviceGuide));
        EnsureThat.EnsureArg6.IsNotNull(deviceGuide.GuideSteps, paramName: "deviceGuide.GuideSteps");
        EnsureThat.EnsureArg6.IsNotNull(parameterContexts, paramName: nameof(parameterContexts));

        // Only necessary (parameter) steps with a nonzero ParameterId are refreshed, so every other step
        // keeps its IsChecked flag.
        foreach (DeviceGuideStep deviceGuideStep in deviceGuide.GuideSteps
                     .Where(step => step.ParameterId != 0 && step.GuideType == LayoutModels.Enums.GuideStepType.Necessary))
        {
            // The flag is overwritten in both directions, so a step that was checked earlier can
            // become unchecked again.
            deviceGuideStep.IsChecked = _deviceGuideParameterHelper.IsGuideStepChecked(deviceGuideStep.ParameterId, parameterContexts);
        }
    }

    public void SetStepAsCompleted(DeviceGuide deviceGuide, int stepIndex)
    {
        EnsureThat.EnsureArg6.IsNotNull(deviceGuide, paramName: nameof(deviceGuide));
        EnsureThat.EnsureArg6.IsNotNull(deviceGuide.GuideSteps, paramName: "deviceGuide.GuideSteps");

        // Matches on the step's Index property, not its position in the list; if indices repeat,
        // the first match wins.
        DeviceGuideStep? deviceGuideStep = deviceGuide.GuideSteps.FirstOrDefault(x => x.Index == stepIndex);

        if (deviceGuideStep == null)
        {
            // An unknown index throws instead of being ignored.
            throw new ArgumentOutOfRangeException(nameof(stepIndex), $"Device does not contain a step with index {stepIndex}");
        }

        deviceGuideStep.IsChecked = true;
    }
}
