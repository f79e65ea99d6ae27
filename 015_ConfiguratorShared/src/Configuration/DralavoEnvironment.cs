/*
 * Deployment environments. Development is pinned to 0, and the others follow as 1 and 2.
 */
namespace Configurator.Shared.Configuration;

public enum DralavoEnvironment
{
    Development = 0,
    Staging,
    Production
}
