/*
 * Describes a schedule component as nested XML: time zone and daylight settings, a list of
 * weekdays, and start and end settings. Each settings type pairs integer id attributes with
 * Component child elements of the same stem, such as TimeZoneId with TimeZone. ScheduleEndSettings
 * reuses the start shape unchanged, so both write the same month, week, day and time fields.
 */
using MetadataGenerator.Base;
using MetadataGenerator.Metadata.ModelBases;

using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.ScheduleModels
{
    /// <summary>
    /// Класс для компонета <b>Schedule</b>
    /// </summary>
    public class Schedule : LayoutBase
    {
        [XmlAttribute]
        public bool Border { get; set; }

        public ScheduleSettings? Settings { get; set; }

        /// <summary>
        /// Without XmlElement, the list is written inside a Weekdays wrapper element, with one
        /// Weekday element per entry.
        /// </summary>
        public List<Weekday>? Weekdays { get; set; }

        public ScheduleStartSettings? StartSettings { get; set; }

        public ScheduleEndSettings? EndSettings { get; set; }
    }

    /// <summary>
    /// Класс для компонета <b>ScheduleSettings</b>
    /// </summary>
    public class ScheduleSettings
    {
        /// <summary>
        /// Id attributes that are missing from the XML deserialize as 0.
        /// </summary>
        [XmlAttribute]
        public int TimeZoneId { get; set; }

        [XmlAttribute]
        public int DaylightId { get; set; }

        public Component? TimeZone { get; set; }

        public Component? Daylight { get; set; }
    }

    /// <summary>
    /// Класс для компонета <b>ScheduleStartSettings</b>
    /// </summary>
    public class ScheduleStartSettings : LayoutBase
    {
        [XmlAttribute]
        public int MonthId { get; set; }

        [XmlAttribute]
        public int WeekId { get; set; }

        [XmlAttribute]
        public int DayId { get; set; }

        [XmlAttribute]
        public int TimeId { get; set; }

        public Component? Month { get; set; }

        public Component? Week { get; set; }

        public Component? Day { get; set; }

        public Component? Time { get; set; }
    }

    /// <summary>
    /// Класс для компонета <b>ScheduleEndSettings</b>
    /// </summary>
    public class ScheduleEndSettings : ScheduleStartSettings
    {
    }

    /// <summary>
    /// Класс для компонета <b>Weekday</b>
    /// </summary>
    public class Weekday : LayoutBase
    {
        /// <summary>
        /// Status, Start and End follow the same id-plus-component pattern for each day.
        /// </summary>
        [XmlAttribute]
        public int StatusId { get; set; }

        [XmlAttribute]
        public int StartId { get; set; }

        [XmlAttribute]
        public int EndId { get; set; }

        public Component? Status { get; set; }

        public Component? Start { get; set; }

        public Component? End { get; set; }
    }
}
