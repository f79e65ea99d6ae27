/*
 * Writes bytes to an open serial port and reports the outcome as a Result or a bool, logging at
 * trace level. Every public method ends in the private WriteAsync, which checks the port and
 * discards its pending output, and its input when asked. It then flushes, writes and flushes the
 * base stream. Command writes and the offset/count overload ask for the input buffer to be
 * discarded; the plain memory overload does not.
 */
using Configurator.Base.Communication.Commands;
using Configurator.Base.Utils;
using Configurator.Logging.Base;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using System.IO.Ports;

namespace CommunicationWrapper.Serial
{
    class SerialPortWriter
    {
        private readonly ILogger _logger;
        public SerialPortWriter(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.GetLogger<SerialPortWriter>(this);
        }

        public Task<Result> FmbWriteAsync(SerialPort port, ICommand command, CancellationToken ct)
        {
            _logger.Trace(() => $"{port.PortName ?? "port is null!"}: Writing command {CommandToTraceString(command)}");
            return WriteAsync(port, command.Bytes, true, ct);
        }

        public async Task<bool> FmbWriteAsync(SerialPort port, byte[] array, int offset, int count,
            CancellationToken ct)
        {
            // offset + count - offset is just count, so the slice is count bytes starting at
            // offset. For example, offset 4 and count 10 cover indices 4 to 13.
            var result = await WriteAsync(port, array.AsMemory(offset, offset + count - offset), true, ct);
            if (result.IsSuccess)
            {
                // The bytes are logged only after a successful write.
                _logger.Trace(() => Communication.Base.LogFormatting.FormatForLog(array, offset, count));
                return true;
            }

            return false;
        }

        public async Task<bool> WriteAsync(SerialPort port, ReadOnlyMemory<byte> bytes, CancellationToken ct)
        {
            var result = await WriteAsync(port, bytes, false, ct);
            if (result.IsSuccess)
            {
                _logger.Trace(() => Configurator.Base.Utils.LogFormatHelpersMem.CommandToTraceString(bytes));
                return true;
            }

            return false;
        }

        private async Task<Result> WriteAsync(SerialPort? port, ReadOnlyMemory<byte> bytes,
            bool discardInBufferBeforeWrite, CancellationToken ct)
        {
            // A null or closed port gives a failed Result carrying a resource message rather than
            // an exception.
            if (port is null)
            {
                return Result.Fail(Resources.PortIsNull);
            }

            if (!port.IsOpen)
            {
                return Result.Fail(string.Format(Resources.PortIsNotOpenFmt0, port.PortName));
            }

            _logger.Trace(() => $"{port.PortName}: Writing {bytes.Length} bytes.");
            try
            {
                // Unsent bytes are dropped before sending; unread ones too when the caller asks, so
                // a later read sees only what arrived after this write.
                port.DiscardOutBuffer();
                if (discardInBufferBeforeWrite)
                {
                    port.DiscardInBuffer();
                }


                var stream = port.BaseStream;
                // Because of the flushes around the write, success is reported only after the
                // stream has been flushed with these bytes.
                await stream.FlushAsync(ct).ConfigureAwait(false);
                await stream.WriteAsync(bytes, ct).ConfigureAwait(false);
                await stream.FlushAsync(ct).ConfigureAwait(false);

                return Result.Ok();
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation through ct, is logged and returned as a
                // failed Result with the exception message.
                _logger.Error("{0}: Writing {1} bytes failed: {2}.", port.PortName, bytes.Length, ex);
                return Result.Fail(ex.Message);
            }
        }

        private static string CommandToTraceString(ICommand command)
        {
            return $"{command.GetType().Name} {LogFormatHelpers.CommandToTraceString(command.Bytes)}";
        }
    }
}
