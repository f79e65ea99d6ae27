namespace Configurator.Shared.Web;

/// <summary>
/// A parameter id with its value as text, as devices, files and the page exchange them.
/// </summary>
public class ParameterObject
{
    public int Id { get; set; }

    public string Value { get; set; }
}
