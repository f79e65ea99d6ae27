namespace Configurator.Shared.Models.Settings;

/// <summary>
/// Parts of the screen the user chose to hide; the client posts them to the settings endpoint.
/// </summary>
public class HideOptions
{
}
