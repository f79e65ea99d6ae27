/*
 * Manifest kinds serialized as member names, so renaming a member changes stored JSON.
 */
using Configurator.Shared.Models.Enums;
using System.Text.Json.Serialization;

namespace Configurator.Shared.Publishing
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ManifestType
    {
        Root,
        Configurations,
        PlatformConfiguration,
        ExperimentalConfiguration,
    }
}
