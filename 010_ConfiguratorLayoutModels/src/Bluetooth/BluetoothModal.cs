/*
 * Modal dialog model for one Bluetooth setting. It holds custom tables, an optional link box,
 * group box and banner, and exposes the tables, link box and group box as child layout elements.
 * Translate builds its captions from Name, with keys switched to their edit variants when EditMode
 * is on.
 */
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;
using Configurator.Shared.Web.Extensions;
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Banners;
using Configurator.LayoutModels.Search;

namespace Configurator.LayoutModels.Bluetooth;

public class BluetoothModal : ILayoutElement, ITranslatable
{
    public string Title { get; set; } = null!;
    public string? Description { get; set; }
    public string ConfirmButton { get; set; } = null!;
    public string BackButton { get; set; } = null!;

    /// <summary>
    /// Order is tables, then link box, then group box. JsonIgnore keeps this derived view out of
    /// the JSON.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements =>
        CustomTables
            .ConcatSafe<ILayoutElement>(LinkBox)
            .ConcatSafe<ILayoutElement>(GroupBox);

    public string Name { get; set; } = string.Empty;
    public List<CustomTable.CustomTable> CustomTables { get; set; } = new();

    public LinkBox? LinkBox { get; set; } = null!;
    public GroupBox? GroupBox { get; set; } = null!;
    public Banner? Banner { get; set; } = null!;
    public bool EditMode { get; set; }

    /// <summary>
    /// The "Edit" prefix moves every key below to its edit-mode variant.
    /// </summary>
    private string GetPreamble() => EditMode ? "Edit" : string.Empty;

    public void Translate(IConfigurationTranslator translator)
    {
        // Example: Name "Beacon" with EditMode on gives the keys "EditBeacon_BluetoothModal" and
        // "EditBeacon_BluetoothModal (Description)". The description has no null-forgiving
        // operator, so it may stay null.
        Title = translator.GetString(GetPreamble() + Name + "_BluetoothModal")!;
        Description = translator.GetString(GetPreamble() + Name + "_BluetoothModal (Description)");
        ConfirmButton = translator.GetString(GetPreamble() + "ConfirmButton")!;
        BackButton = translator.GetString(GetPreamble() + "BackButton")!;
        // The banner is translated only when present.
        Banner?.Translate(translator);
    }
}
