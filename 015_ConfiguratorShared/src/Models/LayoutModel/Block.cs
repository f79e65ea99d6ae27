using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Models.LayoutModel.Columns;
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

    /// <summary>
    /// Set on blocks that hold IO segments, whose table then shows the IO columns.
    /// </summary>
    public IoColumnLocalization IoColumnLocalization { get; set; }

    /// <summary>
    /// Sorts segments by Index, then orders each group box. Segments without a group box are
    /// skipped.
    /// </summary>
    public void OrderComponents()
    {
        Segments = Segments.OrderBy(s => s.Index).ToList();
        foreach (var groupBox in Segments.Select(s => s.GroupBox).Where(g => g != null))
            groupBox.OrderComponents();
    }

    /// <summary>
    /// Segments come first, then the SMS event list, then the switch component. The list is rebuilt
    /// on each read and kept out of JSON.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements =>
        Segments.ConcatSafe<ILayoutElement>(SmsEventList).ConcatSafe(SwitchComponent);
}
