using Configurator.Base.Converters;
using NLog;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses;

/// <summary>
/// Reads status replies: the payload is a run of entries, each a 2-byte big-endian parameter id, a
/// 1-byte type code and the value (see StatusData).
/// </summary>
public static class StatusDataResponse
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Every entry of the reply in order; reading stops at the first entry that cannot be read, so
    /// the entries before it are kept.
    /// </summary>
    public static List<ResponseValueT<uint, StatusData>> GetValues(AdvancedResponse response, bool logValues)
    {
        var values = new List<ResponseValueT<uint, StatusData>>();
        var payload = response?.Payload ?? Array.Empty<byte>();
        var offset = 0;
        while (payload.Length >= offset + 3)
        {
            var id = EndianBitConverter.Big.ToUInt16(payload, offset);
            if (!StatusData.TryRead(payload, offset + 3, payload[offset + 2], out var data, out var length))
            {
                Log.Warn($"Status parameter {id} of type {payload[offset + 2]} could not be read");
                break;
            }

            if (logValues)
                Log.Trace($"Status parameter {id}: {data}");

            values.Add(new ResponseValueT<uint, StatusData>(id, data));
            offset += 3 + length;
        }

        return values;
    }

    /// <summary>
    /// The first entry of a single parameter reply, or null when it holds none.
    /// </summary>
    public static ResponseValueT<uint, StatusData>? GetSingleParameterValue(AdvancedResponse response, bool logValues)
    {
        var values = GetValues(response, logValues);
        return values.Count == 0 ? null : values[0];
    }
}
