namespace Configurator.Shared.Helpers;

/// <summary>
/// Contains device Family and currently hardware version modification.
/// </summary>
public readonly struct HwVersionStruct
{
    /// <summary>
    /// Initializes a new instance of the <see cref="HwVersionStruct"/> struct.
    /// </summary>
    public HwVersionStruct(string family, int hwModification)
    {
        Family = family;
        HwModification = hwModification;
    }
        
    /// <summary>
    /// Gets the family of device.
    /// </summary>
    public string Family { get; }

    /// <summary>
    /// Gets an identifier related to device modification.
    /// </summary>
    public int HwModification { get; }

    /// <summary>
    /// For example family "F" with modification 2 prints "F:2".
    /// </summary>
    public override string ToString() => $"{Family}:{HwModification}";
}
