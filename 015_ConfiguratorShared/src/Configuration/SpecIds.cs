namespace Configurator.Shared.Configuration;

/// <summary>
/// Spec 1 is the standard configuration; higher ids are custom specs that need a spec key.
/// </summary>
public enum SpecIds
{
    StandardSpecId = 1
}
