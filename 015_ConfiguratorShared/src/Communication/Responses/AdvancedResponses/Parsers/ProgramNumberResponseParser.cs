/*
 * Maps a program number reply to a ProgramNumberResponse by payload length. An empty payload gives
 * CanBusNotConnected, a single byte may signal AutoScanStarted or AutoScanInProgress, and anything
 * else is read as big-endian 16-bit numbers. Any exception while splitting or converting becomes a
 * failed Result carrying the exception message.
 */
using Configurator.Base.Converters;
using Configurator.Shared.Extensions;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public static class ProgramNumberResponseParser
{
    public static Result<ProgramNumberResponse> GetValue(AdvancedResponse response)
    {
        if (!response.IsValid)
        {
            return Result.Fail<ProgramNumberResponse>(Resources.InvalidResponse);
        }

        if (response.PayloadLength == 0)
        {
            return Result.Ok(new ProgramNumberResponse(ProgramNumberState.CanBusNotConnected));
        }

        if (response.PayloadLength == 1)
        {
            if (response.Payload[0] == (byte)ProgramNumberScanState.AutoScanStarted)
            {
                return Result.Ok(new ProgramNumberResponse(ProgramNumberState.AutoScanStarted));
            }
            else if (response.Payload[0] == (byte)ProgramNumberScanState.AutoScanInProgress)
            {
                return Result.Ok(new ProgramNumberResponse(ProgramNumberState.AutoScanInProgress));
            }
        }

        // A single byte that matches neither scan state falls through to here and is split like
        // any other payload.
        try
        {
            // Split(2) groups the payload into 2-byte pieces; for example, 01 02 FF FF gives 258
            // and 65535.
            var numbers = response.Payload
                .Split(2)
                .Select(separateId => EndianBitConverter.Big.ToUInt16(separateId, 0))
                .ToList();

            // ushort.MaxValue marks an empty slot. If every slot is empty the result is Timeout;
            // otherwise empty slots are dropped and the rest, for example 258 alone, are returned
            // as Complete.
            if (numbers.All(x => x.Equals(ushort.MaxValue)))
            {
                return Result.Ok(new ProgramNumberResponse(ProgramNumberState.Timeout));
            }

            numbers.RemoveAll(x => x == ushort.MaxValue);

            return Result.Ok(new ProgramNumberResponse(ProgramNumberState.Complete, numbers));
        }
        catch (Exception ex)
        {
            return Result.Fail<ProgramNumberResponse>(ex.Message);
        }
    }
}
