namespace Configurator.Core.Communication.Interfaces.CommandExecutors;

/// <summary>
/// Parameter ids of the keyword and the recovery keyword in an exported configuration; an id of
/// zero or below means there is none.
/// </summary>
public sealed record ConfigurationPasswordIds(int PasswordId, int RecoveryPasswordId);
