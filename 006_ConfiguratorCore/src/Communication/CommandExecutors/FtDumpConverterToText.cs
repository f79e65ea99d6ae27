/*
 * Converts a binary device log dump into a text file for connected FMXX4 devices. The constructor
 * splits the dump into chunks, then waits on Init. Init reads a header from the first chunk into a
 * MessageTableInfo and resolves the debug listener's message table with it. ParseAndSave needs
 * Init to have succeeded. It subscribes to the listener's packet event and feeds every later chunk
 * into the listener, collecting each decoded message in a StringBuilder. It then saves the text
 * beside the original file.
 */
using System.Buffers.Binary;
using System.Text;
using Communication.Base.Protocol;
using Communication.Debug;
using Configurator.Core.Portation;
using Configurator.Shared.Device;
using Configurator.Shared.Extensions;
using NLog;

namespace Configurator.Core.Communication.CommandExecutors
{
    public sealed class FtDumpConverterToText
    {
        /// <summary>
        /// Upper bound in bytes for one chunk. ParseFileBytes aborts the whole conversion if any
        /// data chunk is longer than 4096 bytes.
        /// </summary>
        private const int MaxChunkLength = 1024 * 4;


        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Two-byte delimiter given to the splitter; chunk boundaries depend only on where this
        /// sequence occurs in the dump.
        /// </summary>
        private static readonly byte[] MessageChunkPattern = new byte[] { 0x05, 0x5d };


        private readonly CurrentDevice _currentDevice;
        private readonly byte[][] _fileByteChunks;
        private readonly IFileStore _fileStore;
        private readonly IDebugPortListener _packetsListener;
        /// <summary>
        /// Becomes true only at the end of Init, after the header parsed and the message table
        /// resolved; ParseAndSave refuses to run while it is false.
        /// </summary>
        private bool _initSuccessful;
        /// <summary>
        /// Created only by a successful Init, so it is null whenever _initSuccessful is false.
        /// </summary>
        private StringBuilder _sb;

        public FtDumpConverterToText(IMessageTableLocator messageTableLocator, CurrentDevice currentDevice, IFileStore fileStore, byte[] fileBytes)
        {
            // Returning early leaves every field null; ParseAndSave then fails its DeviceSupported
            // check, because a null device is rejected.
            if (!DeviceSupported(currentDevice))
                return;

            _currentDevice = currentDevice;
            _fileStore = fileStore;
            _packetsListener = DebugCommunicationFacade.CreateDebugPortListener(
                messageTableLocator, new DebugPortListenerOptions { ShowBinaryPacketDumpIfCantDecode = true }
            );


            // The resulting array keeps the split pieces in their file order. Index 0 is the
            // header read by TryReadTableInfo, and the rest are data fed to the listener.
            _fileByteChunks = fileBytes.SplitNumberArrayByPattern(MessageChunkPattern)
                .Select((value, index) => new { value, index })
                .GroupBy(x => x.index / MaxChunkLength)
                .SelectMany(group => group.Select(x => x.value))
                .ToArray();

            // Blocks the constructor until the message table is resolved, so a converter is fully
            // initialised, or known to have failed, once construction returns.
            Init().GetAwaiter().GetResult();
        }

        public static bool DeviceSupported(CurrentDevice currentDevice)
        {
            return currentDevice != null && currentDevice.Connected &&
                currentDevice.DeviceFamily == Base.Device.DeviceFamily.FMXX4;
        }

        private async Task Init()
        {
            // At least two chunks are needed: the header plus one data chunk. A dump with no
            // delimiter therefore never initialises.
            if (_fileByteChunks.Length < 2)
            {
                Log.Trace("Not enough file byte chunk count");
                return;
            }

            var info = TryReadTableInfo(out var tableInfo);
            if (info == false || tableInfo == null)
            {
                Log.Error($"{nameof(Init)}() -> failed, cannot parse tableInfo from {nameof(_fileByteChunks)}[0]:" + BitConverter.ToString(_fileByteChunks[0]));
                return;
            }

            Log.Info($"{nameof(Init)}() -> Extracted TableInfo from first byte chunk -> BuildVersion: {tableInfo.Value.BuildVersion}, BuildTime: {tableInfo.Value.BuildTime}, CpuId: {tableInfo.Value.CpuId}");

            await _packetsListener.ResolveMessageTableAsync(tableInfo.Value);

            _sb = new StringBuilder();
            _initSuccessful = true;
        }

