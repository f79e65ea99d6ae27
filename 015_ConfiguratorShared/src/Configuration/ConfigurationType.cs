/*
 * Whether a configuration is unset, online or offline.
 */
namespace Configurator.Shared.Configuration;

public enum ConfigurationType
{
    NotSet,
    Online,
    Offline
}
