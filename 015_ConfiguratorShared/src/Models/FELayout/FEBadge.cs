/*
 * Badge layout element carrying text and a color string.
 */
using System.Diagnostics;

namespace Configurator.Shared.Models.FELayout;

[DebuggerDisplay("FEBadge Text={Text}, Color={Color}")]
public class FEBadge : FEElement
{
    public FEBadge()
    {
        Type = FEElementType.Badge;
    }

    /// <summary>
    /// Chains to the parameterless constructor so Type is set to Badge.
    /// </summary>
    public FEBadge(string text, string color) : this()
    {
        Text = text;
        Color = color;
    }

    public string Color { get; set; }
    
    public string Text { get; set; } 
}
