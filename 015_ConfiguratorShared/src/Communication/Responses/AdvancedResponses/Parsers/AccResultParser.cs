using System;
using System.Collections.Generic;
using Configurator.Base.Converters;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// Accelerometer data packets: each holds the time of its first sample (big-endian Unix time in
/// milliseconds, 8 bytes), then samples of X, Y and Z as big-endian 2-byte numbers.
/// </summary>
public sealed class AccResultParser(List<AdvancedResponse> responses)
{
    private const int TimeLength = 8;
    private const int SampleLength = 6;

    public Result<List<AccResult>> GetValue()
    {
        var results = new List<AccResult>();
        foreach (var response in responses)
        {
            var payload = response?.Payload;
            if (response is not { IsValid: true } || payload.Length < TimeLength || (payload.Length - TimeLength) % SampleLength != 0)
                return Result.Fail<List<AccResult>>(Resources.InvalidResponse);

            var result = new AccResult
            {
                DateTime = DateTimeOffset.FromUnixTimeMilliseconds(EndianBitConverter.Big.ToInt64(payload, 0)).UtcDateTime,
            };
            for (var i = TimeLength; i < payload.Length; i += SampleLength)
            {
                result.AccCoordinates.Add(new AccCoordinate(EndianBitConverter.Big.ToInt16(payload, i),
                    EndianBitConverter.Big.ToInt16(payload, i + 2), EndianBitConverter.Big.ToInt16(payload, i + 4)));
            }

            results.Add(result);
        }

        return Result.Ok(results);
    }
}
