using System.Text.Json.Serialization;
using Configurator.LayoutModels;

namespace Configurator.Shared.Models.LayoutModel;

public class Column : Component, ILayoutElement
{
    public string GroupName { get; set; }

    /// <summary>
    /// The parameter whose metadata describes the column: the column's own.
    /// </summary>
    public int ParameterMetadataId => ParameterId;

    public string Text => Label ?? Name;

    public List<Component> Components { get; set; } = new();

    [JsonIgnore]
    public new IEnumerable<ILayoutElement> ChildElements => Components;
}
