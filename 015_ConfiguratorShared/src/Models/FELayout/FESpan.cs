/*
 * Span layout element grouping a sequence of text children.
 */
using System.Collections.Generic;

namespace Configurator.Shared.Models.FELayout;

public class FESpan : FEElement
{
    public FESpan()
    {
        Type = FEElementType.Span;
    }
    
    public FESpan(IEnumerable<FEText> children) : this()
    {
        Children = children;
    }

    /// <summary>
    /// Null unless set; the constructor stores the passed sequence itself, not a copy.
    /// </summary>
    public IEnumerable<FEText> Children { get; set; }
}
