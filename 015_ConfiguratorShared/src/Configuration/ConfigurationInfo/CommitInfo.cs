using System.Text.Json.Serialization;
using Configurator.Base.Device;

namespace Configurator.Shared.Configuration.ConfigurationInfo;

/// <summary>
/// Which platform a published configuration set is for, as written in its manifest.
/// </summary>
public class CommitInfo
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public DeviceFamily Platform { get; set; }
}
