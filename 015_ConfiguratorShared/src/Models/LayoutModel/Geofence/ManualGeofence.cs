using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.Shared.Web;

namespace Configurator.Shared.Models.LayoutModel.Geofence;

public class ManualGeofence : ILayoutElement
{
    public ManualGeozones ManualGeozones { get; set; }

    /// <summary>
    /// The shown name of the zone being edited.
    /// </summary>
    public string GeozoneName { get; set; }

    /// <summary>
    /// Translation covers what is found from this geofence down.
    /// </summary>
    public void TranslateWithChildren(IConfigurationTranslator translator) => LayoutTranslation.Translate(this, translator);

    /// <summary>
    /// The only child is ManualGeozones. There are none while it is null.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements =>
        ManualGeozones == null ? ILayoutElement.NoChildren : new ILayoutElement[] { ManualGeozones };
}
