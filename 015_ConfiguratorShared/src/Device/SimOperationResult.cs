/*
 * Wraps the outcome of a SIM operation with the number of retries left and maps the operation's
 * result code to a localized message.
 */
using Configurator.Shared.Communication;

namespace Configurator.Shared.Device;

using StaticResources = Configurator.StaticResources.Resources;

public class SimOperationResult
{
    public SimOperationResult(SimOperationInfo simOperationInfo, int retriesLeft)
    {
        Result = simOperationInfo.Result;
        _resultCode = simOperationInfo.ResultCode;
        Success = simOperationInfo.Success;
        RetriesLeft = retriesLeft;
    }
    
    private readonly string _resultCode;

    public string Result { get; set; }
    public bool Success { get; set; }
    public int RetriesLeft { get; set; }

    /// <summary>
    /// Codes "0" to "5" map to specific texts; any other code, including null, gives the
    /// unknown-error text.
    /// </summary>
    public string GetLocalizedResult() => _resultCode switch
    {
        "0" => StaticResources.Success,
        "1" => StaticResources.BadArguments,
        "2" => StaticResources.ModemNotReady,
        "3" => StaticResources.OperationError,
        "4" => StaticResources.OperationTimeout,
        "5" => StaticResources.FileSystemError,
        _ => StaticResources.UnknownError
    };
}
