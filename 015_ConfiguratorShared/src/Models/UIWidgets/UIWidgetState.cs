using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Models.LayoutModel;

namespace Configurator.Shared.Models.UIWidgets;

/// <summary>
/// What a layout widget shows now; Uid ties the reply to the widget that asked.
/// </summary>
public class UIWidgetState
{
    public UIWidgetType Type { get; set; }

    public string Uid { get; set; }
}

public class CanConfigurationUIWidgetState : UIWidgetState
{
    public bool HasCanFile { get; set; }

    public bool IsAutoscanned { get; set; }

    public string MakeModelYear { get; set; }

    public DateTime CanFileTime { get; set; }

    /// <summary>
    /// The Type is always CanbusConfigurationHeader. status must not be null, and each of its
    /// fields is taken over as it is, CanFileTime included when HasCanFile is false.
    /// </summary>
    public static CanConfigurationUIWidgetState FromCanConfigStatus(string uid, CanConfigStatus status) => new()
    {
        Type = UIWidgetType.CanbusConfigurationHeader,
        Uid = uid,
        HasCanFile = status.HasCanFile,
        IsAutoscanned = status.IsAutoscanned,
        MakeModelYear = status.MakeModelYear,
        CanFileTime = status.CanFileTime
    };
}
