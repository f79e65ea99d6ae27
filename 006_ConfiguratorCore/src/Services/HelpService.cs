/*
 * Builds help text for the configurator UI from layout data and translated resource strings.
 * GetParameterHelpAsync combines a parameter's tooltip with its value format. GetBlockHelpAsync
 * combines a block's tooltip with the range and format of the parameter behind the last column of
 * the block's first table. Both load the configuration's layout through IDataService and pick a
 * translator by the layout's device family. When a lookup finds nothing they return a failed
 * Result with a short message instead of throwing. The private helpers turn limits, collection
 * captions and values from Component or ParameterMetadata into text or FE paragraph elements.
 */
namespace Configurator.Core.Services;

using Configurator.Data;
using Configurator.LayoutModels.Extensions;
using Configurator.ParameterEditor.Extensions;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Models.FELayout;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using global::Localization;
using Component = Configurator.LayoutModels.Component;
using Layout = Configurator.Shared.Models.LayoutModel.Layout;

public class HelpService
{
    private static readonly NLog.ILogger Log = NLog.LogManager.GetCurrentClassLogger();
    private readonly IDataService _dataService;
    private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;

    public HelpService(IDataService dataService, IConfigurationTranslatorFactory configurationTranslatorFactory)
    {
        _dataService = dataService;
        _configurationTranslatorFactory = configurationTranslatorFactory;
    }

    public async Task<Result<string>> GetParameterHelpAsync(int configurationId, int parameterId)
    {
        var parameterContext = await _dataService.GetParameterContextAsync(configurationId, parameterId);

        Layout layout = await _dataService.GetLayoutAsync(configurationId);
        var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);

        // This is null when the layout has no localized element for the parameter id; that case
        // and a null context both end in the failed result below.
        var localizationKey = layout.FindLocalizedElementKeyByParameterId(parameterId);

        if (parameterContext == null || localizationKey == null)
        {
            return Result<string>.Failed("Not implemented");
        }

        ParameterContext context = parameterContext;
        ParameterMetadata parameterProperties = context.ParameterProperties;

        string tooltipValue = GetParameterTooltip(translator, localizationKey, parameterId);

        // An empty string, or text equal to the bare "key (Tooltip)" lookup string, counts as no
        // tooltip.
        if (string.IsNullOrEmpty(tooltipValue) || tooltipValue.Equals($"{localizationKey} (Tooltip)"))
        {
            return Result<string>.Failed("No tooltip to display");
        }

        // The tooltip comes first, then a newline, then the localized Format label with the value
        // format when one is set; otherwise the text simply ends with the newline.
        string resultText = $"{tooltipValue}\n";

        if (!string.IsNullOrEmpty(parameterProperties.ValueFormat))
        {
            resultText += $"{Resources.Format}: {parameterProperties.ValueFormat}";
        }

