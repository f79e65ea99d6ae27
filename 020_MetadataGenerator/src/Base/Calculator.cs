/*
 * Extends Component with three integer ids written as XML attributes and an optional eco-driving
 * parameters child element.
 */
using System.Xml.Serialization;
using MetadataGenerator.Base.CalculatorItems;

namespace MetadataGenerator.Base;

public class Calculator : Component
{
    [XmlAttribute]
    public int AccelerationId { get; set; }

    [XmlAttribute]
    public int BrakingId { get; set; }

    [XmlAttribute]
    public int CorneringId { get; set; }

    public CalcEcoDrivingParameters? EcoDrivingParameters { get; set; }
}
