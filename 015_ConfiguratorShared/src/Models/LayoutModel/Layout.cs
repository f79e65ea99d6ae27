using System.Text.Json.Serialization;
using Configurator.Base.Device;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Extensions;
using Configurator.Shared.Configuration;
using Configurator.Shared.Web;

namespace Configurator.Shared.Models.LayoutModel;

/// <summary>
/// The settings screen of one device family as the client draws it.
/// </summary>
public class Layout : ILayoutElement
{
    public int ConfigurationId { get; set; }

    public string Version { get; set; }

    public string HwVersion { get; set; }

    /// <summary>
    /// The hardware version of the connected device, which may differ from the layout's own.
    /// </summary>
    public string DeviceHardwareVersion { get; set; }

    public int SpecId { get; set; }

    public string Title { get; set; }

    public string FmType { get; set; }

    /// <summary>
    /// Parameter ids of the device keyword and of its recovery keyword.
    /// </summary>
    public int Keyword { get; set; }

    public int RecoveryKeyword { get; set; }

    public DeviceFamily DeviceFamily { get; set; }

    public ConfigurationSupport IsConfigurationSupported { get; set; }

    public DeviceStatusWindow DeviceStatusWindow { get; set; }

    public List<MenuItem> MenuItems { get; set; } = new();

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => MenuItems;

    public void TranslateWithChildren(IConfigurationTranslator translator) => LayoutTranslation.Translate(this, translator);

    public IEnumerable<Frame> FindAllFrames() => MenuItems.SelectMany(menuItem => menuItem.Frames);

    /// <summary>
    /// The localization key of the first component bound to the parameter, or null when none is.
    /// </summary>
    public string FindLocalizedElementKeyByParameterId(int parameterId)
    {
        return this.FindAllComponents().FirstOrDefault(c => c.ParameterId == parameterId)?.LocalizationKey;
    }
}
