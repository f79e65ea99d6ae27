/*
 * Element kinds with Text = 0 as the default; JSON goes through JsonStringEnumWebConverter.
 */
using Configurator.Base.Converters;
using System.Text.Json.Serialization;

namespace Configurator.Shared.Models.FELayout
{
    [JsonConverter(typeof(JsonStringEnumWebConverter))]
    public enum FEElementType
    {
        Text = 0,
        Paragraph,
        List,
        Badge,
        Span,
        Hyperlink
    }
}
