// Stands in for the debug port of a tracker of the family whose ports the debug terminal tracks
// (FmpFotaUpdates), on a pseudo-terminal of its own: asked for its build (a bare
// message 0 packet), it answers the build header, and from then on sends a debug packet a second
// in the layout Communication.Debug reads (0x05 0x5D, message id, length, UInt32 arguments, all
// little-endian), whose arguments are the tracker's uptime and the packets sent so far.
using System.Buffers.Binary;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The build time the debug port reports with its build version, the firmware (info row 0).
    /// </summary>
    public string BuildTime { get; set; } = "2026-07-01 12:00:00";
}

public class DebugPort(TrackerState state)
{
    public const uint UptimeMessage = 1;
    private const int HeaderLength = 160;
    private static readonly byte[] HeaderRequest = Packet(0);
    private readonly DateTime _started = DateTime.UtcNow;
    private uint _sent;

    public bool Asked { get; private set; }

    /// <summary>
    /// Answers the build request with the build header; other bytes get no answer.
    /// </summary>
    public byte[] Receive(byte[] bytes)
    {
        if (bytes.AsSpan().IndexOf(HeaderRequest) < 0)
            return [];
        Asked = true;
        var header = Packet(0, new uint[(HeaderLength - HeaderRequest.Length) / sizeof(uint)]);
        Encoding.UTF8.GetBytes(state[0]).CopyTo(header, 64);
        Encoding.UTF8.GetBytes(state.BuildTime).CopyTo(header, 112);
        return header;
    }

    public byte[] Next() => Packet(UptimeMessage, (uint)(DateTime.UtcNow - _started).TotalSeconds, ++_sent);

    private static byte[] Packet(uint messageId, params uint[] args)
    {
        var packet = new byte[8 + sizeof(uint) * args.Length];
        packet[0] = 0x05;
        packet[1] = 0x5D;
        BinaryPrimitives.WriteUInt32LittleEndian(packet.AsSpan(2), messageId);
        BinaryPrimitives.WriteUInt16LittleEndian(packet.AsSpan(6), (ushort)packet.Length);
        for (var i = 0; i < args.Length; i++)
            BinaryPrimitives.WriteUInt32LittleEndian(packet.AsSpan(8 + sizeof(uint) * i), args[i]);
        return packet;
    }

    /// <summary>
    /// Plays the debug port on a pseudo-terminal of its own, linked at the path given, beside the
    /// tracker until the program ends. It holds the pair's master end, which tells whether the port
    /// is open: while it is closed nothing is sent, as a device's output is lost then, rather than
    /// kept for the next opening.
    /// </summary>
    public static void Start(string path, TrackerState state, Action<string> log)
    {
        var master = posix_openpt(ReadWrite | NoControllingTerminal);
        if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            throw new IOException($"No pseudo-terminal for the debug port (error {Marshal.GetLastPInvokeError()})");
        File.Delete(path);
        File.CreateSymbolicLink(path, Marshal.PtrToStringAnsi(ptsname(master))!);
        var input = new FileStream(new SafeFileHandle(master, true), FileAccess.Read, 0);
        var output = new FileStream(new SafeFileHandle(master, false), FileAccess.Write, 0);
        var port = new DebugPort(state);
        log($"debug port on {path}, build {state[0]} of {state.BuildTime}");
        void Send(byte[] bytes, string what)
        {
            try
            {
                lock (output)
                    output.Write(bytes);
                log($"debug -> {what}");
            }
            catch (IOException)
            {
                // Nothing has the port open.
            }
        }

        new Thread(() =>
        {
            var buffer = new byte[1024];
            while (true)
            {
                try
                {
                    var read = input.Read(buffer, 0, buffer.Length);
                    if (port.Receive(buffer[..read]) is { Length: > 0 } header)
                        Send(header, "build header");
                }
                catch (IOException)
                {
                    // Nothing has the port open: its reads fail until something does.
                    Thread.Sleep(100);
                }
            }
        }) { IsBackground = true }.Start();
        new Thread(() =>
        {
            while (true)
            {
                Thread.Sleep(1000);
                var master = new[] { new PollFd { Fd = input.SafeFileHandle.DangerousGetHandle().ToInt32() } };
                if (port.Asked && poll(master, 1, 0) >= 0 && (master[0].Revents & HangUp) == 0)
                    Send(port.Next(), $"message {UptimeMessage} ({port._sent} sent)");
            }
        }) { IsBackground = true }.Start();
    }

    private const int ReadWrite = 2, NoControllingTerminal = 0x100;
    private const short HangUp = 0x10;

    [StructLayout(LayoutKind.Sequential)]
    private struct PollFd
    {
        public int Fd;
        public short Events;
        public short Revents;
    }

    [DllImport("libc")]
    private static extern int poll([In, Out] PollFd[] fds, nuint count, int timeout);

    [DllImport("libc", SetLastError = true)]
    private static extern int posix_openpt(int flags);

    [DllImport("libc", SetLastError = true)]
    private static extern int grantpt(int fd);

    [DllImport("libc", SetLastError = true)]
    private static extern int unlockpt(int fd);

    [DllImport("libc")]
    private static extern IntPtr ptsname(int fd);
}
