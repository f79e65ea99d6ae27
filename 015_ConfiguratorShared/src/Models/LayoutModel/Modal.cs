using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Localization;

namespace Configurator.Shared.Models.LayoutModel;

public class Modal : Localized, ILayoutElement
{
    public bool Border { get; set; }

    public List<Component> Components { get; set; } = new();

    /// <summary>
    /// Only Components are walked. The property is kept out of JSON.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => Components;
}
