using Configurator.LayoutModels.Localization;

namespace Configurator.Shared.Models.LayoutModel;

/// <summary>
/// Sends a request to the device when pressed and waits for the acknowledgement named here.
/// </summary>
public class Button : Localized
{
    public string RequestId { get; set; }

    public string ResponseAckId { get; set; }

    public long Timeout { get; set; }

    public string ConfirmationMessageId { get; set; }
}
