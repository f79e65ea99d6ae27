/*
 * Key kinds with Unknown = 0 as the default. JsonStringEnumConverter writes the names, so renaming
 * a member changes the JSON it produces.
 */
using System.Text.Json.Serialization;

namespace Configurator.Shared.Models
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum UserKeyType
    {
        Unknown,
        FotaApiKey,
        SpecFWKey,
        ExpFWKey,
        DtbUpdateKey,
        ModemFWUpdateKey,
        CanFWUpdateKey,
        BluetoothFWUpdateKey,
    }
}
