/*
 * Unknown is 0 and so the default; JSON carries member names.
 */
using System.Text.Json.Serialization;

namespace Configurator.Shared.Models
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum UserKeyStatus
    {
        Unknown,
        Active,
        Expired,
        NotVerified
    }
}
