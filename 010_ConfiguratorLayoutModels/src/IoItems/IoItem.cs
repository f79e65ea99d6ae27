using System.Diagnostics;
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.IoItems;

/// <summary>
/// Model for IO item's configuration. IO item can have different properties for different types
/// </summary>
[DebuggerDisplay("IoItem {Name}, IoId={IoId}")]
public class IoItem : Localized, ILayoutElement, IWithAvlId
{
    /// <summary>
    /// Unique identifier for all items
    /// </summary>
    public int IoId { get; set; }

    /// <summary>
    /// Unique identifier for items that specially designed for SMS events
    /// (When value is set, we don't have normal counterpart value as some "status" parameter)
    /// Examples: Enable/Disable Commands (has IoId = 1, but has SmsEventId = -1)
    /// Events Generation (has IoId = -1, but has SmsEventId = 1)
    /// </summary>
    public int SmsEventId { get; set; }

    /// <summary>
    /// Separate from IoId; ParameterId mirrors IoId only.
    /// </summary>
    public int AvlId { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public int ParameterId => IoId;

    /// <summary>
    /// Used for particular IO items: camera file, digital input.
    /// Extends the page title to be more specific.
    /// Template: Configure Digital Input {0}
    /// </summary>
    public string? IoTemplate { get; set; }

    /// <summary>
    /// The title of the row, after the checkbox
    /// </summary>
    public string? DefaultText { get; set; }

    /// <summary>
    /// base units for IO row
    /// </summary>
    public string? Units { get; set; }
    
    /// <summary>
    /// the external data flag
    /// </summary>
    public bool ExternalData { get; set; }

    /// <summary>
    /// Mask that should be applied to the parameter value before sending the command to the device
    /// </summary>
    public string? CommandMask { get; set; }

    public IoPriority? Priority { get; set; }

    public IoPriority? EventOnly { get; set; }

    public IoOperand? Operand { get; set; }

    public IoLevel? HighLevel { get; set; }

    public IoLevel? LowLevel { get; set; }

    public IoLevel? AveragingConstant { get; set; }

    public IoText? Text { get; set; }

    public IoPhone? Phone { get; set; }

    public IoLevel? TimeInterval { get; set; }

    public IoOperand? CanType { get; set; }

    public IoText? DataMask { get; set; }

    public IoCanId? CanId { get; set; }

    public IoOperand? CanSrc { get; set; }

    public List<IoCustom>? CustomOptions { get; set; }

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements
    {
        // Yield order fixes the order of traversal and translation; null parts and an empty
        // CustomOptions list are skipped.
        get
        {
            if (Priority != null)
            {
                yield return Priority;
            }

            if (EventOnly != null)
            {
                yield return EventOnly;
            }

            if (Operand != null)
            {
                yield return Operand;
            }

            if (CanType != null)
            {
                yield return CanType;
            }

            if (CanSrc != null)
            {
                yield return CanSrc;
            }
            
            if (Phone != null)
            {
                yield return Phone;
            }

            if (HighLevel != null)
            {
                yield return HighLevel;
            }

            if (LowLevel != null)
            {
                yield return LowLevel;
            }

            if (AveragingConstant != null)
            {
                yield return AveragingConstant;
            }

            if (TimeInterval != null)
            {
                yield return TimeInterval;
            }

            if (Text != null)
            {
                yield return Text;
            }

            if (DataMask != null)
            {
                yield return DataMask;
            }

            if (CanId != null)
            {
                yield return CanId;
            }

            if (CustomOptions != null && CustomOptions.Count != 0)
            {
                foreach (var option in CustomOptions)
                {
                    yield return option;
                }
            }
        }
    }

    /// <summary>
    /// When no description is translated, the tooltip text is used instead.
    /// </summary>
    public override void Translate(IConfigurationTranslator translator)
    {
        base.Translate(translator);

        if (string.IsNullOrEmpty(Description))
        {
            Description = Tooltip;
        }
    }

    /// <summary>
    /// FindAllElements includes this item itself, so Translate runs on it a second time.
    /// </summary>
    public void TranslateWithChildren(IConfigurationTranslator translator)
    {
        Translate(translator);

        foreach (var element in this.FindAllElements<ITranslatable>())
        {
            element.Translate(translator);
        }
    }
}
