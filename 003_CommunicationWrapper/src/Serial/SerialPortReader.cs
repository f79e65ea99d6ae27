/*
 * Turns a serial port's BaseStream into responses in three ways. It can read until a given byte
 * tail arrives or the line goes quiet, read a framed message whose 12-byte header carries the body
 * length, or read a requested count under a time limit. Tail-based reads gather into a single
 * 1048576-byte buffer owned by the instance, so two overlapping calls on the same reader would
 * write into the same bytes. Every low-level read in the framed and count-based paths goes through
 * TryReadWithTimeoutAsync, which turns an IOException into zero bytes. Failures are logged and
 * reported as Response.Empty or -1 rather than thrown.
 */
using System.IO.Ports;
using Configurator.Base.Communication;
using Configurator.Base.Converters;
using Configurator.Base.Functional;
using Configurator.Logging.Base;
using Configurator.Base.Asynchronous;
using System.Threading.Tasks;
using System.Threading;
using System;
using System.IO;
using Communication.Base;

namespace CommunicationWrapper.Serial
{
    internal sealed class SerialPortReader
    {
        /// <summary>
        /// Default limit in milliseconds for each single stream read in the count-based and framed
        /// reads.
        /// </summary>
        private const int ReadTimeoutMs = 10000;

        private readonly ILogger _logger;
        private readonly byte[] _readBuffer = new byte[1048576];

        public SerialPortReader(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.GetLogger<SerialPortReader>(this);
        }

        /// <summary>
        /// Each pass starts one stream read into the free part of the buffer and races it against a
        /// 200 ms delay. With an expected end the delay changes nothing: the read is awaited
        /// anyway, and the last expectedEnd.Length bytes gathered are then compared with it.
        /// Without one, a pass where the delay finishes first ends the read. Example: the device
        /// sends 50 bytes, then 30, then nothing; the passes return 50 and 30, the third pass hits
        /// the delay, and the response holds 80 bytes.
        /// </summary>
        public async Task<Maybe<Response>> ReadAsync(SerialPort serialPort, byte[] expectedEnd, CancellationToken cancellationToken)
        {
            var offset = 0;
            var stream = serialPort.BaseStream;
            var port = serialPort.PortName;
            var expectedLen = expectedEnd?.Length ?? 0;
            // Linked to the caller's token so the silence branch can cancel the pending stream
            // read without cancelling the caller.
            using var readCancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    var waitTask = Task.Delay(200, cancellationToken);
                    var resultTask = stream.ReadAsync(_readBuffer, offset, _readBuffer.Length - offset, readCancellation.Token);

                    /*
                     * Two tasks will run in parallel:
                     * - IO read operation asynchronously. If cancel is requested while reading, read operation will be cancelled.
                     * - delay (similar idea as timeout, but somehwat "softer"). If cancel is requested while delaying, TaskCanceledException will be thrown.
                     *
                     * WhenAny waits for any of task to complete/cancel.
                     */
                    await Task.WhenAny(resultTask, waitTask).ConfigureAwait(false);

                    /* Delay task got complete/cancel.
                     * If caller wanted to read until timeout expires (he didn't specify end bytes), then exit reading, because there is nothing more to read.
                     */
                    if (waitTask.IsCompleted && expectedLen == 0)
                    {
                        readCancellation.Cancel();
                        // The read is awaited once cancelled, so bytes it already took are kept
                        // and it takes none after this call.
                        try
                        {
                            offset += await resultTask.ConfigureAwait(false);
                        }
                        catch (OperationCanceledException)
                        {
                        }

                        _logger.Debug(() => $"End of data. Reading completed. Got {offset} bytes.");
                        break;
                    }

                    offset += await resultTask.ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    // Any error, including the stream read being cancelled through the caller's
                    // token, gives Response.Empty.
                    _logger.Error($"({port}) Error while reading: {exception}");
                    return (Maybe<Response>)Response.Empty;
                }

