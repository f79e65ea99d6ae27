namespace Configurator.Shared.Models.LayoutModel;

/// <summary>
/// Uid is the key a UIWidgetState reply carries back to this widget.
/// </summary>
public class UIWidget
{
    public UIWidgetType Type { get; set; }

    public string Uid { get; set; }
}
