using System.Text.Json.Serialization;
using Configurator.LayoutModels;

namespace Configurator.Shared.Models.LayoutModel.Geofence;

public class ManualGeofence : ILayoutElement
{
    public ManualGeozones ManualGeozones { get; set; }

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements =>
        ManualGeozones == null ? ILayoutElement.NoChildren : new ILayoutElement[] { ManualGeozones };
}
