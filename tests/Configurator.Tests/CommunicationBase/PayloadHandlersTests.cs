using System.Collections.Concurrent;
using Communication.Base.Payload;
using Communication.Base.Protocol;
using Configurator.Tests.CommunicationWrapper;
using Xunit;

namespace Configurator.Tests.CommunicationBase;

public class PayloadHandlersTests
{
    [Fact]
    public async Task Listener_passes_on_the_payload_of_each_good_tms_frame_with_its_channel()
    {
        var link = new PipeLink();
        var received = new BlockingCollection<ReceivePayloadEventArgs>();
        // The listener reads the link itself and hands raw bytes to the TMS handler, which frames
        // them.
        using var listener = new LinkListener(link, handler => new TmsTransportProtocolHandler(handler));
        listener.OnPayloadReceived += (_, e) => received.Add(e);

        var text = TmsTransportProtocolHandler.CreateTmsPacket((byte)TMSChannel.Text, 1, TmsBits.NoBit, "OK"u8.ToArray());
        var corrupt = TmsTransportProtocolHandler.CreateTmsPacket((byte)TMSChannel.Proto, 2, TmsBits.Req, [1, 2, 3]);
        // Flipping the last byte makes the frame fail its check. It must be dropped without losing
        // sync for the next frame.
        corrupt[^1] ^= 0xFF;
        var proto = TmsTransportProtocolHandler.CreateTmsPacket((byte)TMSChannel.Proto, 3, TmsBits.Req, [4, 5]);
        // Noise comes ahead of the first frame. The last frame is split after 5 bytes across two
        // feeds.
        await link.Feed([.. "noise"u8, .. text, .. corrupt, .. proto[..5]]);
        await link.Feed(proto[5..]);

        // Payloads arrive from the listener's own loop, so each take waits up to 5 s.
        Assert.True(received.TryTake(out var first, 5000));
        Assert.True(received.TryTake(out var second, 5000));
        Assert.Equal((1, "OK"), (first.Channel, System.Text.Encoding.ASCII.GetString(first.PayloadBytes)));
        // 2 is TMSChannel.Proto as cast when the frame was made. The payload [4, 5] shows this is
        // the third frame, not the corrupt one.
        Assert.Equal(2, second.Channel);
        Assert.Equal([4, 5], second.PayloadBytes);
        // Nothing more arrives, so the corrupt frame produced no payload.
        Assert.False(received.TryTake(out _, 100));
    }

    [Fact]
    public async Task Switch_routes_by_channel_falls_back_to_the_default_and_reports_the_rest()
    {
        var got = new List<string>();
        var errors = new List<string>();
        var textHandler = new EventBasedPayloadHandler();
        var fallback = new EventBasedPayloadHandler();
        var failing = new EventBasedPayloadHandler();
        textHandler.OnPayloadReceived += (_, e) => got.Add($"text {e.Channel}");
        fallback.OnPayloadReceived += (_, e) => got.Add($"default {e.Channel}");
        failing.OnPayloadReceived += (_, _) => throw new InvalidOperationException();
        // Channel 1 goes to textHandler and channel 3 to the throwing handler. Every other channel
        // goes to fallback.
        var routed = new PerChannelSwitchPayloadHandler(fallback, errors.Add).SetChannelHandler(1, textHandler).SetChannelHandler(3, failing);

        await routed.ReceivePayloadAsync(1, [1], CancellationToken.None);
        await routed.ReceivePayloadAsync(2, [1], CancellationToken.None);
        // The handler's exception is passed to the error action instead of escaping
        // ReceivePayloadAsync.
        await routed.ReceivePayloadAsync(3, [1], CancellationToken.None);
        // With no default handler, a channel without a route is reported with its byte count and
        // channel.
        await new PerChannelSwitchPayloadHandler(reportErrorAction: errors.Add).ReceivePayloadAsync(4, [1, 2], CancellationToken.None);

        Assert.Equal(["text 1", "default 2"], got);
        Assert.Contains("channel 3", errors[0]);
        Assert.Contains("2 bytes message to channel 4", errors[^1]);
    }
}
