using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Localization;

namespace Configurator.Shared.Models.LayoutModel.SliderModels;

public class RangeSlider : Localized, ILayoutElement
{
    public int MinValue { get; set; }

    public int MaxValue { get; set; }

    public List<Thumb> Thumbs { get; set; } = new();

    public List<Interval> Intervals { get; set; } = new();

    /// <summary>
    /// Computed on every read and left out of JSON. Only thumbs that carry a Component count as
    /// children, so a thumb without one yields nothing.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => Thumbs.Where(t => t.Component != null).Select(t => t.Component);
}

public class Thumb
{
    public int Index { get; set; }

    public int ParameterId { get; set; }

    public Component Component { get; set; }
}

public class Interval : Localized
{
    public int Index { get; set; }
}
