#nullable disable
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using MetadataGenerator.Base;
using MetadataGenerator.Enums;

namespace MetadataGenerator.Lists
{
    /// <summary>
    /// Debugger display shows the name and start id, which is enough to tell list definitions apart
    /// while stepping through.
    /// </summary>
    [DebuggerDisplay("ListConfiguration `{Name}` StartId={StartId}")]
    public sealed class ListConfiguration
    {
        /// <summary>
        /// The name of the list. This is used to set the text of the list container region.
        /// This is optional.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The start index of the first list. If SecondNumberOfItems is used, this is the index
        /// of the second list.
        /// This is optional when Ids is specified
        /// </summary>
        [XmlAttribute]
        public int StartId { get; set; }

        /// <summary>
        /// The start index of the second list.
        /// This is optional when Ids is specified.
        /// </summary>
        [XmlAttribute]
        public int StartIdSecond { get; set; }

        /// <summary>
        /// A comma delimited set of ids. This overrides
        /// NumberOfItems and StartId.
        /// </summary>
        [XmlAttribute]
        public string Ids { get; set; }

        /// <summary>
        /// The number of items in the first list
        /// </summary>
        [XmlAttribute]
        public int NumberOfItems { get; set; }

        /// <summary>
        /// The number of items in the second list, when a second set of lists is used.
        /// </summary>
        [XmlAttribute]
        public int NumberOfItemsSecond { get; set; }

        /// <summary>
        /// The type of list, numeric, text, or button
        /// </summary>
        [XmlAttribute]
        public ParameterType ListType { get; set; }

        /// <summary>
        /// The mask used for NumericUpDown controls
        /// </summary>
        [XmlAttribute]
        public string Mask { get; set; }

        /// <summary>
        /// The max length that can be typed into a text box.
        /// </summary>
        [XmlAttribute]
        public int TextMaxLength { get; set; }

        /// <summary>
        /// Kept as a raw string and written as an attribute.
        /// </summary>
        [XmlAttribute]
        public string Validate { get; set; }

        /// <summary>
        /// Stored as text so any list type's default can be held.
        /// </summary>
        [XmlAttribute]
        public string Default { get; set; }

        /// <summary>
        /// In important work-around to sidestep the missing ability to dynamically specify Component or
        /// DerivedParameter in the browser.  In lieu of static sections in the browser, the MDF authors
        /// have to resort to List to define their measurement details
        /// </summary>
        public bool IsComponentComposite { get; set; }

        /// <summary>
        /// This is the answer to MDF authors being unable to dynamically specify Component or
        /// DerivedParameter in the browser.  In lieu of missing static sections in the browser,
        /// the MDF authors can specify above <see cref="IsComponentComposite"/> components here.
        /// </summary>
        public List<Component> Components { get; set; }

        /// <summary>
        /// The XmlSerializer ShouldSerialize pattern omits the Components element when the list is
        /// null or empty, so ordinary lists stay unchanged.
        /// </summary>
        public bool ShouldSerializeComponents() => Components?.Count > 0;
    }

    /// <summary>
    /// Root holder; each configuration appears as a ListConfiguration element directly beneath it,
    /// in list order.
    /// </summary>
    public class ListConfigurations
    {
        [XmlElement(nameof(ListConfiguration))]
        public List<ListConfiguration> Configurations { get; set; }
    }
}
