namespace Configurator.Shared.Configuration;

/// <summary>
/// Which key a configuration uses; NoKey is the default value.
/// </summary>
public enum ConfigurationKeyType
{
    NoKey,
    Primary,
    Recovery,
    Dmk,
}
