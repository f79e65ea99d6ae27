/*
 * Reads the status from byte 1 of a two-byte lock command reply. A status of 16 is success and is
 * returned as the int value; any other status fails with a message for the known
 * DataLockingCanCommandReturnCode values, or with the unknown error text.
 */
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public static class TstLockCommandsResponseParser
{
    public static Result<int> GetValue(AdvancedResponse response)
    {
        if (!response.IsValid)
        {
            return Result.Fail<int>(Resources.InvalidResponse);
        }

        if (response.PayloadLength != 2)
        {
            return Result.Fail<int>(Resources.InvalidPayloadLength);
        }

        // Byte 0 is never inspected; only byte 1 decides the outcome.
        var status = response.Payload[1];
        if (status == 16)
        {
            return Result.Ok((int)status);
        }

        var message = status switch
        {
            (int)DataLockingCanCommandReturnCode.LockNotDiscovered => Resources.LockNotDiscovered,
            (int)DataLockingCanCommandReturnCode.NoResponseFromLock => Resources.NoResponseFromLock,
            (int)DataLockingCanCommandReturnCode.InvalidPassword => Resources.InvalidPassword,
            (int)DataLockingCanCommandReturnCode.UnknownError => Resources.UnknownError,
            _ => Resources.UnknownError
        };

        return Result.Fail<int>(message);
    }
}
