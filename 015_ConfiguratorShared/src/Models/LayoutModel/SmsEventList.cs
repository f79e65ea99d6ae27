using System.Text.Json.Serialization;
using Configurator.LayoutModels;

namespace Configurator.Shared.Models.LayoutModel;

public class SmsEventList : ILayoutElement
{
    public List<Segment> Segments { get; set; } = new();

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => Segments;
}
