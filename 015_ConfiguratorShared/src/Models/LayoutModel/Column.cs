using System.Text.Json.Serialization;
using Configurator.LayoutModels;

namespace Configurator.Shared.Models.LayoutModel;

public class Column : Component, ILayoutElement
{
    public string GroupName { get; set; }

    public List<Component> Components { get; set; } = new();

    [JsonIgnore]
    public new IEnumerable<ILayoutElement> ChildElements => Components;
}
