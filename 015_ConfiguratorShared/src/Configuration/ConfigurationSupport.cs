namespace Configurator.Shared.Configuration;

/// <summary>
/// Support level of a configuration; Supported is the default value.
/// </summary>
public enum ConfigurationSupport
{
    Supported,      /// <summary> Configuration is supported </summary>
    EndOfLife,      /// <summary> Configuration is End of life </summary>
    UnsupportedSpec /// <summary> Restricted</summary>
}
