namespace Configurator.Shared.Models.LayoutModel.Presets;

/// <summary>
/// A saved set of table cell values that can be applied to a sensor table again.
/// </summary>
public class Preset
{
    public string Name { get; set; }

    public int Id { get; set; }

    public List<Cell> Cells { get; set; } = new();
}

public class Cell
{
    public int Row { get; set; }

    public int Column { get; set; }

    public string Value { get; set; }
}
