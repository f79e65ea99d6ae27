/*
 * Describes a range slider with integer bounds, thumbs that each tie a parameter id to a
 * component, and named intervals.
 */
using MetadataGenerator.Base;
using MetadataGenerator.Metadata.ModelBases;

using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.SliderModels
{
    /// <summary>
    /// Класс для компонента <b>RangeSlider</b>
    /// </summary>
    public class RangeSlider : LayoutBase
    {
        [XmlAttribute]
        public int MinValue { get; set; }

        [XmlAttribute]
        public int MaxValue { get; set; }

        /// <summary>
        /// Written as Thumbs and Intervals wrapper elements, holding one Thumb or Interval element
        /// per item.
        /// </summary>
        public List<Thumb>? Thumbs { get; set; }

        public List<Interval>? Intervals { get; set; }
    }

    public class Thumb
    {
        [XmlAttribute]
        public int ParameterId { get; set; }
        
        public Component? Component { get; set; }
    }

    public class Interval
    {
        [XmlAttribute]
        public string? Name { get; set; }
    }
}
