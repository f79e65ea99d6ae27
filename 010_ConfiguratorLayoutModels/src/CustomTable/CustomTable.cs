using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Extensions;
using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.CustomTable;

/// <summary>
/// Model for custom tables created in configuration file.
/// Depending on table type can create specialized row model.
/// Example : <see cref="CustomSensorRow"/> .
/// </summary>
public class CustomTable : ILayoutElement
{
    /// <summary>
    /// Table rows as <see cref="Row"/> class
    /// </summary>
    public List<Row> Rows { get; set; } = new();
    
    /// <summary>
    /// Name of custom table from config file
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Rows are the children, so a tree walk reaches each row's components.
    /// </summary>
    [JsonIgnore] public IEnumerable<ILayoutElement> ChildElements => Rows;

    /// <summary>
    /// Type of custom table defined by <see cref="CustomTableType"/> class
    /// </summary>
    public CustomTableType Type { get; set; }

    /// <summary>
    /// Rebuilt on every read, so each read gives new row objects.
    /// </summary>
    [JsonIgnore] public List<object> CustomRows => Rows.GetCustomTableByType(Type);

    public bool NoPresets { get; set; }
}
