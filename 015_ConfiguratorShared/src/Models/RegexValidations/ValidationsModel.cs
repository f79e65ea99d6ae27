using System.Xml.Serialization;

namespace Configurator.Shared.Models.RegexValidations;

/// <summary>
/// A family's Validations.xml: named patterns that parameter values must match.
/// </summary>
[XmlRoot("Validations")]
public class ValidationsModel
{
    [XmlElement("Validation")]
    public List<Validation> Validations { get; set; } = new();
}

public class Validation
{
    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public string Regex { get; set; }
}
