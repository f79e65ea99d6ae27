using System.Text.Json.Serialization;
using Configurator.LayoutModels;

namespace Configurator.Shared.Models.LayoutModel;

public class TableControl : Component, ILayoutElement
{
    public string PresetId { get; set; }

    public List<Column> Columns { get; set; } = new();

    /// <summary>
    /// Hides the base ChildElements with new. A reference typed as Component still gets the base
    /// member.
    /// </summary>
    [JsonIgnore]
    public new IEnumerable<ILayoutElement> ChildElements => Columns;
}
