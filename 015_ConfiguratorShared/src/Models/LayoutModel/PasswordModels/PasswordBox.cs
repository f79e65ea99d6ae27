using System.Text.Json.Serialization;
using Configurator.LayoutModels;

namespace Configurator.Shared.Models.LayoutModel.PasswordModels;

/// <summary>
/// The password field of a segment; the mapping builds its component from the metadata.
/// </summary>
public class PasswordBox : ILayoutElement
{
    public Component Component { get; set; }

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements =>
        Component == null ? ILayoutElement.NoChildren : new ILayoutElement[] { Component };
}
