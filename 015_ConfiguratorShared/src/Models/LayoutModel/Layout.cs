using Configurator.Base.Device;

namespace Configurator.Shared.Models.LayoutModel;

/// <summary>
/// The settings screen of one device family as the client draws it.
/// </summary>
public class Layout
{
    public DeviceFamily DeviceFamily { get; set; }
}
