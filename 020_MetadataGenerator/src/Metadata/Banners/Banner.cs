/*
 * Banner kinds for XML. The derived types add nothing, so only the element name tells them apart.
 */
#nullable disable
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.Banners
{
    public class Banner
    {
        [XmlAttribute]
        public string Name { get; set; }
    }

    public class ErrorBanner : Banner { }

    public class InfoBanner : Banner { }

    public class SuccessBanner : Banner { }
}
