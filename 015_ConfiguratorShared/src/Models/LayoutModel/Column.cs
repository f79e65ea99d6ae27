using System.Text.Json.Serialization;
using Configurator.LayoutModels;

namespace Configurator.Shared.Models.LayoutModel;

public class Column : Component, ILayoutElement
{
    public string GroupName { get; set; }

    /// <summary>
    /// The parameter whose metadata describes the column.
    /// </summary>
    public int ParameterMetadataId { get; set; }

    public string Text { get; set; }

    public List<Component> Components { get; set; } = new();

    [JsonIgnore]
    public new IEnumerable<ILayoutElement> ChildElements => Components;
}
