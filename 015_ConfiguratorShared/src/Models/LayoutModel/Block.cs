using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Web.Extensions;

namespace Configurator.Shared.Models.LayoutModel;

public class Block : Switchable, ILayoutElement
{
    public int Index { get; set; }

    public bool Border { get; set; }

    public bool Separator { get; set; }

    public ContentAlignment JustifyContent { get; set; }

    public Orientation Orientation { get; set; }

    public List<Segment> Segments { get; set; } = new();

    public SmsEventList SmsEventList { get; set; }

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements =>
        Segments.ConcatSafe<ILayoutElement>(SmsEventList).ConcatSafe(SwitchComponent);
}
