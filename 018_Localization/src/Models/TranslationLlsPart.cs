/*
 * Base of the Translation hierarchy, holding a title, a dropdown list text and captions for value,
 * fuel, adding rows, calculating, polynomial values, going back, CSV export and calibration. All
 * of them serialize as XML attributes.
 */
using System.Xml.Serialization;

namespace Localization.Models
{
    public class TranslationLlsPart
    {
        [XmlAttribute]
        public string Title { get; set; }

        [XmlAttribute]
        public string DropdownList { get; set; }

        [XmlAttribute]
        public string FuelCaption { get; set; }

        [XmlAttribute]
        public string ValueCaption { get; set; }

        [XmlAttribute]
        public string AddRowCaption { get; set; }

        [XmlAttribute]
        public string CalculateCaption { get; set; }

        [XmlAttribute]
        public string PolynomialValuesCaption { get; set; }

        [XmlAttribute]
        public string GoBackCaption { get; set; }

        [XmlAttribute]
        public string ExportCsvCaption { get; set; }

        [XmlAttribute]
        public string CalibrateBtnCaption { get; set; }
    }
}
