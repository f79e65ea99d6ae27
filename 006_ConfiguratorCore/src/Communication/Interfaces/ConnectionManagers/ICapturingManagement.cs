/*
 * Declares capture operations: capturing a log within a timeout, starting and stopping an acc
 * capture, uploading acc data as AccResult items, and capturing records. Each call is asynchronous
 * and returns a Result.
 */
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;
using System.Text;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers
{
    public interface ICapturingManagement
    {
        Task<Result<StringBuilder>> CaptureLog(TimeSpan logCaptureTimeout, CancellationToken cancellationToken);
        Task<Result> StartCaptureAcc(int accCaptureTime, CancellationToken cancellationToken);
        Task<Result> StopCaptureAcc(CancellationToken cancellationToken);
        Task<Result<List<AccResult>>> UploadAccData(CancellationToken cancellationToken);
        /// <summary>
        /// Progress is reported through a Task-returning callback that receives a RecordReadStatus
        /// and a token. deleteRecords and imei are passed with it.
        /// </summary>
        Task<Result<RecordCaptureInfo>> CaptureRecords(Func<RecordReadStatus, CancellationToken, Task> onRecordReadProgressed, bool deleteRecords, string imei,
            CancellationToken cancellationToken);
    }
}
