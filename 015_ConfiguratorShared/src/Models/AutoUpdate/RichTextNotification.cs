namespace Configurator.Shared.Models.AutoUpdate;

/// <summary>
/// A notification the client shows with formatted text.
/// </summary>
public class RichTextNotification
{
    public string Title { get; set; }

    public string Content { get; set; }
}
