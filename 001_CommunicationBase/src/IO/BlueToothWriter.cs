/*
 * Writes bytes to a Bluetooth client's stream and reports the outcome as a Result or bool, logging
 * exceptions instead of throwing them. The Fmb variants first drain any unread incoming bytes, so
 * a read after the write starts at the reply to this command. WriteAsync sends without draining.
 */
using System.Buffers;
using Configurator.Base.Communication.Commands;
using Configurator.Logging.Base;
using Configurator.Shared.Web;
using InTheHand.Net.Sockets;
using Configurator.Base.Utils;

namespace Communication.Base.IO
{
    internal class BlueToothWriter
    {
        private readonly ILogger _logger;

        public BlueToothWriter(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.GetLogger<BlueToothWriter>(this);
        }

        public async Task<Result> FmbWriteAsync(BluetoothClient client, ICommand command, CancellationToken ct)
        {
            return await WriteAsync(client, command.Bytes, true, ct);
        }

        public async Task<bool> FmbWriteAsync(BluetoothClient client, byte[] array, int offset, int count,
            CancellationToken ct)
        {
            return (await WriteAsync(client, array.AsMemory(offset, count), true, ct)).IsSuccess;
        }

        public async Task<bool> WriteAsync(BluetoothClient client, ReadOnlyMemory<byte> bytes, CancellationToken ct)
        {
            return (await WriteAsync(client, bytes, false, ct)).IsSuccess;
        }

        private async Task<Result> WriteAsync(BluetoothClient client, ReadOnlyMemory<byte> bytes,
            bool discardInBufferBeforeWrite, CancellationToken ct)
        {
            try
            {
                _logger.Trace(() => LogFormatHelpersMem.CommandToTraceString(bytes));

                var stream = client.GetStream();
                // Drains in chunks the size of the rented buffer (at least 1024 bytes) until
                // DataAvailable is false; those bytes are thrown away.
                if (discardInBufferBeforeWrite && stream.DataAvailable)
                {
                    using var rentMemory = MemoryPool<byte>.Shared.Rent(1024);
                    while (stream.DataAvailable)
                    {
                        stream.Read(rentMemory.Memory.Span);
                    }
                }

                await stream.WriteAsync(bytes, ct);
                return Result.Ok();
            }
            catch (Exception e)
            {
                // Any failure, such as a closed stream, becomes a failed Result carrying the
                // exception message.
                _logger.Error(e, "Error while writing.");
                return Result.Fail(e.Message);
            }
        }
    }
}