        return Result<string>.Success(resultText);
    }

    public async Task<Result<string>> GetBlockHelpAsync(int configurationId, string blockName)
    {
        Layout layout = await _dataService.GetLayoutAsync(configurationId);
        var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);

        // When the tooltip key has no translation, the block name itself is used.
        string tooltip = translator.GetString(blockName + " (Tooltip)", blockName);
        // This is null when no block matches the name or the matching block has no table segment;
        // the method then fails even though a tooltip was found.
        Column tableColumn = SelectTableColumnFromLayout(layout, blockName);

        if (tableColumn == null)
        {
            return Result<string>.Failed("Not table column");
        }

        int parameterColumnId = tableColumn.ParameterMetadataId;
        string parameterColumnText = $" - {Resources.ConfigurationParameterColumn} ({tableColumn.Text}), {Resources.Parameter}: {parameterColumnId}";

        ParameterContext? parameterContext = await _dataService.GetParameterContextAsync(configurationId, parameterColumnId);

        if (parameterContext == null)
        {
            return Result<string>.Success(tooltip + parameterColumnText);
        }

        ParameterMetadata parameterProperties = parameterContext.ParameterProperties;
        string resultText = $"{tooltip}\n";

        // The translation key is the composed min-max label with the column text inside it, with
        // an empty fallback; this line ends with ", " before the format part.
        resultText += $"{translator.GetString((string)$"{Resources.Min}-{Resources.Max} ({parameterColumnText})", "")}: {parameterProperties.Min} - {parameterProperties.Max}, ";
        resultText += $"{translator.GetString("Format", "")}: {ValueFormat.GetFormattedMinMax(parameterProperties, ", ")}";

        return Result<string>.Success(resultText);
    }

    /// <summary>
    /// Tries a key specific to this parameter first, e.g. "Speed[ParameterId:12] (Tooltip)", and
    /// only if that comes back empty tries the shared "Speed (Tooltip)", whose fallback is the key
    /// "Speed" itself.
    /// </summary>
    private static string GetParameterTooltip(IConfigurationTranslator translator, string localizationKey, int parameterId)
    {
        string tooltipValue = translator.GetString((string)$"{localizationKey}[ParameterId:{parameterId}] (Tooltip)", "");

        if (string.IsNullOrEmpty(tooltipValue))
        {
            tooltipValue = translator.GetString(localizationKey + " (Tooltip)", localizationKey);
        }

        return tooltipValue;
    }

    private static Column SelectTableColumnFromLayout(Layout layout, string blockName)
    {
        // Searches every frame and block of every menu item, skips null frames and blocks, and
        // matches the block's localization key case-insensitively; the first match wins.
        Block? block = layout.MenuItems
            .SelectMany(m => m.Frames)
            .Where(f => f != null)
            .SelectMany(f => f.Blocks)
            .Where(b => b != null)
            .FirstOrDefault(b => b.LocalizationKey?.Equals(blockName, StringComparison.OrdinalIgnoreCase) ?? false);

        if (block == null)
        {
            return null;
        }

        // Only the first segment that has a table is used.
        TableControl? tableControl = block.Segments.Select(s => s.Table).FirstOrDefault(t => t != null);

        if (tableControl == null)
        {
            return null;
        }

        List<Column> tableColumns = tableControl.Columns;

        // The last column is returned, so the table must have at least one column.
        return tableColumns[tableColumns.Count - 1];
    }

    /// <summary>
    /// Collection parameters get no limits line. Each limit that is set becomes a localized "label
    /// = value" entry; with Min 0 and Max 100 and nothing else set, the child text is
    /// "&lt;Minimum&gt; = 0, &lt;Maximum&gt; = 100;". Text lengths count only when above zero, the
    /// default is quoted, and no child is added when nothing is set.
    /// </summary>
    private static void AddParameterLimits(Component component, FEParagraph paragraph)
    {
        if (component.CollectionConfig != null)
        {
            return;
        }

        var limits = new List<string>();
        if (component.Min != null)
        {
            limits.Add((string)$"{Resources.Minimum} = {component.Min}");
        }

        if (component.Max != null)
        {
            limits.Add((string)$"{Resources.Maximum} = {component.Max}");
        }

        if (component.TextMinLength > 0)
        {
            limits.Add((string)$"{Resources.MinTextLen} = {component.TextMinLength}");
        }

        if (component.TextMaxLength > 0)
        {
            limits.Add((string)$"{Resources.MaxTextLen} = {component.TextMaxLength}");
        }

        if (!string.IsNullOrEmpty(component.Default))
        {
            limits.Add(Resources.Default + " = \"" + component.Default + "\"");
        }

        if (limits.Count > 0)
        {
            paragraph.Children.Add(new FEText(string.Join(", ", limits) + ";", FETextStyle.Normal));
        }
    }

    /// <summary>
    /// Follows the same rules as the Component overload, applied to parameter metadata.
    /// </summary>
    private static void AddParameterLimits(ParameterMetadata parameterProperties, FEParagraph paragraph)
    {
        if (parameterProperties.CollectionConfig != null)
        {
            return;
        }

        var limits = new List<string>();
        if (parameterProperties.Min != null)
        {
            limits.Add((string)$"{Resources.Minimum} = {parameterProperties.Min}");
        }

        if (parameterProperties.Max != null)
        {
            limits.Add((string)$"{Resources.Maximum} = {parameterProperties.Max}");
        }

        if (parameterProperties.TextMinLength > 0)
        {
            limits.Add((string)$"{Resources.MinTextLen} = {parameterProperties.TextMinLength}");
        }

        if (parameterProperties.TextMaxLength > 0)
        {
            limits.Add((string)$"{Resources.MaxTextLen} = {parameterProperties.TextMaxLength}");
        }

        if (!string.IsNullOrEmpty(parameterProperties.Default))
        {
            limits.Add(Resources.Default + " = \"" + parameterProperties.Default + "\"");
        }

        if (limits.Count > 0)
        {
            paragraph.Children.Add(new FEText(string.Join(", ", limits) + ";", FETextStyle.Normal));
        }
    }

    /// <summary>
    /// Adds one nested paragraph holding a "caption (&lt;value label&gt; = value);" text for each
    /// collection item; parameters without a collection add nothing.
    /// </summary>
    private static void AddCollectionCaptions(ParameterMetadata parameterProperties, FEParagraph paragraph, bool multiSelect, IConfigurationTranslator translator)
    {
        if (parameterProperties.CollectionConfig == null)
        {
            return;
        }

        var collectionParagraph = new FEParagraph();
        foreach (CollectionItem item in parameterProperties.CollectionConfig.CollectionItems)
        {
            string itemCaption = GetCollectionItemCaption(parameterProperties, item, translator);

            collectionParagraph.Children.Add(new FEText((string)$"{itemCaption} ({Resources.SmsParameterValue} = {GetCollectionValue(item, multiSelect)});", FETextStyle.Normal));
        }

        paragraph.Children.Add(collectionParagraph);
    }

    private static string GetCollectionItemCaption(ParameterMetadata parameter, CollectionItem collectionItem, IConfigurationTranslator translator)
    {
        // An empty key is only logged; the lookup below still runs.
        if (string.IsNullOrEmpty(collectionItem.LocalizationKey))
        {
            Log.Error("Item.LocalizationKey (Id:{CollectionItemId}) on parameter (Id:{ParameterId}) not set, trying to use Text property value", collectionItem.Id, parameter.ParameterId);
        }

        // When TextComponents is present it replaces the single localization key. Each key is
        // looked up as "CollectionName[key]" after trimming leading spaces, and null or empty
        // translations are dropped before the rest are joined with ", ".
        List<string> localizationKeys = collectionItem.TextComponents ?? new List<string> { collectionItem.LocalizationKey };

        var itemDescription = string.Join(", ", localizationKeys.Select(key => translator.GetString(parameter.CollectionConfig?.Name + "[" + key.TrimStart() + "]", null)).Where(key => !string.IsNullOrEmpty(key)));

        return itemDescription;
    }

    /// <summary>
    /// Formats the item as "caption (value)", with the value computed as in GetCollectionValue.
    /// </summary>
    private static string GetCollectionItemAndValue(ParameterMetadata parameter, CollectionItem collectionItem, bool multiSelect, IConfigurationTranslator translator)
    {
        string itemCaption = GetCollectionItemCaption(parameter, collectionItem, translator);

        return $"{itemCaption} ({GetCollectionValue(collectionItem, multiSelect)})";
    }

    /// <summary>
    /// A value that does not parse gives 0. For multi-select collections the value is treated as a
    /// bit index and turned into a flag, so "3" becomes 2^3 = 8; otherwise "3" stays 3.
    /// </summary>
    private static int GetCollectionValue(CollectionItem collectionItem, bool multiSelect)
    {
        if (!int.TryParse(collectionItem.Value, out int intValue))
        {
            return 0;
        }

        if (multiSelect)
        {
            intValue = (int)Math.Pow(2, intValue);
        }

        return intValue;
    }

    /// <summary>
    /// Looks up "CollectionName[key] (Description)" with a null fallback; the parameter must have a
    /// collection config.
    /// </summary>
    private static string GetCollectionItemDescription(ParameterMetadata parameter, CollectionItem collectionItem, IConfigurationTranslator translator)
    {
        return translator.GetString(parameter.CollectionConfig!.Name + "[" + collectionItem.LocalizationKey + "] (Description)", null);
    }
}
