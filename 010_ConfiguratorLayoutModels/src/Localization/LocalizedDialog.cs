/*
 * Translation base for dialogs. Its keys are prefixed with the runtime class name and a space, so
 * one localization key can read differently per dialog type.
 */
using Configurator.LayoutModels.Collection;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Localization;

/// <summary>
///     Base class for modal dialogs. Provides hook to translate <see cref="CollectionConfiguration.ModalProps" />.
/// </summary>
public class LocalizedDialog : ITranslatable
{
    private string ElementType => GetType().Name;

    public string SelectLocalizationKey { get; set; }
    public string Select { get; set; }

    public string LocalizationKey { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Tooltip { get; set; }

    public virtual void Translate(IConfigurationTranslator translator)
    {
        if (string.IsNullOrEmpty(LocalizationKey))
        {
            return;
        }

        // For a LocalizedDialog with key "Save", this looks up "LocalizedDialog Save (Tooltip)",
        // and each field keeps its current value when untranslated.
        Name = translator.GetString(ElementType + " " + LocalizationKey, Name);
        Description = translator.GetString(ElementType + " " + LocalizationKey + " (Description)", Description);
        Tooltip = translator.GetString(ElementType + " " + LocalizationKey + " (Tooltip)", Tooltip);
        // With no SelectLocalizationKey, Select is cleared. Otherwise Select falls back to the
        // Name just translated. An empty LocalizationKey returns earlier and leaves Select as it
        // was.
        if (string.IsNullOrEmpty(SelectLocalizationKey)) {
            Select = string.Empty;
            return;
        }
        Select = translator.GetString(SelectLocalizationKey, Name);
    }
}
