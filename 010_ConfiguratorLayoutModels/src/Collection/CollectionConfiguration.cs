/*
 * Describes one checkbox collection: its items, a hex Mask and how the UI component type follows
 * from that mask. A required mask ("F…FE") or "0" turns the collection into a MultiCollection. For
 * other masks, CalculateValidCombinations replaces the single items with combined items, one per
 * allowed bit combination. Translate and GiveCollectionItemsDependencyNames act on whatever items
 * are current, so their results depend on whether they run before or after that replacement.
 */
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Collection;

public class CollectionConfiguration : ITranslatable
{
    private bool _areDependencyNamesGiven;

    /// <summary>
    ///     Database Id.
    /// </summary>
    [JsonIgnore]
    public int Id { get; set; }

    /// <summary>
    /// Example: a Mask of "FFFE" or "0" gives MultiCollection; "6" or null gives Collection.
    /// </summary>
    public ComponentType ComponentType =>
        IsRequired || Mask == "0" ? ComponentType.MultiCollection : ComponentType.Collection;

    /// <summary>
    /// Value tells whether its a String, Int32....etc.
    /// </summary>
    public ParameterType CollectionType { get; set; }

    /// <summary>
    /// 0 or default means no breaks.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public int ButtonsInRow { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Mask of checkboxes.
    /// </summary>
    public string? Mask { get; set; }

    /// <summary>
    /// If is required mask is like F...FE
    /// </summary>
    public bool IsRequired
    {
        get
        {
            // Every character but the last must be an uppercase 'F'. "FFFE" and "E" pass, while
            // "fffe", "FFFF", an empty string and null fail.
            if (Mask?.SkipLast(1).All(x => x == 'F') != true)
            {
                return false;
            }

            return Mask?.LastOrDefault() == 'E';
        }
    }

    /// <summary>
    /// Values and captions.
    /// </summary>
    public List<CollectionItem> CollectionItems { get; set; } = new();

    /// <summary>
    /// Each item translates itself; the collection adds nothing.
    /// </summary>
    public void Translate(IConfigurationTranslator translator)
    {
        foreach (var item in CollectionItems)
        {
            item.Translate(translator);
        }
    }

    /// <summary>
    /// The flag makes this run once, so items added later never get a DependenceName from here.
    /// </summary>
    public void GiveCollectionItemsDependencyNames()
    {
        if (_areDependencyNamesGiven)
        {
            return;
        }

        foreach (var item in CollectionItems)
        {
            item.DependenceName = item.Value;
        }

        _areDependencyNamesGiven = true;
    }

    /// <summary>
    /// Skips empty, "0" and required masks, and masks that fail to parse as hexadecimal into an
    /// int, such as those longer than eight digits. Example: "6" parses to 6.
    /// </summary>
    public void CalculateValidCombinations()
    {
        if (string.IsNullOrWhiteSpace(Mask) || Mask == "0" || IsRequired)
        {
            return;
        }

        if (!int.TryParse(Mask, System.Globalization.NumberStyles.HexNumber,
            System.Globalization.CultureInfo.InvariantCulture, out var mask))
        {
            return;
        }

        // Candidate numbers 0 to count-1 are kept where BitCalculator.GetNthBit holds for the
        // mask. Each kept number becomes one item.
        var numberOfOnBits = BitCalculator.CountRequiredBits(mask);
        var range = Enumerable.Range(0, numberOfOnBits);

        var combinations = range.Where(x => BitCalculator.GetNthBit(mask, x));
        // ToList runs the whole query before the assignment, so the lambda still reads the old
        // items. Every old Value must parse as an int, or int.Parse throws. Combined Text joins
        // the old items' Text with ", ", so it reflects whatever text those items held when this
        // ran. Numbers matching no item are dropped.
        CollectionItems = combinations.Select(number =>
        {
            var items = CollectionItems
                .Where(x => BitCalculator.GetNthBit(number, int.Parse(x.Value)))
                .OrderByDescending(x => BitCalculator.GetValueOccurrenceByMask(mask, int.Parse(x.Value)))
                .ToList();

            var collectionItem = new CollectionItem
            {
                Text = string.Join(", ", items.Select(x => x.Text)),
                Value = number.ToString(),
                ValueComponents = items.Select(x => x.Value).ToList(),
                TextComponents = items.Select(x => x.Text ?? string.Empty).ToList()
            };

            return collectionItem;
        }).Where(x => x.ValueComponents!.Count != 0).ToList();
    }
}
