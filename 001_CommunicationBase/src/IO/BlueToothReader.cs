/*
 * Reads responses from a Bluetooth client's stream in three ways. One accumulates into a single 1
 * MiB buffer until the data ends with a given byte sequence or stops arriving. Another reads a
 * 12-byte header and then the body length it announces. The third does one raw read into a
 * caller's array. The expected-end path polls with WaitForData when no end marker is given, and
 * the header path relies on ReadAdvancedAsync to fill fixed-size arrays. Each stream read runs
 * with CancellationToken.None, so cancellation is only noticed between reads, and failures come
 * back as an empty Maybe or -1 after being logged.
 */
using System.Buffers;
using System.Net.Sockets;
using Configurator.Base.Communication;
using Configurator.Base.Converters;
using Configurator.Base.Functional;
using Configurator.Logging.Base;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using InTheHand.Net.Sockets;
using System.Diagnostics;
using Configurator.Base;

namespace Communication.Base.IO
{
    internal sealed class BlueToothReader
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Reused by every expected-end read of this instance, so one reply can hold at most
        /// 1,048,576 bytes and concurrent calls on the same reader would write into the same
        /// memory.
        /// </summary>
        private readonly byte[] _readBuffer = new byte[1024 * 1024];

        public BlueToothReader(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.GetLogger<BlueToothReader>(this);
        }

        public async Task<Maybe<Response>> ReadAsync(BluetoothClient client, byte[] expectedEnd, CancellationToken ct)
        {
            // offset counts the bytes gathered so far; each read appends after them, so the slice
            // handed to the stream shrinks until the buffer is full.
            var offset = 0;
            var stream = client.GetStream();
            while (!ct.IsCancellationRequested)
            {
                var read = await stream.ReadAsync(_readBuffer.AsMemory().Slice(offset, _readBuffer.Length - offset),
                    CancellationToken.None);
                offset += read;
                if (read == 0)
                {
                    // The end of the stream or a full buffer: an expected end can no longer come.
                    if (expectedEnd is { Length: > 0 })
                    {
                        return default;
                    }

                    break;
                }

                // With no end marker a reply has no known end, so reading continues while
                // WaitForData sees new data within about a second, and whatever was gathered is
                // returned once data stops.
                if (expectedEnd is null || expectedEnd.Length == 0)
                {
                    var result = await WaitForData(stream, ct);
                    if (result.IsFailure)
                    {
                        break;
                    }

                    continue;
                }

                // Checked after every read against all gathered data, so a marker split across two
                // reads still matches.
                if (IsMatch(expectedEnd, offset))
                {
                    break;
                }
            }

            // A cancelled read logs a timeout and returns nothing, discarding any bytes already
            // gathered.
            if (ct.IsCancellationRequested)
            {
                _logger.Error($"Failed to read from Bluetooth connection. Reason : Timeout");
                return default;
            }

            // Copied out because _readBuffer is overwritten by the next call.
            var response = new byte[offset];
            Buffer.BlockCopy(_readBuffer, 0, response, 0, offset);
            _logger.Debug(() => $"Received {offset} bytes.");
            _logger.Trace(() => response.FormatForLog());

            return new Response(response);
        }

        /// <summary>
        /// Reads a response whose header matches the given protocol and request ids
        /// </summary>
        /// <param name="protocolId">Indicates the ID of the protocol</param>
        /// <param name="requestId">Unique id that identifies request</param>
        /// <param name="ct">Cancelation token</param>
        public async Task<Maybe<Response>> ReadAsync(BluetoothClient client, byte[] protocolId, byte[] requestId,
            CancellationToken ct)
        {
            try
            {
                // Header layout used below: protocolId is checked at index 0, requestId at index
                // 4, and bytes 10 and 11 hold the big-endian body length.
                var protocolHeader = new byte[12];
                await ReadAdvancedAsync(client.GetStream(), protocolHeader, 0, protocolHeader.Length, ct);

                // ReadAdvancedAsync returns early on cancellation with a partly filled header,
                // which must not be parsed.
                if (ct.IsCancellationRequested)
                {
                    return default;
                }

                if (!Helpers.CompareSequence(protocolHeader, protocolId, 0))
                {
                    return default;
                }

                if (!Helpers.CompareSequence(protocolHeader, requestId, 4))
                {
                    return default;
                }

                var bodyLenBytes = new byte[2];
                Buffer.BlockCopy(protocolHeader, 10, bodyLenBytes, 0, bodyLenBytes.Length);
                // Example: bytes 10 and 11 of 0x01 0x02 give a length of 258.
                var destLength = EndianBitConverter.Big.ToUInt16(bodyLenBytes, 0);

                // The body read is two bytes longer than the length field states; a length of 5
                // gives a 7-byte body and a 19-byte response.
                var body = new byte[destLength + 2];
                await ReadAdvancedAsync(client.GetStream(), body, 0, body.Length, ct);

                if (ct.IsCancellationRequested)
                {
                    return default;
                }


                var response = new byte[protocolHeader.Length + body.Length];
                Buffer.BlockCopy(protocolHeader, 0, response, 0, protocolHeader.Length);
                Buffer.BlockCopy(body, 0, response, protocolHeader.Length, body.Length);

                _logger.Trace(() => response.FormatForLog());

                return new Response(response);
            }
            catch (TimeoutException)
            {
                _logger.Error($"Failed to read from : {client.Client?.RemoteEndPoint}. Reason : Timeout");
            }
            catch (Exception ex)
            {
                // End of stream and other read errors rethrown by ReadAdvancedAsync end up here,
                // so the caller only sees an empty result.
                _logger.Error($"Failed to read from : {client.Client?.RemoteEndPoint}. Reason : {ex.Message}");
            }


            return default;
        }

