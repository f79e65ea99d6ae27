/*
 * Widget kinds, which JsonStringEnumConverter writes to JSON as member names.
 */
using System.Text.Json.Serialization;

namespace Configurator.Shared.Models.LayoutModel
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum UIWidgetType
    {
        CanConfiguration,
        AinLlsCalibration,
        CanbusConfigurationHeader
    }
}
