namespace Configurator.Shared.Models.Settings;

/// <summary>
/// Settings kept per user in the settings file.
/// </summary>
public class UserSettings
{
    /// <summary>
    /// The folder that holds the saved sensor table presets.
    /// </summary>
    public string PresetsPath { get; set; }

    public HideOptions HideOptions { get; set; } = new();
}
