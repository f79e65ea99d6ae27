/*
 * Covers part of the parameter model. It keeps the dependence name tied to the parameter id, falls
 * back to Default while no value has been stored, snapshots the previous value, and builds a
 * localized title from several translation keys.
 */
using System.Diagnostics;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Localization;
using Configurator.ParameterEditor.Helpers;
using Configurator.Shared.Web;
using System.Text.Json.Serialization;

namespace Configurator.ParameterEditor.Models.Parameters;

[DebuggerDisplay("ParameterId={ParameterId} Value={ParameterValue}")]
public partial class ParameterMetadata : IDependable, ITranslatable
{
    public new int ParameterId
    {
        get => _parameterId;
        set
        {
            // DependenceName is always the decimal text of the id, so id 42 gives "42".
            DependenceName = value.ToString();
            _parameterId = value;
        }
    }

    public string ParameterValue
    {
        // Reads return Default until a non-null value is stored, and assigning null brings the
        // default back.
        get => _parameterValue ?? Default;
        set => _parameterValue = value;
    }

    internal void UpdateParameterValue(string paramValue)
    {
        _parameterValue = paramValue;
    }

    internal void ResetOldParameterValue()
    {
        // Records the effective value as the old value, including the fallback to Default.
        OldParameterValue = ParameterValue;
    }

    public void Translate(IConfigurationTranslator translator)
    {
        // The title is built from the inside out: the base text, then " #n" for list items, then
        // the column and table prefixes, then the IoType suffix. For example, base "Speed",
        // ListItemNo 2, column "Axis" and table "Motor" give "Motor Axis Speed #2".
        var localizedString = translator.GetString(LocalizationKey ?? string.Empty);

        if (ListItemNo > 0)
        {
            localizedString = $"{localizedString} #{ListItemNo}";
        }

        if (ColumnLocalizationKey is not null)
        {
            localizedString = translator.GetString(ColumnLocalizationKey) + ' ' + localizedString;
        }

        if (TableLocalizationKey is not null)
        {
            localizedString = translator.GetString(TableLocalizationKey) + ' ' + localizedString;
        }

        if (IoType is not null)
        {
            localizedString = localizedString + ' ' + translator.GetString(IoType);
        }

        Title = localizedString;

        if (string.IsNullOrEmpty(Title))
        {
            // If the composed text is empty, GetString is called again with LocalizationKey also
            // passed as its second argument.
            Title = translator.GetString(LocalizationKey ?? string.Empty, LocalizationKey);
        }
    }
}
