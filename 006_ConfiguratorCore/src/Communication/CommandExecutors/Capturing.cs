/*
 * Runs log, accelerometer and record capture on the connected device by forwarding each call to
 * the Capturing member of the manager from _connectionManager.Get(true), with a token from the
 * shared LinkCancellationToken. UploadAccData also writes the uploaded accelerometer samples to a
 * text file whose path AccelerometerExport builds from the current device's FmType and Imei.
 * CaptureRecords tags the capture with the current Imei. Starting, stopping and uploading
 * accelerometer data are separate calls, and the class holds no state linking them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Core.DeviceDataExport;
using Configurator.Core.Helpers.Writers;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Device;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.CommandExecutors;

internal class Capturing : ICaptureCommands
{
    private readonly IConnectionManagerUser _connectionManager;
    /// <summary>
    /// Read at call time, so UploadAccData and CaptureRecords use whatever FmType and Imei the
    /// shared CurrentDevice holds when they run.
    /// </summary>
    private readonly CurrentDevice _currentDevice;

    private readonly LinkCancellationToken _linkCancellationToken;

    public Capturing(IConnectionManagerUser connectionManager, LinkCancellationToken linkCancellationToken, CurrentDevice currentDevice)
    {
        _connectionManager = connectionManager;
        _linkCancellationToken = linkCancellationToken;
        _currentDevice = currentDevice;
    }

    public Task<Result<StringBuilder>> CaptureLog(TimeSpan logCaptureTimeout, CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.Capturing.CaptureLog(logCaptureTimeout, _linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result> StartCaptureAcc(int accCaptureTime, CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.Capturing.StartCaptureAcc(accCaptureTime, _linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result> StopCaptureAcc(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.Capturing.StopCaptureAcc(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public async Task<Result<List<AccResult>>> UploadAccData(string logDir, CancellationToken cancellationToken)
    {
        Result<List<AccResult>> result = await _connectionManager
           .Get(true)
           .OnSuccess(cm => cm.Capturing.UploadAccData(_linkCancellationToken.Get(cancellationToken).Token))
           .ConfigureAwait(false);

        // A failed upload returns here, before the exporter or writer is built, so this method
        // writes no file for it.
        if (result.IsFailure)
        {
            return result;
        }

        var accExport = new AccelerometerExport(_currentDevice.FmType, _currentDevice.Imei, logDir);
        var writer = new TextFileWriter(new FileInfo(accExport.LogPath));

        foreach (AccResult item in result.Value)
        {
            DateTime time = item.DateTime;
            // Timestamps are built here: each sample adds 40 to count, and each 1000 rolls over
            // into one second, giving 25 lines per second. From 10:00:00 the lines read :0000,
            // :0040 … :0960; then count hits 1000, time becomes 10:00:01 and count drops to 0.
            // Both restart from each item's DateTime.
            var count = 0;
            foreach (AccCoordinate coordinate in item.AccCoordinates)
            {
                writer.Write($"{time:yyyy-MM-dd HH:mm:ss}:{count:0000};{coordinate.X};{coordinate.Y};{coordinate.Z}");
                writer.Write(Environment.NewLine);
                count += 40;

                if (count >= 1000)
                {
                    time = time.AddSeconds(1);
                    count -= 1000;
                }
            }
        }

        // Save is called once after all items, so with an empty Value list it still runs with no
        // lines written.
        writer.Save();

        return result;
    }

    /// <summary>
    /// Here the linked token is built before Get(true) is chained, so _linkCancellationToken.Get
    /// runs on every call, whatever Get(true) returns.
    /// </summary>
    public Task<Result<RecordCaptureInfo>> CaptureRecords(Func<RecordReadStatus, CancellationToken, Task> onRecordReadProgressed, bool thenRemove,
        CancellationToken cancellationToken)
    {
        CancellationToken linkedToken = _linkCancellationToken.Get(cancellationToken).Token;
        return _connectionManager
            .Get(true)
            .OnSuccess(cm => cm.Capturing.CaptureRecords(onRecordReadProgressed, thenRemove, _currentDevice.Imei, linkedToken));
    }
}