        /// <summary>
        /// Performs one read only, so the result may be fewer than count bytes, 0 at end of stream,
        /// or -1 if the read threw.
        /// </summary>
        public async Task<int> ReadAsync(BluetoothClient client, byte[] array, int offset, int count,
            CancellationToken ct)
        {
            try
            {
                var retVal = await client.GetStream().ReadAsync(array.AsMemory(offset, count), CancellationToken.None);
                // ReSharper disable once PossibleInvalidOperationException
                var readBytes = retVal.ToResult().Value;
                if (readBytes > 0)
                {
                    // Logs just the bytes this read filled, not the whole array.
                    _logger.Trace(() => array.FormatForLog(offset, readBytes));
                }

                return retVal;
            }
            catch (Exception ex)
            {
                _logger.Warn(ex, "Error while reading.");
                return -1;
            }
        }

        /// <summary>
        /// Compares the last expectedEnd.Length gathered bytes with the marker. Example: marker
        /// {0x0D, 0x0A} with offset 6 compares buffer[4] and buffer[5]; with offset 1 it returns
        /// false at once.
        /// </summary>
        private bool IsMatch(byte[] expectedEnd, int offset)
        {
            if (offset < expectedEnd.Length)
            {
                return false;
            }

            var startIndex = offset - expectedEnd.Length;
            for (int i = 0; i < expectedEnd.Length; i++)
            {
                if (expectedEnd[i] != _readBuffer[startIndex + i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Repeats reads until count bytes arrive or ct is cancelled. Exceptions, including end of
        /// stream, are logged and rethrown. Returns the bytes actually read, which can be fewer after cancellation.
        /// </summary>
        private async Task<int> ReadAdvancedAsync(Stream stream, byte[] buffer, int offset, int count,
            CancellationToken ct)
        {
            var read = 0;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    var bytesRead =
                        await stream.ReadAsync(buffer.AsMemory(offset, count), CancellationToken.None);

                    // A zero-byte read means the peer closed the stream; throwing keeps the loop
                    // from spinning on it forever.
                    if (bytesRead == 0)
                    {
                        throw new EndOfStreamException();
                    }

                    // Example: count 12 and a first read of 5 leave offset 5 and count 7 for the
                    // next read.
                    read += bytesRead;
                    offset += bytesRead;
                    count -= bytesRead;

                    if (count == 0)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Warn(ex, "Error while reading.");
                    throw;
                }
            }

            return read;
        }

        /// <summary>
        /// Polls DataAvailable every 100 ms until data appears or more than 1000 ms have passed, so
        /// roughly ten checks. Task.Delay throws if ct is cancelled, rather than returning a
        /// failure.
        /// </summary>
        public async Task<Result> WaitForData(NetworkStream? stream, CancellationToken ct)
        {
            if (stream == null)
            {
                _logger.Error("No data available.");
                return Result.Fail(Resources.NoDataAvailable);
            }

            var sw = Stopwatch.StartNew();
            do
            {
                await Task.Delay(100, ct);

                if (stream.DataAvailable)
                {
                    return Result.Ok();
                }
            } while (sw.ElapsedMilliseconds <= 1000);

            _logger.Error("No data available.");
            return Result.Fail(Resources.NoDataAvailable);
        }
    }
}
