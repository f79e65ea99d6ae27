using System.Globalization;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.DeviceInternalStatus.DeviceStatusConverters
{
    /// <summary>
    /// Shows an FT IO value as text, whichever of its value kinds is set.
    /// </summary>
    public static class IoValueConverter
    {
        /// <summary>
        /// Numbers use the invariant culture, so 1.5 always shows as "1.5" and never "1,5" whatever
        /// the user's locale. A bool shows as "1" or "0". Bytes show as uppercase hex with no
        /// separators, so 0x0A, 0xFF gives "0AFF". A value with no kind set gives an empty string.
        /// </summary>
        public static string ValueToString(this STParamIOElements.Types.STParamIOValue ioValue) => ioValue.ValueCase switch
        {
            STParamIOElements.Types.STParamIOValue.ValueOneofCase.BoolValue => ioValue.BoolValue ? "1" : "0",
            STParamIOElements.Types.STParamIOValue.ValueOneofCase.Uint32Value => ioValue.Uint32Value.ToString(CultureInfo.InvariantCulture),
            STParamIOElements.Types.STParamIOValue.ValueOneofCase.Int32Value => ioValue.Int32Value.ToString(CultureInfo.InvariantCulture),
            STParamIOElements.Types.STParamIOValue.ValueOneofCase.Uint64Value => ioValue.Uint64Value.ToString(CultureInfo.InvariantCulture),
            STParamIOElements.Types.STParamIOValue.ValueOneofCase.Int64Value => ioValue.Int64Value.ToString(CultureInfo.InvariantCulture),
            STParamIOElements.Types.STParamIOValue.ValueOneofCase.FloatValue => ioValue.FloatValue.ToString(CultureInfo.InvariantCulture),
            STParamIOElements.Types.STParamIOValue.ValueOneofCase.DoubleValue => ioValue.DoubleValue.ToString(CultureInfo.InvariantCulture),
            STParamIOElements.Types.STParamIOValue.ValueOneofCase.StringValue => ioValue.StringValue,
            STParamIOElements.Types.STParamIOValue.ValueOneofCase.ByteValue => Convert.ToHexString(ioValue.ByteValue.ToByteArray()),
            _ => string.Empty
        };
    }
}
