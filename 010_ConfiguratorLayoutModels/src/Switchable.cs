using System.Text.Json.Serialization;
using Configurator.LayoutModels.Disablable;
using Configurator.LayoutModels.List;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels;

/// <summary>
///     Model that obfuscate whether parameter is off or if it's AVL ID is not presented in configurator at all.
/// </summary>
public class Switchable : Localized, IWithAvlId
{
    /// <summary>
    ///     The parameter Id, not AVL ID! <br />
    ///     Use this Id to show or how based on it's value.
    /// </summary>
    public int SwitchId { get; set; }

    /// <summary>
    ///     The actual value of the switched parameter.
    /// </summary>
    public string SwitchValue { get; set; }

    /// <summary>
    ///     Default value of the switched parameter used to determine OFF/ON value.
    /// </summary>
    public string SwitchDefaultValue { get; set; }

    /// <summary>
    ///     OFF value of the switched parameter on the device.
    /// </summary>
    public string SwitchOffValue { get; set; }

    /// <summary>
    ///     ON value of the switched parameter on the device.
    /// </summary>
    public string SwitchOnValue { get; set; }

    /// <summary>
    ///     Switch ID that is used for pre-defined constants greater than 10000
    /// </summary>
    public string DynamicSwitchId { get; set; }

    public Component SwitchComponent { get; set; }

    /// <summary>
    ///     Text and link used to provide additional guidance when a component is disabled
    /// </summary>
    public DisabledTooltip DisabledTooltip { get; set; }

    public int AvlId { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public int ParameterId => SwitchId;

    #region methods

    /// <summary>
    /// Nested items are translated before base. Base returns early on an empty LocalizationKey, but
    /// the switch component and tooltip are still translated.
    /// </summary>
    public override void Translate(IConfigurationTranslator translator)
    {
        SwitchComponent?.Translate(translator);
        DisabledTooltip?.Translate(translator);
        base.Translate(translator);
    }

    #endregion
}
