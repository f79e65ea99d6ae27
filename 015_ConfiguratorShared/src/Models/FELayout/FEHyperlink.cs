/*
 * Hyperlink layout element holding a URL and the text shown for it.
 */
using System.Diagnostics;

namespace Configurator.Shared.Models.FELayout;

[DebuggerDisplay("FEHyperlink Url={Url}; LinkText={LinkText}")]
public class FEHyperlink : FEElement
{
    public FEHyperlink()
    {
        Type = FEElementType.Hyperlink;
    }
    
    /// <summary>
    /// Chains to the parameterless constructor so Type is set to Hyperlink before Url and LinkText
    /// are stored.
    /// </summary>
    public FEHyperlink(string url, string linkText) : this()
    {
        Url = url;
        LinkText = linkText;
    }
    
    public string Url { get; set; }

    public string LinkText { get; set; }
}