                // Example: a two-byte expectedEnd with offset 10 compares buffer indexes 8 and 9;
                // the length check keeps startIdx from going negative.
                var matchAchieved = expectedLen != 0 && offset >= expectedLen && IsMatchAchieved(offset, expectedLen, expectedEnd);

                if (matchAchieved)
                    break;
            }

            // A caller cancellation discards everything gathered, even a matched tail, and returns
            // Response.Empty.
            if (cancellationToken.IsCancellationRequested)
            {
                _logger.Error($"({port}) Failed to read. Reason : Timeout");
                return (Maybe<Response>)Response.Empty;
            }

            // The shared buffer is copied out so the response stays intact after the next read
            // reuses the buffer.
            var response = new byte[offset];
            Buffer.BlockCopy(_readBuffer, 0, response, 0, offset);
            _logger.Debug(() => $"Port {port} - received {response.Length} bytes.");
            return (Maybe<Response>)new Response(response);
        }

        /// <summary>
        /// Reads the 12-byte header, checks its protocol and request id fields, then reads a body
        /// of the size the header gives plus two more bytes. Example: header bytes 10 and 11 of
        /// 0x00 0x05 give length 5, a 7-byte body and a 19-byte response.
        /// </summary>
        public async Task<Maybe<Response>> ReadAsync(SerialPort serialPort, byte[] protocolId, byte[] requestId, CancellationToken cancellationToken)
        {
            try
            {
                var protocolHeader = new byte[12];
                await ReadAdvancedAsync(serialPort.BaseStream, protocolHeader, 0, protocolHeader.Length, cancellationToken).ConfigureAwait(false);

                if (!ValidateProtocolHeader(serialPort, protocolId, requestId, protocolHeader, cancellationToken))
                    return (Maybe<Response>)Response.Empty;

                var lengthVal = new byte[2];
                Buffer.BlockCopy(protocolHeader, 10, lengthVal, 0, lengthVal.Length);
                // Big-endian, so byte 10 is the high byte; lengths range from 0 to 65535.
                var length = EndianBitConverter.Big.ToUInt16(lengthVal, 0);

                var body = new byte[length + 2];
                await ReadAdvancedAsync(serialPort.BaseStream, body, 0, body.Length, cancellationToken).ConfigureAwait(false);

                // ReadAdvancedAsync stops early on cancellation with a partly filled body, and
                // this check keeps such a body from being returned.
                if (cancellationToken.IsCancellationRequested)
                {
                    _logger.Error($"Failed to read from : {serialPort.PortName}. Reason : Timeout");
                    return (Maybe<Response>)Response.Empty;
                }

                var response = new byte[protocolHeader.Length + body.Length];
                Buffer.BlockCopy(protocolHeader, 0, response, 0, protocolHeader.Length);
                Buffer.BlockCopy(body, 0, response, 12, body.Length);
                _logger.Debug(() => $"Port {serialPort.PortName} - received {response.Length} bytes.");

                return (Maybe<Response>)new Response(response);
            }
            catch (TimeoutException)
            {
                _logger.Error($"Failed to read from : {serialPort.PortName}. Reason : Timeout");
            }
            catch (Exception exception)
            {
                _logger.Error($"Failed to read from : {serialPort.PortName}. Reason : {exception.Message}");
            }

            return (Maybe<Response>)Response.Empty;
        }

        public Task<int> ReadAsync(SerialPort port, byte[] array, int offset, int count, CancellationToken cancellationToken)
        {
            return ReadAsync(port, array, offset, count, ReadTimeoutMs, cancellationToken);
        }

        /// <summary>
        /// Returns -1 when the port is null or closed or when the read throws. It returns 0 when
        /// the stream raised IOException, and otherwise the bytes read, which may be fewer than
        /// count.
        /// </summary>
        public async Task<int> ReadAsync(SerialPort port, byte[] array, int offset, int count, int timeoutMs, CancellationToken cancellationToken)
        {
            if (port == null || !port.IsOpen)
                return -1;

            try
            {
                var bytesRead = await TryReadWithTimeoutAsync(port.BaseStream, array, offset, count, timeoutMs, cancellationToken);

                if (bytesRead > 0)
                {
                    _logger.Trace(() => LogFormatting.FormatForLog(array, offset, bytesRead));
                }

                return bytesRead;
            }
            catch (Exception exception)
            {
                _logger.Error($"Failed to read from : {port.PortName}. Reason : {exception}");
                return -1;
            }
        }

        /// <summary>
        /// Runs one stream read through TaskRunnerWithTimeout with the given limit. An IOException
        /// is logged and reported as zero bytes read, so callers cannot tell it apart from an empty
        /// read.
        /// </summary>
        private async Task<int> TryReadWithTimeoutAsync(Stream stream, byte[] array, int offset, int count, int timeoutMs, CancellationToken ct)
        {
            var task = new TaskRunnerWithTimeout(timeoutMs);

            try
            {
                return await task.RunAsync(
                    async token => await stream.ReadAsync(array.AsMemory(offset, count), token),
                    ct);
            }
            catch (IOException ioException)
            {
                _logger.Warn("Try read with timeout call failed with IoException");
                _logger.Error(ioException);
                return 0;
            }
        }

        /// <summary>
        /// Compares the last expectedLen bytes written to the shared buffer with expectedEnd; the
        /// caller ensures offset is at least expectedLen.
        /// </summary>
        private bool IsMatchAchieved(int offset, int expectedLen, byte[] expectedEnd)
        {
            if (expectedEnd == null)
                return true;

            var startIdx = offset - expectedLen;
            for (int i = 0; i < expectedLen; ++i)
            {
                if (expectedEnd[i] != _readBuffer[startIdx + i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps reading into the rest of buffer until count bytes arrive or cancellation is
        /// requested, and returns how many arrived. A pass that yields zero, such as after an
        /// IOException, simply starts another read with a fresh 10000 ms limit.
        /// </summary>
        private async Task<int> ReadAdvancedAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            var recivedBytesCount = 0;
            while (!cancellationToken.IsCancellationRequested && recivedBytesCount < count)
            {
                recivedBytesCount += await TryReadWithTimeoutAsync(stream, buffer, offset + recivedBytesCount, count - recivedBytesCount, ReadTimeoutMs, cancellationToken).ConfigureAwait(false);
            }

            return recivedBytesCount;
        }

        /// <summary>
        /// Fails on cancellation first, so a header left partly filled by a cancelled read is never
        /// compared. Otherwise protocolId is matched from index 0 and requestId from index 4, and
        /// on a mismatch the four bytes found at that place are logged.
        /// </summary>
        private bool ValidateProtocolHeader(SerialPort serialPort, byte[] protocolId, byte[] requestId, byte[] protocolHeader, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                _logger.Error($"Failed to read from : {serialPort.PortName}. Reason : Timeout");
                return false;
            }

           
            if (!Helpers.CompareSequence(protocolHeader, protocolId, offset: 0))
            {
                var protocolHeaderKindCode = new byte[4];
                Buffer.BlockCopy(protocolHeader, 0, protocolHeaderKindCode, 0, 4);
                _logger.Error($"Invalid response from device. Protocol header contains invalid protocol Id. Protocol header: {BitConverter.ToString(protocolHeader)}, expected protocol Id: {BitConverter.ToString(protocolId)}, received protocol Id: {BitConverter.ToString(protocolHeaderKindCode)}");
                return false;
            }

            if (!Helpers.CompareSequence(protocolHeader, requestId, offset: 4))
            {
                var protocolHeaderCommandId = new byte[4];
                Buffer.BlockCopy(protocolHeader, 4, protocolHeaderCommandId, 0, 4);
                _logger.Error($"Invalid response from device. Protocol header contains invalid protocol Id. Protocol header: {BitConverter.ToString(protocolHeader)}, expected protocol Id: {BitConverter.ToString(requestId)}, received protocol Id: {BitConverter.ToString(protocolHeaderCommandId)}");
                return false;
            }

            return true;
        }
    }
}
