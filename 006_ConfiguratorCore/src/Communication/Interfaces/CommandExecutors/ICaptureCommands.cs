using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;


namespace Configurator.Core.Communication.Interfaces.CommandExecutors;

/// <summary>
/// Capture of the device's log, accelerometer data and records.
/// </summary>
public interface ICaptureCommands
{
    /// <summary>
    /// Captures record log and returns 
    /// </summary>
    /// <param name="logCaptureTimeout">How long does it take for the device to stop collecting records. This is because there might be some data lost if the connection is interrupted while the device is sending data.</param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<Result<StringBuilder>> CaptureLog(TimeSpan logCaptureTimeout, CancellationToken cancellationToken);
    /// <summary>
    /// Call StopCaptureAcc before UploadAccData to collect the captured data.
    /// </summary>
    Task<Result> StartCaptureAcc(int accCaptureTime, CancellationToken cancellationToken);
    Task<Result> StopCaptureAcc(CancellationToken cancellationToken);
    Task<Result<List<AccResult>>> UploadAccData(string logDir, CancellationToken cancellationToken);

    /// <summary>
    /// The callback is awaited for each progress update; thenRemove controls whether the records
    /// are removed from the device after they are read.
    /// </summary>
    Task<Result<RecordCaptureInfo>> CaptureRecords(Func<RecordReadStatus, CancellationToken, Task> onRecordReadProgressed, bool thenRemove, CancellationToken cancellationToken);
}
