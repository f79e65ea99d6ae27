namespace Configurator.Shared.Models.Options;

/// <summary>
/// A custom spec: its number and the key a user needs to load it.
/// </summary>
public record SpecId(int Id, Guid Uuid);
