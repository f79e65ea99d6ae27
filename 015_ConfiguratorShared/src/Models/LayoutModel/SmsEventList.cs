using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.LayoutModels.CustomTable;

namespace Configurator.Shared.Models.LayoutModel;

public class SmsEventList : ILayoutElement
{
    public List<Segment> Segments { get; set; } = new();

    /// <summary>
    /// The table the event segments are shown in, built when the layout is prepared.
    /// </summary>
    public CustomTable SmsEventListTable { get; set; }

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => Segments;
}