        public bool ParseAndSave(string fullPathToOriginalLogFile)
        {
            if (!DeviceSupported(_currentDevice))
            {
                Log.Trace("ParseAndSave() -> Converter not supports current device log converting to text.");
                return false;
            }

            if (!_initSuccessful)
            {
                Log.Warn("ParseAndSave() -> Converter initialization unsuccessful, parsing to text file not available.");
                return false;
            }

            // Subscribing before bytes are fed lets packets decoded during ReceiveBytes reach the
            // StringBuilder. The finally block removes the handler, so repeated calls do not stack
            // handlers.
            _packetsListener.OnPacketReceived += PacketsListenerOnPacketReceived;

            try
            {
                if (!ParseFileBytes())
                {
                    Log.Error($"ParseAndSave() -> parsing unsuccessfull");
                    return false;
                }

                // A successful parse that decoded no packets still returns false, and no empty
                // text file is written.
                if (_sb.Length == 0)
                {
                    Log.Warn("ParseAndSave() -> parsing result is empty");
                    return false;
                }

                // Keeps the directory and swaps the extension, so a dump at logs/dump.bin is saved
                // as logs/dump.txt.
                var txtFule = Path.Combine(
                    Path.GetDirectoryName(fullPathToOriginalLogFile),
                    Path.GetFileNameWithoutExtension(fullPathToOriginalLogFile) + ".txt");

                _fileStore.Save(txtFule, Encoding.UTF8.GetBytes(_sb.ToString()));

                return true;
            }
            catch (Exception e)
            {
                Log.Error(e, $"ParseAndSaveAsTextIfSupported({fullPathToOriginalLogFile})");
                return false;
            }
            finally
            {
                _packetsListener.OnPacketReceived -= PacketsListenerOnPacketReceived;
            }
        }

        private bool ParseFileBytes()
        {
            // Skips chunk 0 because it holds the header, not packet data.
            foreach (var chunk in _fileByteChunks[1..])
            {
                if (chunk.Length > MaxChunkLength)
                {
                    Log.Error($"{nameof(ParseFileBytes)} -> File length exceeds allowed ({MaxChunkLength})");
                    return false;
                }

                _packetsListener.ReceiveBytes(chunk);
            }

            return true;
        }

        private void PacketsListenerOnPacketReceived(IEventBasedProtocolHandler<DebugPacket> sender, DebugPacket packet)
        {
            // Gives every message exactly one line ending: "abc" gets Environment.NewLine
            // appended, while "abc\n" is kept as is.
            var message = packet.Message.EndsWith('\n') ? packet.Message : packet.Message + Environment.NewLine;
            _sb.Append(message);
        }


        /// <summary>
        /// Parses the header chunk. It needs at least 160 bytes and must be no shorter than the
        /// little-endian 16-bit length stored at bytes 6–7. The SDK version is read from bytes
        /// 64–111 and the build time from bytes 112–159, each as UTF-8 with trailing NULs trimmed.
        /// Both must be non-empty for a MessageTableInfo to be returned.
        /// </summary>
        private bool TryReadTableInfo(out MessageTableInfo? tableInfo)
        {
            tableInfo = null;

            if (_fileByteChunks == null || _fileByteChunks.Length < 1)
            {
                Log.Error($"{nameof(TryReadTableInfo)}( -> no bytes found to parse header");
                return false;
            }

            var data = new ReadOnlySpan<byte>(_fileByteChunks[0]);

            if (data.Length < 160)
            {
                Log.Error($"{nameof(TryReadTableInfo)}( -> header lenght so short ({data.Length}/160) ");
                return false;
            }

            var length = BinaryPrimitives.ReadUInt16LittleEndian(data.Slice(6, 2));
            // Example: bytes 6 and 7 equal to 0x2C 0x01 declare 300, so a 200-byte header chunk is
            // rejected even though it passes the 160-byte check.
            if (data.Length < length)
            {
                Log.Error($"{nameof(TryReadTableInfo)}() -> header length ({data.Length}) is les than declared ({length})");
                return false;
            }

            var offset = 64;
            var end = offset + 48;
            var sdkVersionBytes = data.Slice(offset, end - offset);

            offset = end;
            end += 48;
            var buildTimeBytes = data.Slice(offset, end - offset);

            var sdkVersion = Encoding.UTF8.GetString(sdkVersionBytes).TrimEnd('\0');
            var buildTime = Encoding.UTF8.GetString(buildTimeBytes).TrimEnd('\0');

            if (!string.IsNullOrEmpty(sdkVersion) && !string.IsNullOrEmpty(buildTime))
            {
                tableInfo = new MessageTableInfo(sdkVersion, buildTime, 0);
                return true;
            }

            Log.Error($"{nameof(TryReadTableInfo)}() -> parsing result invalid,  {nameof(sdkVersion)}: {sdkVersion}, {nameof(buildTime)}: {buildTime}");

            return false;
        }

    }
}
