namespace Configurator.Shared.Web;

/// <summary>
/// Translates the texts of a device configuration by localization key.
/// </summary>
public interface IConfigurationTranslator
{
    /// <summary>
    /// The text for the key in the current UI culture, or the default string when none is known.
    /// </summary>
    string GetString(string key, string defaultString = null);
}
