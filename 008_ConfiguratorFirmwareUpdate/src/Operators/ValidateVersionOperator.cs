using System;
using System.Threading;
using System.Threading.Tasks;

using Communication.Base.Interfaces;

using Configurator.Firmware.Update.Operations;

using Jalterex.Firmware;

namespace Configurator.Firmware.Update.Operators;

public static class ValidateVersionOperator
{
    /// <summary>
    /// Asks the device whether it takes the firmware; throws ValidateVersionException with the
    /// reason when it does not.
    /// </summary>
    public static async Task ValidateVersionAsync(ILink link, Device device, FrameContainer firmware, CancellationToken cancellationToken)
    {
        // Uses the query update timeout from the registry.
        var result = await link.ExecuteAsync(device, new QueryUpdateOperation(firmware), ProcessTimeoutsRegistry.QueryUpdateTimeout, cancellationToken);
        if (result != QueryUpdateOperation.Result.Ok)
        {
            // Any other result that is not Ok becomes Error.
            throw new ValidateVersionException(result switch
            {
                QueryUpdateOperation.Result.Timeout => ValidateVersionError.Timeout,
                QueryUpdateOperation.Result.WrongDeviceId => ValidateVersionError.WrongDeviceId,
                QueryUpdateOperation.Result.WrongVersion => ValidateVersionError.WrongVersion,
                QueryUpdateOperation.Result.WrongSpecId => ValidateVersionError.WrongSpecId,
                _ => ValidateVersionError.Error,
            });
        }
    }
}
