using System.Diagnostics;
using System.Text.Json;
using System.Text.Json.Serialization;
using Configurator.Base.Converters;
using Configurator.Shared.JsonSerialization;
using Configurator.Shared.Models.Enums;

namespace Configurator.Shared.Models.FELayout;

/// <summary>
/// All Front-End Elements inherit from this one. Each serializable element
/// put to a JSON a type discriminator of its own.
/// </summary>
[JsonDerivedType(typeof(FEBadge), "badge")]
[JsonDerivedType(typeof(FEHyperlink), "hyperlink")]
[JsonDerivedType(typeof(FEList), "list")]
[JsonDerivedType(typeof(FEParagraph), "paragraph")]
[JsonDerivedType(typeof(FESpan), "span")]
[JsonDerivedType(typeof(FEText), "text")]
public class FEElement
{
    /// <summary>
    /// Serialized as a string through the web enum converter, so the front end receives a name
    /// rather than a number.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumWebConverter))]
    public FEElementType Type { get; set; }

    /// <summary>
    /// Serialized as FEElement, so the JsonDerivedType attributes add the "$type" marker of the
    /// runtime subclass; a subclass not listed there fails to serialize this way.
    /// </summary>
    public string ToJson()
    {
        return JsonSerializer.Serialize(this, SerializerOptions.WebSerializerOptions);
    }
}

/// <summary>
/// List can be bulleted (unordered), numbered(ordered) or lettered (also ordered)
/// Each list item is represented by some FEElement, e.g. FEText.
/// </summary>
public class FEList : FEElement
{
    public FEList()
    {
        // Every constructor sets Type itself, since the base class leaves it at the enum default.
        Type = FEElementType.List;
        ListType = FEListType.Bullet;
        Items = new List<FEElement>();
    }

    public FEList(IEnumerable<FEElement> items)
    {
        Type = FEElementType.List;
        ListType = FEListType.Bullet;
        // Copies the items, so later changes to the source sequence do not reach the list; a null
        // sequence throws.
        Items = new List<FEElement>(items);
    }

    public FEList(IEnumerable<FEElement> items, FEListType listType)
    {
        Type = FEElementType.List;
        ListType = listType;
        Items = new List<FEElement>(items);
    }

    /// <summary>
    /// Items may hold any registered element, including nested lists, and each keeps its own type
    /// marker.
    /// </summary>
    public List<FEElement> Items { get; set; }

    public FEListType ListType { get; set; }
}

/// <summary>
/// Paragraph has style (color, font size, weight, etc) and children.
/// Children could be any of the serializable FEElement inheritors, such as
/// FESpan or a Hyperlink or something else - it's serializable with the same rules
/// </summary>
public class FEParagraph : FEElement
{
    public FEParagraph()
    {
        Type = FEElementType.Paragraph;
        TextStyle = FETextStyle.Inherit;
        Children = new List<FEElement>();
    }

    public FEParagraph(IEnumerable<FEElement> children)
    {
        Type = FEElementType.Paragraph;
        TextStyle = FETextStyle.Inherit;
        Children = new List<FEElement>(children);
    }

    public FEParagraph(IEnumerable<FEElement> children, FETextStyle textStyle)
    {
        Type = FEElementType.Paragraph;
        TextStyle = textStyle;
        Children = new List<FEElement>(children);
    }

    public FETextStyle TextStyle { get; set; }

    /// <summary>
    /// Orientation is never set by the constructors and stays at its enum default.
    /// </summary>
    public Orientation Orientation { get; set; }

    public List<FEElement> Children { get; set; }
}

/// <summary>
/// Plain old rather simple text.
/// </summary>
[DebuggerDisplay("FEText Text={Text}, TextStyle={TextStyle}")]
public class FEText : FEElement
{
    public FEText()
    {
        Type = FEElementType.Text;
        TextStyle = FETextStyle.Inherit;
    }

    /// <summary>
    /// Chains to the parameterless constructor so Type and the inherited style are always set
    /// first.
    /// </summary>
    public FEText(string text)
        : this()
    {
        Text = text;
    }

    public FEText(string text, FETextStyle textStyle)
        : this(text)
    {
        TextStyle = textStyle;
    }

    [JsonConverter(typeof(JsonStringEnumWebConverter))]
    public FETextStyle TextStyle { get; set; }

    public string Text { get; set; }
}
