/*
 * Holds the texts of a list's modal, each looked up from translation keys built on
 * ContainingListName. Translate sets Title from "<name>_Modal", passing the list name itself as
 * GetString's second argument. Reflection then fills every other public property from
 * "<name>_Modal (<Property>)", passing an empty string instead. ListConfiguration.Translate
 * creates one from its Name when none is set, then calls Translate.
 */
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.List;

public class ListModal : ITranslatable
{
    public string ContainingListName { get; set; } = string.Empty;

    public string? Title { get; set; }

    public string? Description { get; set; }

    public string? ItemLabel { get; set; }

    public string? AddBtnCaption { get; set; }

    public string? ClearAllCaption { get; set; }

    public string? ImportTooltip { get; set; }

    public string? ExportTooltip { get; set; }

    public string? ExportDisabledTooltip { get; set; }

    public string? ImportSuccess { get; set; }

    public string? ImportFailed { get; set; }

    public string? ExportSuccess { get; set; }

    public string? ExportFailed { get; set; }
    public string? SaveSuccess { get; set; }

    public string? SaveFailed { get; set; }


    public ListModal()
    {
    }

    public ListModal(string containingListName)
    {
        ContainingListName = containingListName;
    }

    public void Translate(IConfigurationTranslator translator)
    {
        // For a list named "Io", the Title key is "Io_Modal".
        Title = translator.GetString($"{ContainingListName}_Modal", ContainingListName);

        // iterate over all properties
        foreach (var property in typeof(ListModal).GetProperties())
        {
            // skip Title property
            if (property.Name.Equals("Title", StringComparison.OrdinalIgnoreCase) ||
                property.Name.Equals("ContainingListName", StringComparison.OrdinalIgnoreCase))
            {
                // Title is skipped so the loop does not overwrite it. ContainingListName is
                // skipped so the key base stays intact for the properties after it. Matching
                // ignores case. SetValue stores a string, so every other public property must stay
                // a settable string.
                continue;
            }

            // custom key
            // XXXX_Modal (PropertyName)
            var className = $"{ContainingListName}_Modal (" + property.Name + ")";

            // get translated value
            var translatedValue = translator.GetString(className, "");

            // set translated value
            property.SetValue(this, translatedValue);
        }
    }
}
