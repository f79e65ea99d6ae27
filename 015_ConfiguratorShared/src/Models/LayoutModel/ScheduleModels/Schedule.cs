using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Localization;

namespace Configurator.Shared.Models.LayoutModel.ScheduleModels;

public class Schedule : Localized, ILayoutElement
{
    public bool Border { get; set; }

    public ScheduleSettings Settings { get; set; }

    public List<Weekday> Weekdays { get; set; } = new();

    public ScheduleStartSettings StartSettings { get; set; }

    public ScheduleEndSettings EndSettings { get; set; }

    /// <summary>
    /// The order is time zone, daylight, each weekday's status, start and end, then start and end
    /// settings. Nulls from any of them, including missing settings, are dropped last.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements =>
        new[] { Settings?.TimeZone, Settings?.Daylight }
            .Concat(Weekdays.SelectMany(w => new[] { w.Status, w.Start, w.End }))
            .Concat(StartSettings?.Components ?? Enumerable.Empty<Component>())
            .Concat(EndSettings?.Components ?? Enumerable.Empty<Component>())
            .Where(c => c != null);
}

public class ScheduleSettings
{
    public int TimeZoneId { get; set; }

    public int DaylightId { get; set; }

    public Component TimeZone { get; set; }

    public Component Daylight { get; set; }
}

public class ScheduleStartSettings : Localized
{
    public int MonthId { get; set; }

    public int WeekId { get; set; }

    public int DayId { get; set; }

    public int TimeId { get; set; }

    public Component Month { get; set; }

    public Component Week { get; set; }

    public Component Day { get; set; }

    public Component Time { get; set; }

    /// <summary>
    /// May hold nulls for unset parts. Schedule filters them out.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<Component> Components => new[] { Month, Week, Day, Time };
}

/// <summary>
/// End settings use the same month, week, day and time fields as start settings.
/// </summary>
public class ScheduleEndSettings : ScheduleStartSettings
{
}

public class Weekday : Localized
{
    public int Index { get; set; }

    public int StatusId { get; set; }

    public int StartId { get; set; }

    public int EndId { get; set; }

    public Component Status { get; set; }

    public Component Start { get; set; }

    public Component End { get; set; }
}
