/*
 * Fulfils the capturing contract for FT connections (log capture, Acc capture start, stop and
 * upload, and record capture) without doing any device work. Every member throws
 * NotImplementedException straight away, and none of them is async, so callers get a synchronous
 * exception rather than a faulted task or a failed Result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.FtCommon;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.ConnectionManagers.Ft;

internal class FtCapturing : ICapturingManagement
{
    /// <inheritdoc />
    public Task<Result<StringBuilder>> CaptureLog(TimeSpan logCaptureTimeout, CancellationToken cancellationToken)
    {
        // The exception message is the member name from CommonFt.GetCurrentMemberName, which shows
        // which capture operation was requested; the timeout and token are never read.
        throw new NotImplementedException(CommonFt.GetCurrentMemberName());
    }

    /// <inheritdoc />
    public Task<Result> StartCaptureAcc(int accCaptureTime, CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName());
    }

    /// <inheritdoc />
    public Task<Result> StopCaptureAcc(CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName());
    }

    /// <inheritdoc />
    public Task<Result<List<AccResult>>> UploadAccData(CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName());
    }

    /// <inheritdoc />
    public Task<Result<RecordCaptureInfo>> CaptureRecords(Func<RecordReadStatus, CancellationToken, Task> onRecordReadProgressed, bool deleteRecords, string? imei, CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName());
    }
}
