/*
 * Resolves the parameter ids stored in a metadata schedule into parsed UI components and writes
 * them back into the same schedule objects. FillScheduleParameters is the entry point: it handles
 * the general settings, then the start and end settings through one shared routine, then every
 * weekday entry. Each lookup goes through the injected parser, so the parser's parameter index
 * must already be built. When an id does not resolve, the property keeps the value it already had
 * instead of being set to null.
 */
using MetadataGenerator.Base;
using MetadataGenerator.Metadata.ScheduleModels;

namespace MetadataGenerator.Helpers
{
    /// <summary>
    /// Responsible for completing the connection between the metadata schedule and the user interface components schedule.
    /// </summary>
    public class ScheduleFillHelper
    {
        /// <summary>
        /// Only GetParameterById is called on this parser here; it supplies every component placed
        /// into the schedule.
        /// </summary>
        private readonly IUiItemsParser _itemsParser;

        /// <summary>
        /// The constructor which is setting up UiItemsParser reference.
        /// </summary>
        /// <param name="itemsParser"></param>
        public ScheduleFillHelper(IUiItemsParser itemsParser)
        {
            _itemsParser = itemsParser;
        }

        internal void FillScheduleParameters(Metadata.ScheduleModels.Schedule schedule)
        {
            // A null schedule leaves nothing to fill and returns without changes.
            if (schedule == null)
            {
                return;
            }

            SetSettings(schedule);

            SetStartSettings(schedule.StartSettings);
            // EndSettings has the same ScheduleStartSettings shape as StartSettings, so the same
            // routine resolves its month, week, day and time ids.
            SetStartSettings(schedule.EndSettings);

            SetWeekdaySettings(schedule);
        }

        private void SetSettings(Metadata.ScheduleModels.Schedule schedule)
        {
            if (schedule.Settings == null)
            {
                return;
            }

            // The component returned is the parser's stored instance, so the Switch type and
            // cleared CollectionConfig set below also stay on it for any later lookup of the same
            // id.
            var daylightParameter = _itemsParser.GetParameterById(schedule.Settings.DaylightId);
            if (daylightParameter != null)
            {
                schedule.Settings.Daylight = daylightParameter;
                schedule.Settings.Daylight.ComponentType = Enums.ComponentType.Switch;
                schedule.Settings.Daylight.CollectionConfig = null;
            }

            var timeZone = _itemsParser.GetParameterById(schedule.Settings.TimeZoneId);
            if (timeZone != null)
            {
                schedule.Settings.TimeZone = timeZone;
            }
        }

        private void SetStartSettings(ScheduleStartSettings scheduleSettings)
        {
            // Start and end settings are checked for null separately, so a schedule may carry only
            // one of them.
            if (scheduleSettings == null)
            {
                return;
            }

            var monthParameter = _itemsParser.GetParameterById(scheduleSettings.MonthId);
            if (monthParameter != null)
            {
                scheduleSettings.Month = monthParameter;
            }

            var weekParameter = _itemsParser.GetParameterById(scheduleSettings.WeekId);
            if (weekParameter != null)
            {
                scheduleSettings.Week = weekParameter;
            }

            var dayParameter = _itemsParser.GetParameterById(scheduleSettings.DayId);
            if (dayParameter != null)
            {
                scheduleSettings.Day = dayParameter;
            }

            var timeParameter = _itemsParser.GetParameterById(scheduleSettings.TimeId);
            if (timeParameter != null)
            {
                scheduleSettings.Time = timeParameter;
            }
        }

        private void SetWeekdaySettings(Metadata.ScheduleModels.Schedule schedule)
        {
            if (schedule.Weekdays == null)
            {
                return;
            }

            // One variable is reused for the three lookups of each weekday; every result is
            // checked before assignment, so a failed lookup never overwrites the field it targets.
            Component weekdayParameter;

            foreach (var weekday in schedule.Weekdays)
            {
                weekdayParameter = _itemsParser.GetParameterById(weekday.StatusId);
                if (weekdayParameter != null)
                {
                    weekday.Status = weekdayParameter;
                    // As with daylight, the weekday status is forced to a switch with no
                    // collection options, whatever type the parsed component had.
                    weekday.Status.ComponentType = Enums.ComponentType.Switch;
                    weekday.Status.CollectionConfig = null;
                }

                weekdayParameter = _itemsParser.GetParameterById(weekday.StartId);
                if (weekdayParameter != null)
                {
                    weekday.Start = weekdayParameter;
                }

                weekdayParameter = _itemsParser.GetParameterById(weekday.EndId);
                if (weekdayParameter != null)
                {
                    weekday.End = weekdayParameter;
                }
            }
        }
    }
}
