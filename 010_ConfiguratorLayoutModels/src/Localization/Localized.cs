/*
 * Base for translatable layout elements; Translate does nothing without a LocalizationKey.
 */
using Configurator.LayoutModels.List;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Localization;

/// <summary>
///     Base class for translatable Layout elements.
/// </summary>
public abstract class Localized : ITranslatable
{
    public virtual string LocalizationKey { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Tooltip { get; set; }

    public virtual void Translate(IConfigurationTranslator translator)
    {
        if (string.IsNullOrEmpty(LocalizationKey))
        {
            return;
        }

        // Name keeps its current value when untranslated, but Description and Tooltip fall back to
        // "" and lose earlier values.
        Name = translator.GetString(LocalizationKey, Name);
        Description = translator.GetString(LocalizationKey + " (Description)", "");
        Tooltip = translator.GetString(LocalizationKey + " (Tooltip)", "");
    }
}
