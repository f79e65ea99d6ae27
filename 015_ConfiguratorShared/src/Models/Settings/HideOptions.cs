using System.Text.Json;
using System.Text.Json.Serialization;

namespace Configurator.Shared.Models.Settings;

/// <summary>
/// Parts of the screen the user chose to hide; the client posts them to the settings endpoint.
/// </summary>
public class HideOptions
{
    /// <summary>
    /// No file here names the options, so each one the client posts is kept under its own name
    /// and given back as it came.
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, JsonElement> Options { get; set; } = new();
}
