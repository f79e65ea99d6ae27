/*
 * Contract for a model that exposes device guide models, settable only at initialization.
 */
namespace Configurator.LayoutModels.DeviceGuide;

public interface IDeviceGuideModel
{
    public List<DeviceGuideModel> DeviceGuideModels { get; init; }
}
