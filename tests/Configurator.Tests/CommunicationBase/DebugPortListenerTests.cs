using System.Buffers;
using System.Buffers.Binary;
using System.Text;
using Communication.Debug;
using Configurator.Tests.CommunicationWrapper;
using Xunit;

namespace Configurator.Tests.CommunicationBase;

public class DebugPortListenerTests
{
    /// <summary>
    /// Serves as both the table and its locator. It knows only message id 7, and it records which
    /// table info was asked for.
    /// </summary>
    private sealed class SpeedTable : IMessageTable, IMessageTableLocator
    {
        public MessageTableInfo? Located { get; private set; }

        public bool TryGetFormat(uint messageId, out string format)
        {
            // Any other id gives no format, so the listener has to dump that packet.
            format = messageId == 7 ? "Speed {0} km/h" : null;
            return format != null;
        }

        public Task<IMessageTable?> LocateAsync(MessageTableInfo tableInfo, CancellationToken ct)
        {
            Located = tableInfo;
            // Locating any table gives this same table back.
            return Task.FromResult<IMessageTable?>(this);
        }
    }

    /// <summary>
    /// Layout: marker bytes 05 5D, the message id as uint32 LE, the total length as uint16 LE, then
    /// each argument as uint32 LE. Packet(9) has no arguments and is 8 bytes,
    /// 05-5D-09-00-00-00-08-00, which is the dump expected below.
    /// </summary>
    private static byte[] Packet(uint messageId, params uint[] args)
    {
        var packet = new byte[8 + 4 * args.Length];
        packet[0] = 0x05;
        packet[1] = 0x5D;
        BinaryPrimitives.WriteUInt32LittleEndian(packet.AsSpan(2), messageId);
        BinaryPrimitives.WriteUInt16LittleEndian(packet.AsSpan(6), (ushort)packet.Length);
        for (var i = 0; i < args.Length; i++)
            BinaryPrimitives.WriteUInt32LittleEndian(packet.AsSpan(8 + 4 * i), args[i]);
        return packet;
    }

    private static (IDebugPortListener, List<string>) Listener(SpeedTable table)
    {
        // With this option, undecodable packets reach OnPacketReceived as a hex dump. The first
        // test expects that dump.
        var listener = DebugCommunicationFacade.CreateDebugPortListener(table, new DebugPortListenerOptions { ShowBinaryPacketDumpIfCantDecode = true });
        var messages = new List<string>();
        listener.OnPacketReceived += (_, packet) => messages.Add(packet.Message);
        return (listener, messages);
    }

    [Fact]
    public async Task Decodes_packets_by_the_table_passes_text_lines_and_dumps_what_it_cannot_decode()
    {
        var (listener, messages) = Listener(new SpeedTable());
        // The table has to be resolved before any bytes arrive, or id 7 could not be decoded.
        await listener.ResolveMessageTableAsync(new MessageTableInfo("03.28", "build", 0));

        byte[] bytes = [.. "boot ok\r\n"u8, .. Packet(7, 90), .. Packet(9)];
        // The text line is 9 bytes, so the cut at 12 falls 3 bytes into Packet(7, 90). The
        // listener has to hold the partial packet until the rest comes.
        listener.ReceiveBytes(bytes.AsSpan(0, 12));
        listener.ReceiveBytes(bytes.AsSpan(12));

        Assert.Equal(["boot ok\r\n", "Speed 90 km/h", "05-5D-09-00-00-00-08-00"], messages);
    }

    [Fact]
    public async Task Init_asks_the_device_for_its_build_and_resolves_that_table()
    {
        var table = new SpeedTable();
        var (listener, messages) = Listener(table);
        var link = new PipeLink();
        // 38 zero arguments make 8 + 152 = 160 bytes. The version string is copied in at offset 64
        // and the build at 112, and both fit inside the packet.
        var header = Packet(0, new uint[38]);
        Encoding.UTF8.GetBytes("03.28").CopyTo(header, 64);
        Encoding.UTF8.GetBytes("2024-05-01 10:00").CopyTo(header, 112);
        await link.Feed(header);

        // Init sends Packet(0) as its request, as the assertion on Sent below shows. It then reads
        // the header that was fed beforehand.
        await listener.InitAfterConnectedToPortAsync(link, CancellationToken.None);
        listener.ReceiveBytes(Packet(7, 5));

        Assert.Equal(Packet(0), (await link.Sent.ReadAsync()).Buffer.ToArray());
        Assert.Equal(new MessageTableInfo("03.28", "2024-05-01 10:00", 0), table.Located);
        Assert.Equal(["Speed 5 km/h"], messages);
    }
}
