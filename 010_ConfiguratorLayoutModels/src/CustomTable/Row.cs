using Configurator.LayoutModels.Extensions;
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Bluetooth;

namespace Configurator.LayoutModels.CustomTable;

/// <summary>
/// Model to store row of custom table.
/// </summary>
public class Row : ILayoutElement
{
    [JsonIgnore] 
    public int Index { get; set; }

    /// <summary>
    /// Parameters for certain row values
    /// </summary>
    public List<Component> Components { get; set; } = new();

    [JsonIgnore] public IEnumerable<ILayoutElement> ChildElements => Components;
    
    /// <summary>
    /// Unique name of row.
    /// </summary>
    public string RowName { get; set; } = string.Empty;

    /// <summary>
    /// Id of frst parameter properties value inside row.
    /// </summary>
    public int ParameterId { get; set; }

    /// <summary>
    /// True when every component still holds its default; a row with no components is hidden too.
    /// </summary>
    public bool HideRow => Components.All(component => component.ParameterValue == component.Default);
}
