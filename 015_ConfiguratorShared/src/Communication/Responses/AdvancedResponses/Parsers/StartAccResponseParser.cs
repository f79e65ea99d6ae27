/*
 * Checks the one-byte reply to a start Acc request. PayloadLength and the array length must both
 * be 1; a zero byte fails with the memory allocation message, and any other byte succeeds.
 */
using System;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using NLog;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public sealed class StartAccResponseParser
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly AdvancedResponse _response;

    public StartAccResponseParser(AdvancedResponse response)
    {
        _response = response;
    }

    public Result GetValue()
    {
        if (_response.PayloadLength != 1 || _response.Payload.Length != 1)
        {
            return Result.Fail(Resources.AccStartInvalidLength);
        }

        // An exception here is logged and turned into the invalid start response failure instead
        // of propagating.
        try
        {
            if (_response.Payload[0] == 0)
            {
                return Result.Fail(Resources.MemoryAllocateFail);
            }

            return Result.Ok();
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
        }

        return Result.Fail(Resources.InvalidAccStartResponse);
    }
}
