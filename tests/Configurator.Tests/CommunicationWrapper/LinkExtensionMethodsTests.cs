using System.Buffers;
using System.Text;
using System.Text.RegularExpressions;
using CommunicationWrapper.LinkExtensionMethods;
using Xunit;

namespace Configurator.Tests.CommunicationWrapper;

public class LinkExtensionMethodsTests
{
    [Fact]
    public async Task ReadUntil_returns_everything_up_to_an_end_that_arrives_split()
    {
        var link = new PipeLink();
        // The read starts before any data. The lone "\r" in the first feed must not end it,
        // because the end "OK\r" arrives split.
        var read = link.ReadUntilAsync("OK\r"u8.ToArray(), TimeSpan.FromSeconds(5), CancellationToken.None);
        await link.Feed("cfg_info:fw:1\rO"u8.ToArray());
        await link.Feed("K\r"u8.ToArray());

        // The result includes the end bytes themselves.
        Assert.Equal("cfg_info:fw:1\rOK\r", Encoding.ASCII.GetString((await read)!));
    }

    [Fact]
    public async Task Execute_writes_the_command_and_matches_the_reply_across_reads()
    {
        var link = new PipeLink();
        // The command is written first. The regex can only match once the second feed completes
        // "03.28".
        var execute = link.ExecuteAsync("getver\r", new Regex(@"Ver:(\d+)\.(\d+)"), 5000, CancellationToken.None);
        await link.Feed("Ver:03."u8.ToArray());
        await link.Feed("28 ok"u8.ToArray());

        var match = await execute;
        Assert.Equal("28", match!.Groups[2].Value);
        Assert.Equal("getver\r", Encoding.ASCII.GetString((await link.Sent.ReadAsync()).Buffer.ToArray()));
    }

    [Fact]
    public async Task WaitFor_sees_the_awaited_bytes_arrive_among_others()
    {
        var link = new PipeLink();
        var wait = link.WaitForAsync("READY"u8.ToArray(), TimeSpan.FromSeconds(5), CancellationToken.None);
        // "READY" is split across the feeds and preceded by other bytes.
        await link.Feed("boot...RE"u8.ToArray());
        await link.Feed("ADY\r"u8.ToArray());

        Assert.True(await wait);
    }

    /// <summary>
    /// The test timeout stops the run if a read never honours its own timeout.
    /// </summary>
    [Fact(Timeout = 10000)]
    public async Task Reads_that_time_out_give_their_failure_values()
    {
        var link = new PipeLink();
        // Bytes with no end are fed, so each read below waits its 50 ms and fails.
        await link.Feed("no end"u8.ToArray());

        // Failure values: ReadUntil and ReadRegex give null, and WaitFor gives false.
        Assert.Null(await link.ReadUntilAsync((byte)'\n', TimeSpan.FromMilliseconds(50), CancellationToken.None));
        Assert.Null(await link.ReadRegexAsync(new Regex("never"), 50));
        Assert.False(await link.WaitForAsync("never"u8.ToArray(), TimeSpan.FromMilliseconds(50), CancellationToken.None));
    }
}
