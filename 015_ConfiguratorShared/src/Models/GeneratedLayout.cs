/*
 * Bundles what is produced for one device layout. It holds general identity data (spec, version,
 * type, family, IMEI, file), the runtime data the editor starts from (menu, warnings, initial
 * values, alerts, save banners, status window), the resulting parameters and the translations.
 * Every list starts empty, so it serializes as [] rather than null unless overwritten. The legacy
 * Layout is JsonIgnore and left out of the JSON.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Configurator.Base.Device;
using Configurator.LayoutModels.Banners;
using Configurator.LayoutModels.Localization;
using Configurator.ParameterEditor.Models;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Models.LayoutModel;
using global::Localization.Client;

namespace Configurator.Shared.Models
{
    public class GeneratedLayout
    {
        //general info
        public int Id { get; set; }
        public int SpecId { get; set; }
        public string Version { get; set; } = null!;
        public string Title { get; set; } = null!;
        public string FmType { get; set; } = null!;
        public string? HwVersion { get; set; }
        public DeviceFamily DeviceFamily { get; set; }
        public string? Imei { get; set; }
        public bool SupportsLvcanFileUpload { get; set; }
        public string? FileName { get; set; }

        /// <summary>
        /// UUID used in remote device configuration
        /// </summary>
        public int FotaFileId { get; set; }
        public bool IsConfigurationSupported { get; set; }

        //runtime data
        public List<TranslatableName> MenuItems { get; set; } = new();
        public List<string> Warnings { get; set; } = new();
        /// <summary>
        /// Unlike the lists around it, this starts null despite the null! marker and must be
        /// assigned before use.
        /// </summary>
        public InitialGeneratedValues InitialValues { get; set; } = null!;
        public List<Alert> Alerts { get; set; } = new();
        public Banner[]? ParameterSaveBanners { get; set; }

        public DeviceStatusWindow? DeviceStatusWindow { get; set; }
        public bool ReadRecordsEnabled { get; set; }

        //result
        public Dictionary<int, ParameterContext>? Parameters { get; set; }
        /// <summary>
        /// Both this and Parameters are nullable, so a result may carry either, both or neither.
        /// </summary>
        public ParameterConfiguration? ParameterConfiguration { get; set; }

        public List<LanguageDictionaryDto> Translations { get; set; } = new();

        //legacy
        [JsonIgnore]
        public Layout? Layout { get; set; }
    }
}
