namespace Configurator.Shared.Models.DeviceStatus.StatusFormatters;

public class ColoredLabel
{
    public BadgeColors Color { get; set; }
    public string Label { get; set; }
}

public class WithBadge
{
    public ColoredLabel Badge { get; set; }
}

/// <summary>
/// Either a formatted date, or a badge that says why there is none.
/// </summary>
public class DateWithBadge : WithBadge
{
    public string Date { get; set; }
}
