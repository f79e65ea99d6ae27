using Configurator.LayoutModels.List;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Localization;

/// <summary>
/// Interface for configurations or layout models that are translatable.
/// Implementing this interface allows the models to be serialized with a translator to map their string references
/// to actual localized strings for display.
/// </summary>
public interface ITranslatable
{
    /// <summary>
    /// Serializes the configuration or layout model using the provided translator to resolve localized strings.
    /// </summary>
    void Translate(IConfigurationTranslator translator);
}
