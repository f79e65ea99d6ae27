namespace Configurator.Shared.Configuration;

/// <summary>
/// Parameter ids of the configuration password and of its recovery password; an id of zero or
/// below means the layout has no such password.
/// </summary>
public record ConfigurationPasswordIds(int PasswordId, int RecoveryPasswordId);
