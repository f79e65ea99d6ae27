/*
 * Text styles with Inherit = 0, so an unset style reads as Inherit. JSON goes through
 * JsonStringEnumWebConverter.
 */
using Configurator.Base.Converters;
using System.Text.Json.Serialization;

namespace Configurator.Shared.Models.FELayout
{
    [JsonConverter(typeof(JsonStringEnumWebConverter))]
    public enum FETextStyle
    {
        Inherit = 0,
        Normal,
        Strong,
        Header1,
        Header2,
        Header3,
        Code,
        Emphasis1,
        Emphasis2,
        Emphasis3
    }
}
