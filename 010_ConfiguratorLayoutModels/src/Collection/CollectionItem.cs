using Configurator.LayoutModels.Disablable;
using Configurator.LayoutModels.List;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;
using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.Collection;

/// <summary>
/// One checkbox, or one combination of checkboxes, inside a collection.
/// </summary>
public class CollectionItem : IDisablable, ITranslatable
{
    /// <summary>
    /// Value of checkbox.
    /// </summary>
    public string Value { get; set; } = string.Empty;

    /// <summary>
    /// Any integer.
    /// </summary>
    [JsonIgnore]
    public int ParameterId => default;

    /// <summary>
    /// Database id.
    /// </summary>
    [JsonIgnore]
    public int Id { get; set; }

    /// <summary>
    /// Database id.
    /// </summary>
    [JsonIgnore]
    public int CollectionConfigurationId { get; set; }

    /// <summary>
    /// Localization key for resx.
    /// </summary>
    public string? LocalizationKey { get; set; }

    /// <summary>
    /// Text from resources.
    /// </summary>
    public string? Text { get; set; }

    /// <summary>
    /// Is hidden on UI.
    /// </summary>
    public bool IsInvisible { get; set; }

    /// <summary>
    /// Components that are can be selected together.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public List<string>? ValueComponents { get; set; }

    /// <summary>
    /// Components that are can be selected together, but from the perspective of text.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public List<string>? TextComponents { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public List<ListValue>? NotEmptyDependentItems { get; set; }

    /// <summary>
    /// Filled from Value by CollectionConfiguration.GiveCollectionItemsDependencyNames.
    /// </summary>
    public string? DependenceName { get; set; }

    public string? VisibilityDependOn { get; set; }
    public string? VisibilityDependOnId { get; set; }
    public string? VisibilityDependOnValues { get; set; }

    public string? DisableOnValues { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string? VisibilityDependOnMask { get; set; }

    public string? InvisibilityDependOnValues { get; set; }
    public string? VisibilityDependOnIdDelta { get; set; }
    public int VisibilityFlags { get; set; }

    /// <summary>
    /// If item is disabled.
    /// </summary>
    public bool IsDisabled { get; set; }

    public string? DependsOnList { get; set; }

    /// <summary>
    /// Id in the list of tooltips
    /// </summary>
    [JsonIgnore]
    public int? DisabledTooltipId { get; set; }

    public DisabledTooltip? DisabledTooltip { get; set; }

    /// <summary>
    ///     Resource key for the tooltip
    /// </summary>
    public string? GoToTooltip { get; set; }

    /// <summary>
    /// Prefix of every translation key, in the form "Name[part]".
    /// </summary>
    public string ContainingCollectionName { get; set; } = string.Empty;

    public void Translate(IConfigurationTranslator translator)
    {
        // A plain item is looked up by its LocalizationKey alone. After this, TextComponents is
        // non-null and gets serialized.
        if (TextComponents == null)
        {
            TextComponents = new List<string> { LocalizationKey ?? string.Empty };
        }

        if (DisabledTooltip != null)
        {
            DisabledTooltip.Translate(translator);
        }

        var translatedText = new List<string>();
        foreach (var textPart in TextComponents)
        {
            // For example, collection "Mode" and part "2" give the key "Mode[2]".
            var textPartString = translator.GetString(ContainingCollectionName + "[" + textPart + "]");
            // Parts with no translation are skipped, not written as blanks.
            if (!string.IsNullOrEmpty(textPartString))
            {
                translatedText.Add(textPartString);
            }
        }

        // If no part translates, Text keeps its previous value.
        if (translatedText.Count != 0)
        {
            Text = string.Join(", ", translatedText);
        }
    }
}
