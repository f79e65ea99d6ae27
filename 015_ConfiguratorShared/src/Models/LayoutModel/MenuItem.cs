using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Localization;

namespace Configurator.Shared.Models.LayoutModel;

/// <summary>
/// One entry of the settings menu, holding the frames shown when it is picked.
/// </summary>
public class MenuItem : Localized, ILayoutElement
{
    public int Index { get; set; }

    public List<Frame> Frames { get; set; } = new();

    public void OrderComponents()
    {
        Frames = Frames.OrderBy(f => f.Index).ToList();
        foreach (var frame in Frames)
            frame.OrderComponents();
    }

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => Frames;
}
