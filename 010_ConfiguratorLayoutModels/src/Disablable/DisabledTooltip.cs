using System.Text.Json.Serialization;
using Configurator.LayoutModels.Localization;
using Configurator.LayoutModels.Search;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Disablable;

/// <summary>
/// Description for disabled element (converted to <see cref="DeviceGuide.DeviceGuide.NotCompletedSteps" />)
/// </summary>
public class DisabledTooltip : ITranslatable
{
    /// <summary>
    /// Parameterless constructor for deserialization.
    /// </summary>
    public DisabledTooltip()
    {
    }

    /// <summary>
    /// Creates basic constructor for simple dependence on one parameter
    /// </summary>
    /// <param name="dependenceName">DependenceName from any Disablable element - Id of parameter</param>
    /// <param name="containingCollectionName">Name of element, that contains tooltip</param>
    /// <param name="goTo">Delta on DependenceName id to go. If StartId is 1001 and IdDelta = 1 then goTo = 1002</param>
    public DisabledTooltip(string dependenceName, string containingCollectionName, int goTo = 0)
    {
        // An empty collection name gives a bare key with no leading dot, e.g. "Apn" instead of
        // "Net.Apn".
        var containingPart = string.IsNullOrEmpty(containingCollectionName) ? "" : (containingCollectionName + ".");
        LocalizationKey = containingPart + dependenceName;
        GoTo = goTo;
    }

    [JsonIgnore]
    public int Id { get; set; }

    [JsonIgnore]
    public int? SearchPathId { get; set; }

    /// <summary>
    /// Id of element, that should be activated when user clicks on attached button
    /// Not used on configurations on device page.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public int GoTo { get; set; }

    /// <summary>
    /// Name of tooltip 
    /// </summary>
    public string? Title { get; set; }

    /// <summary>
    /// Detailed description of this tooltip
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Text for button. Not used on device page (because there is no button).
    /// If empty, device page should use <see cref="Title"/> as a text for button.
    /// </summary>
    public string? BtnTitle { get; set; }

    /// <summary>
    /// Key for disabled tooltip
    /// e.g. <c> TrackletDevUuid  </c> 
    /// </summary>
    public string? LocalizationKey { get; set; }

    public SearchPath? SearchPath { get; set; }
    
    public void Translate(IConfigurationTranslator translator)
    {
        // The goto-specific key "DisabledTooltip Key_2" is tried first, then the plain key; an
        // empty result means missing.
        var titleValue = translator.GetString($"DisabledTooltip {LocalizationKey}_{GoTo}", "");
        if (string.IsNullOrEmpty(titleValue))
            titleValue = translator.GetString("DisabledTooltip " + LocalizationKey, "");
        Title = titleValue;

        // Same fallback for the description text.
        var descriptionValue = translator.GetString($"DisabledTooltip {LocalizationKey}_{GoTo} (Description)", "");
        if (string.IsNullOrEmpty(descriptionValue))
            descriptionValue = translator.GetString("DisabledTooltip " + LocalizationKey + " (Description)", "");
        Description = descriptionValue;
        
        // Same fallback for the button; it may stay empty.
        var btnValue = translator.GetString($"DisabledTooltip {LocalizationKey}_{GoTo} (Button)", "");
        if (string.IsNullOrEmpty(btnValue))
            btnValue = translator.GetString("DisabledTooltip " + LocalizationKey + " (Button)", "");
        BtnTitle = btnValue;
    }
}
