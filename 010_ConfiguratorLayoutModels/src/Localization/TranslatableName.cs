namespace Configurator.LayoutModels.Localization;

/// <summary>
/// Contains the original parameters name property and its translated value.
/// </summary>
public record TranslatableName(string Name, string TranslatedName);
