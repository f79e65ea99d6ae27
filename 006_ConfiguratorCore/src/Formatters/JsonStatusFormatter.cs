/*
 * Turns device IO status data into JSON text keyed by IO id. Mapped statuses are written by
 * Newtonsoft as an indented object of id to raw value. FT statuses are first joined to layout IO
 * items, get their units appended, and are then written by System.Text.Json with the shared web
 * options.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.Core.DeviceInternalStatus.DeviceStatusConverters;
using Configurator.LayoutModels.IoItems;
using Configurator.Shared.DeviceInternalStatuses.ResponseMappers;
using Configurator.Shared.JsonSerialization;
using Configurator.Shared.Models.DeviceStatus;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Configurator.Core.Formatters
{
    public class JsonStatusFormatter : IJsonStatusFormatter
    {
        public string FormatIoStatuses(MappedIoStatuses statuses)
        {
            dynamic retJson = new JObject();
            foreach (var status in statuses.IoItemStatuses)
            {
                // Assigning by key means a repeated Id overwrites the earlier entry, so the last
                // status for an id wins.
                retJson[status.Id.ToString()] = new JValue(status.Value);
            }

            string json = JsonConvert.SerializeObject(retJson, Formatting.Indented);
            return json;
        }

        public string FormatFtIoStatuses(FtIoStatuses ftIoStatuses, IEnumerable<IoItem> ioItems)
        {
            // The inner join drops parameters with no IO item of the same AvlId. Units are
            // appended after a space, and TrimEnd removes that space when Units is empty or null:
            // "12" with "V" gives "12 V", and "12" with no units gives "12". ToDictionary throws
            // if two matches share an IoId.
            var statuses = ftIoStatuses.StParamIoValues
                .Select(x => new { Id = (int) x.Id, Value = x.ValueToString() })
                .Join(ioItems, s => s.Id, t => t.AvlId, (s, t) => new { stParam = s, ioItem = t })
                .ToDictionary(x => $"{x.ioItem.IoId}", x => x.stParam.Value + $" {x.ioItem.Units}".TrimEnd());

            return System.Text.Json.JsonSerializer.Serialize(statuses,
                SerializerOptions.WebSerializerOptions);
        }
    }
}
