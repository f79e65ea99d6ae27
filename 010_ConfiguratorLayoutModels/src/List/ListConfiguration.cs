/*
 * Describes a parameter list shown on a widget: its id ranges, item type, validation and captions.
 * Translate first translates validation messages through the IValidatable interface. It then fills
 * Caption, Description, AddCaption and ManageCaption from keys derived from Name, and creates a
 * ListModal if none exists before translating it. BuildComponents either yields the prepared
 * Components of a composite list or generates one Component per parameter id across two id ranges.
 * ChildElements is NoChildren, so layout tree walks do not descend into a list.
 */
using System.Diagnostics;
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.List;

/// <summary>
/// General information about list, that will be displayed on widget
/// </summary>
[DebuggerDisplay("ListConfiguration `{Name}` StartId={StartId}")]
public class ListConfiguration : IValidatable, ILayoutElement, ITranslatable
{
    /// <summary>
    /// Description of list content. Used as a legend for collection of elements
    /// </summary>
    public string? Caption { get; set; }

    /// <summary>
    /// Multi-line description of list content.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Name is the base of every translation key. It also becomes the ListName and LocalizationKey
    /// of generated components and the ListModal's ContainingListName.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The first range covers ids from StartId up to, but excluding, StartId + NumberOfItems.
    /// </summary>
    public int StartId { get; set; }

    /// <summary>
    /// The second range is generated after the first in the same way. ListItemNo numbering
    /// continues from where the first range stopped.
    /// </summary>
    public int StartIdSecond { get; set; }

    public int NumberOfItems { get; set; }

    public int NumberOfItemsSecond { get; set; }

    /// <summary>
    /// ListType sets ParameterType on generated components and picks their fallback default: an
    /// empty string for String, "0" for any other type.
    /// </summary>
    public ParameterType ListType { get; set; }

    public string? ItemsInColumn { get; set; }

    public string? Mask { get; set; }

    public int TextMaxLength { get; set; }

    public string? Validate { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public IEnumerable<string>? ValidationMessageIds { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public object[]? ValidationMessageParams { get; set; }

    // Ignore because html type is explicitly defined in Validate (e.g. number, text etc.)
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string? RenderType { get; set; }

    public string? ValidationMessage { get; set; }

    /// <summary>
    /// When Default is set, it replaces the type-based fallback for every generated component.
    /// </summary>
    public string? Default { get; set; }

    public string? Image { get; set; }

    public string? AddCaption { get; set; }

    public string? ManageCaption { get; set; }

    public bool IsBindable { get; set; }

    public List<ListValue> Items { get; set; } = new();

    public ListModal? ListModal { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public bool IsComponentComposite { get; set; }

    /// <summary>
    /// BuildComponents method prepare <see cref="Components"/> from properties, so don't map it from JSON
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public List<Component>? Components { get; set; }

    /// <inheritdoc />
    public IEnumerable<ILayoutElement> ChildElements => ILayoutElement.NoChildren;

    /// <inheritdoc />
    public void Translate(IConfigurationTranslator translator)
    {
        ((IValidatable)this).TranslateValidationMessage(translator);

        // Caption is overwritten with the translation of Name itself. The other captions use Name
        // with a suffix, for example "Io (Description)" and "Io (AddCaption)".
        Caption = translator.GetString(Name);
        Description = translator.GetString($"{Name} (Description)");
        AddCaption = translator.GetString($"{Name} (AddCaption)");
        ManageCaption = translator.GetString($"{Name} (ManageCaption)");
        // The modal is created only when absent, so a modal read from configuration keeps its own
        // ContainingListName.
        ListModal ??= new ListModal(Name);
        ListModal.Translate(translator);
    }

    /// <summary>
    /// This is a lazy iterator: nothing is built until it is enumerated, and each enumeration
    /// creates fresh Component instances. Changes made to one enumeration's results are not seen by
    /// the next.
    /// </summary>
    internal IEnumerable<Component> BuildComponents(Component containingComponent)
    {
        // Composite lists yield their prepared Components unchanged and stop. If Components is
        // null, the id ranges are used even for a composite list.
        if (IsComponentComposite && Components != null)
        {
            foreach (Component item in Components)
            {
                yield return item;
            }

            yield break;
        }

        // ListItemNo is 1-based and shared across both ranges. For example, StartId 100,
        // NumberOfItems 2, StartIdSecond 500 and NumberOfItemsSecond 1 give ids 100, 101, 500
        // numbered 1, 2, 3.
        var listItemNo = 0;

        // create ParameterListItems
        var parameterId = StartId;
        // The bound is exclusive, so a NumberOfItems of 0 or less yields nothing from this range.
        while (parameterId < StartId + NumberOfItems)
        {
            yield return new Component
            {
                Default = Default ?? (ListType == ParameterType.String ? string.Empty : "0"),
                ListName = Name,
                ParameterId = parameterId,
                ParameterType = ListType,
                TextMaxLength = TextMaxLength,
                Validate = Validate,
                RenderType = RenderType,
                LocalizationKey = Name,
                ListItemNo = ++listItemNo
            };

            parameterId++;
        }

        // create second ParameterListItems
        parameterId = StartIdSecond;
        // With NumberOfItemsSecond left at 0, no second range is produced, whatever StartIdSecond
        // holds.
        while (parameterId < StartIdSecond + NumberOfItemsSecond)
        {
            yield return new Component
            {
                Default = Default ?? (ListType == ParameterType.String ? string.Empty : "0"),
                ListName = Name,
                ParameterId = parameterId,
                ParameterType = ListType,
                TextMaxLength = TextMaxLength,
                Validate = Validate,
                RenderType = RenderType,
                LocalizationKey = Name,
                ListItemNo = ++listItemNo
            };

            parameterId++;
        }
    }
}
