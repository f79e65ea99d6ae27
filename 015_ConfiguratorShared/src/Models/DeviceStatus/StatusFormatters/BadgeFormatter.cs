using Configurator.StaticResources;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Shared.Models.DeviceStatus.StatusFormatters;

/// <summary>
/// Turns raw modem, network and signal values into labelled badges.
/// </summary>
public static class BadgeFormatter
{
    /// <summary>
    /// Only 0 and 1 are known. Every other value is shown as unknown.
    /// </summary>
    public static ColoredLabel GetNetworkStatusBadge(byte networkStatus) => networkStatus switch
    {
        0 => Badge(BadgeColors.Critical, Resources.Deactivated),
        1 => Badge(BadgeColors.Success, Resources.Activated),
        _ => Badge(BadgeColors.Neutral, Resources.Unknown),
    };

    /// <summary>
    /// Only 1 and 4 are mapped. Other values, 0 included, show as unknown.
    /// </summary>
    public static ColoredLabel GetModemStatusBadge(byte modemStatus) => modemStatus switch
    {
        1 => Badge(BadgeColors.Success, Resources.On),
        4 => Badge(BadgeColors.Warning, Resources.DeepSleep),
        _ => Badge(BadgeColors.Neutral, Resources.Unknown),
    };

    /// <summary>
    /// PowerOff is labelled with the enum member name, not a localized resource.
    /// </summary>
    public static ColoredLabel GetModemStatusBadge(STParamModemStatus.Types.ModemPowerState powerState) => powerState switch
    {
        STParamModemStatus.Types.ModemPowerState.PowerOn => Badge(BadgeColors.Success, Resources.On),
        STParamModemStatus.Types.ModemPowerState.PowerOff => Badge(BadgeColors.Critical, powerState.ToString()),
        _ => Badge(BadgeColors.Neutral, Resources.Unknown),
    };

    /// <summary>
    /// Level 0 is no signal; 1 and 2 are weak.
    /// </summary>
    public static ColoredLabel GetSignalLevelBadge(byte signalLevel) => signalLevel switch
    {
        0 => Badge(BadgeColors.Critical, signalLevel.ToString()),
        <= 2 => Badge(BadgeColors.Warning, signalLevel.ToString()),
        _ => Badge(BadgeColors.Success, signalLevel.ToString()),
    };

    /// <summary>
    /// Every badge is a new instance.
    /// </summary>
    private static ColoredLabel Badge(BadgeColors color, string label) => new() { Color = color, Label = label };
}
