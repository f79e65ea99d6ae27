/*
 * Holds a configuration snapshot for export: header fields copied from a Layout plus a list of
 * id/value items, marked up for XmlSerializer. The parameterless constructor creates an empty item
 * collection, and the layout constructor chains to it so items can be appended afterwards.
 * FileStore turns the same object into semicolon-separated text.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Configurator.Shared.Models.LayoutModel;

namespace Configurator.Core.Portation
{
    [XmlRoot]
    public class ConfigurationPortation
    {
        public ConfigurationPortation()
        {
            // The property initializer only assigns null!, so this constructor is what gives every
            // instance a usable, empty item collection.
            ConfigurationPortationItems = new ObservableCollection<ConfigurationPortationItem>();
        }

        public ConfigurationPortation(Layout layout, string appVersion) : this()
        {
            ConfigurationVersion = layout.Version;
            HwVersion = layout.HwVersion;
            Title = layout.Title;
            FmType = layout.FmType;
            SpecId = layout.SpecId;
            // Application is always "DRALAVO" for portations built from a layout.
            Application = "DRALAVO";
            AppVersion = appVersion;
        }

        [XmlElement] public string ConfigurationVersion { get; set; } = null!;
        [XmlElement] public string HwVersion { get; set; } = null!;
        [XmlElement] public string Title { get; set; } = null!;
        [XmlElement] public string FmType { get; set; } = null!;
        [XmlElement] public int SpecId { get; set; }
        [XmlElement] public string Application { get; set; } = null!;
        [XmlElement] public string AppVersion { get; set; } = null!;

        [XmlElement] public ObservableCollection<ConfigurationPortationItem> ConfigurationPortationItems { get; set; } = null!;
    }

    [XmlRoot]
    public class ConfigurationPortationItem
    {
        /// <summary>
        /// Id and Value become attributes of each item element; FileStore writes each item as
        /// Id:Value;.
        /// </summary>
        [XmlAttribute] public int Id { get; set; }
        [XmlAttribute] public string Value { get; set; } = null!;
    }
}
