using Configurator.Base.Functional;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;
using static Configurator.StaticResources.Resources;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb;

internal partial class FmbCapturing
{
    /// <summary>
    /// The device acknowledges a records request with the number of records its next data reply
    /// holds; they are counted as read and the progress reported. A failed request fails the read.
    /// </summary>
    private static async Task<(Result<AdvancedResponse>, RecordReadStatus)> ParseRecordResponse(
        Maybe<AdvancedCommand> command,
        Result<AdvancedResponse> commandResponse,
        Func<RecordReadStatus, CancellationToken, Task> onRecordReadProgressed,
        RecordReadStatus recordReadStatus,
        CancellationToken cancellationToken)
    {
        if (commandResponse.IsFailure)
            return (Result.Fail<AdvancedResponse>(commandResponse.Error, FailedToReadRecords), recordReadStatus);

        if (AckResponse.TryParse(commandResponse.Value, out int recordsInBatch) && recordsInBatch > 0)
        {
            recordReadStatus.CurrentValidCount += recordsInBatch;
            await onRecordReadProgressed(recordReadStatus, cancellationToken);
        }

        return (commandResponse, recordReadStatus);
    }
}
