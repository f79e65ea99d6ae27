/*
 * Holds the eco-driving calculator settings read from XML. The default transmission type, driving
 * mode and drive type are attributes. Weight and power are nested elements, and each gives a
 * default, a minimum, a maximum and a step increment.
 */
using System.Xml.Serialization;

namespace MetadataGenerator.Base.CalculatorItems;

public class CalcEcoDrivingParameters
{
    /// <summary>
    /// This has no XmlAttribute, so it is serialized as a child element rather than an attribute.
    /// </summary>
    public CalcWeightParameter WeightParameter { get; set; }
    public CalcPowerParameter PowerParameter { get; set; }

    [XmlAttribute]
    public int DefaultTransmissionType { get; set; }

    [XmlAttribute]
    public int DefaultDrivingMode { get; set; }

    [XmlAttribute]
    public int DefaultDriveType { get; set; }
}

public class CalcPowerParameter
{
    [XmlAttribute]
    public int DefaultPower { get; set; }

    [XmlAttribute]
    public int MinPower { get; set; }

    [XmlAttribute]
    public int MaxPower { get; set; }

    [XmlAttribute]
    public int PowerIncrement { get; set; }
}

public class CalcWeightParameter
{
    [XmlAttribute]
    public int DefaultWeight { get; set; }

    [XmlAttribute]
    public int MinWeight { get; set; }

    [XmlAttribute]
    public int MaxWeight { get; set; }

    [XmlAttribute]
    public int WeightIncrement { get; set; }
}
