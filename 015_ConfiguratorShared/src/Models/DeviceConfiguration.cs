/*
 * Holds one stored device configuration. When serialized with System.Text.Json, only the file
 * name, FotaFileId (when non-zero), the int-keyed parameter contexts, Layout and DeviceGuide are
 * written. The ids, session link, parameter metadata and stored JSON layout are JsonIgnore and
 * stay out of the JSON.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Configurator.Base.Device;
using Configurator.LayoutModels.DeviceGuide;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Models.LayoutModel;

#pragma warning disable 1591

namespace Configurator.Shared.Models
{
    public class DeviceConfiguration
    {
        [JsonIgnore]
        public int Id { get; set; }

        [JsonIgnore]
        public int SessionId { get; set; }

        [JsonIgnore]
        public Guid SessionGuid { get; set; }

        public string? FileName { get; set; }

        /// <summary>
        /// UUID used in remote device configuration
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public int FotaFileId { get; set; }


        /// <summary>
        /// Unlike the Parameters list below, this dictionary is serialized, so it is the parameter
        /// data that travels in the JSON.
        /// </summary>
        public Dictionary<int, ParameterContext>? Properties { get; set; }

        [JsonIgnore]
        public List<ParameterMetadata>? Parameters { get; set; }

        [JsonIgnore]
        public JsonLayout? JsonLayout { get; set; }

        /// <summary>
        /// null! only silences the nullable warning; the property is null until a caller assigns a
        /// Layout.
        /// </summary>
        public Layout Layout { get; set; } = null!;
        public DeviceGuide? DeviceGuide { get; set; }

        [JsonIgnore]
        public virtual Session Session { get; set; } = null!;
    }
}
