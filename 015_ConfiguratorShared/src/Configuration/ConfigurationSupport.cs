namespace Configurator.Shared.Configuration;

/// <summary>
/// Support level of a configuration; Supported is the default value.
/// </summary>
public enum ConfigurationSupport
{
    Supported,      /// <summary> Configuration is supported </summary>
    EndOfLife,      /// <summary> Configuration is End of life </summary>
    UnsupportedSpec, /// <summary> Restricted</summary>

    // The names other parts read for the same three states.
    Ok = Supported,
    FullSupported = Supported,
    Eol = EndOfLife,
    UpdateFirmware = EndOfLife,
    NotSupportedFirmwareVersion = EndOfLife,
    Unsupported = UnsupportedSpec,
    NotSupportedSpec = UnsupportedSpec,
    SpecUpToDate = UnsupportedSpec
}
