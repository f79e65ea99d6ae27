namespace Configurator.Shared.Models.UIWidgets;

/// <summary>
/// A vehicle make the firmware-over-the-air service has CAN configurations for.
/// </summary>
public class VehicleMake
{
    public int Id { get; set; }

    public string Name { get; set; }
}
