using Configurator.LayoutModels.Enums;

namespace Configurator.ParameterEditor.Models.Parameters;

public partial class ParameterMetadata : Dependable
{
    private int _parameterId;
    private string _parameterValue;

    public string Default { get; set; }
    public string OldParameterValue { get; set; }
    public ParameterType ParameterType { get; set; }
    public int AvlId { get; set; }
    public string Label { get; set; }
    public string Title { get; set; }
    public string LocalizationKey { get; set; }
    public double? Min { get; set; }
    public double? Max { get; set; }
    public double? Increment { get; set; }
    public string Validate { get; set; }
    public int TextMinLength { get; set; }
    public int TextMaxLength { get; set; }
    public CollectionConfiguration CollectionConfig { get; set; }
    public string ListName { get; set; }
    public int ListItemNo { get; set; }
    public string IoType { get; set; }
    public string TableLocalizationKey { get; set; }
    public string ColumnLocalizationKey { get; set; }
    /// <summary>
    /// Only whether this is null is tested here. Any non-null value, even an empty one, makes
    /// ValueFormat call the formatter with " - " as the separator.
    /// </summary>
    public string ValueConverter { get; set; }

    /// <summary>
    /// Empty when values are shown as stored, else the limits as the converter shows them.
    /// </summary>
    public string ValueFormat => ValueConverter == null ? "" : Extensions.ValueFormat.GetFormattedMinMax(this, " - ");
}
