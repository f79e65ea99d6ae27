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

    // The names other parts read for the same keys (the FT link names them after its roles).
    UNSET = NoKey,
    PrimaryKey = Primary,
    ROOT = Primary,
    RecoveryKey = Recovery,
    USER = Recovery,
    /// <summary>The device master key: unlocking with it resets both passwords.</summary>
    Reset = Dmk,
}
