/*
 * Defines the base element of the configuration metadata as read and written by XmlSerializer.
 * Almost every property maps to an XML attribute, Filters gathers several filter element names
 * into one list, and CollectionConfig and ListConfig map to child elements. Subclasses can narrow
 * ComponentType and ParameterType and return their own type from ShallowCopy. They can also
 * override ResolveComponentOverride to return a version-specific variant, while the base returns
 * itself.
 */
using System.Xml.Serialization;
using System.Diagnostics;
using MetadataGenerator.Collections;
using MetadataGenerator.Enums;
using MetadataGenerator.Filtering;
using MetadataGenerator.Lists;

namespace MetadataGenerator.Base
{
    /// <summary>
    /// Shows label, parameter id and component type in the debugger.
    /// </summary>
    [DebuggerDisplay("Label: {Label} ParameterId: {ParameterId} ComponentType: {ComponentType}")]
    public class Component
    {
        /// <summary>
        /// Each XmlElement maps an element name to the concrete Filter type created on read.
        /// NumberFilter and TextFilter use names that differ from their class names, and on write
        /// each entry's runtime type picks its element name.
        /// </summary>
        [XmlElement(nameof(Filter), typeof(Filter))]
        [XmlElement(nameof(CollectionFilter), typeof(CollectionFilter))]
        [XmlElement("NumberFilter", typeof(NumberInputFilter))]
        [XmlElement(nameof(ListFilter), typeof(ListFilter))]
        [XmlElement("TextFilter", typeof(TextBoxFilter))]
        public List<Filter>? Filters { get; set; }

        [XmlAttribute]
        public string? ParameterId { get; set; }

        [XmlAttribute]
        public virtual ComponentType ComponentType { get; set; }

        [XmlAttribute]
        public virtual ParameterType ParameterType { get; set; }

        [XmlAttribute]
        public string? Label { get; set; }

        [XmlAttribute]
        public string? Min { get; set; }

        [XmlAttribute]
        public string? Max { get; set; }

        [XmlAttribute]
        public string? MinId { get; set; }

        [XmlAttribute]
        public string? MaxId { get; set; }

        [XmlAttribute]
        public string? Default { get; set; }

        [XmlAttribute]
        public string? Increment { get; set; }

        [XmlAttribute]
        public string? Units { get; set; }

        [XmlAttribute]
        public string? Guid { get; set; }

        [XmlAttribute]
        public string? VisibilityDependOnId { get; set; }

        [XmlAttribute]
        public string? VisibilityDependOnValues { get; set; }

        [XmlAttribute]
        public string? VisibilityDependOn { get; set; }

        [XmlAttribute]
        public string? InvisibilityDependOnValues { get; set; }

        [XmlAttribute]
        public string? VisibilityDependOnMask { get; set; }

        [XmlAttribute]
        public string? VisibilityDependOnIdDelta { get; set; }

        [XmlAttribute]
        public string? DisableOnValues { get; set; }

        [XmlAttribute]
        public string? Feature { get; set; }

        [XmlAttribute]
        public string? Validate { get; set; }

        [XmlAttribute]
        public string? TextMask { get; set; }

        [XmlAttribute]
        public string? TextWrap { get; set; }

        [XmlAttribute]
        public string? TextMinLength { get; set; }

        [XmlAttribute]
        public string? TextMaxLength { get; set; }

        /// <summary>
        /// Serialized under the attribute name Collection, not under the property name.
        /// </summary>
        [XmlAttribute("Collection")]
        public string? CollectionName { get; set; }

        [XmlAttribute]
        public string? EnableOnValues { get; set; }

        [XmlAttribute]
        public string? Orientation { get; set; }

        [XmlAttribute]
        public string? SourceBindToList { get; set; }

        [XmlAttribute]
        public string? HWAttribute { get; set; }

        [XmlAttribute]
        public string? LocalizationId { get; set; }

        [XmlAttribute]
        public string? Placeholder { get; set; }

        [XmlAttribute]
        public string? Tooltip { get; set; }

        public CollectionConfiguration? CollectionConfig { get; set; }

        public ListConfiguration? ListConfig { get; set; }

        [XmlAttribute]
        public string? DependsOnList { get; set; }

        [XmlAttribute]
        public string? GoToTooltip { get; set; }

        [XmlAttribute]
        public string? CollectionType { get; set; }

        [XmlAttribute]
        public string? Path { get; set; }

        /// <summary>
        /// Non-nullable bools such as this and Switch are always written and read as false when the
        /// attribute is absent.
        /// </summary>
        [XmlAttribute]
        public bool AllowDelete { get; set; }
        
        /// <summary>
        /// An enum attribute that is always emitted, and it takes the enum's default when absent on
        /// read.
        /// </summary>
        [XmlAttribute]
        public TransferTypes TransferType { get; set; }
        
        [XmlAttribute]
        public string? SupportedFormats { get; set; }

        [XmlAttribute]
        public string? CollectionStyle { get; set; }

        [XmlAttribute]
        public bool Switch { get; set; }

        [XmlAttribute]
        public string? Condition { get; set; }

        [XmlAttribute]
        public string? RequestId { get; set; }

        [XmlAttribute]
        public string? Name { get; set; }

        [XmlAttribute]
        public string? ValueConverter { get; set; }

        /// <summary>
        /// MemberwiseClone copies field values only, so the Filters list and both configuration
        /// objects stay shared between copy and original. Changing their contents through either
        /// one affects both, while reassigning a property on the copy does not.
        /// </summary>
        public virtual Component ShallowCopy()
        {
            return (Component)MemberwiseClone();
        }

        /// <summary>
        /// The instance itself is returned, and both versions are ignored, for components without
        /// version-dependent variants.
        /// </summary>
        public virtual Component ResolveComponentOverride(Version softwareVersion, string hwVersion)
        {
            return this;
        }
    }
}
