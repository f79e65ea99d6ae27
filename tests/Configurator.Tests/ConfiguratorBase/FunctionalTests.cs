using Configurator.Base.Functional;
using Configurator.Shared.Web;
using Xunit;

namespace Configurator.Tests.ConfiguratorBase;

public class FunctionalTests
{
    [Fact]
    public async Task A_failure_is_carried_through_a_chain_and_its_delegates_are_skipped()
    {
        var ran = false;

        // Mapping to a plain value drops the title; ErrorTitle comes back null below. Chaining to
        // a Result keeps it.
        var mapped = Result.Fail<int>("Port busy.", "Busy").OnSuccess(v => { ran = true; return v + 1; });
        var chained = Result.Fail<int>("Port busy.", "Busy").OnSuccess(v => { ran = true; return Result.Ok(); });
        var awaited = await Task.FromResult(Result.Fail("Port busy.", "Busy")).OnSuccess(() => { ran = true; return Task.FromResult(Result.Ok()); });

        Assert.False(ran);
        Assert.Equal(("Port busy.", null), (mapped.Error, mapped.ErrorTitle));
        Assert.Equal(("Port busy.", "Busy"), (chained.Error, chained.ErrorTitle));
        Assert.Equal(("Port busy.", "Busy"), (awaited.Error, awaited.ErrorTitle));
        // Reading Value from a failure throws.
        Assert.Throws<InvalidOperationException>(() => mapped.Value);
    }

    [Fact]
    public void A_success_runs_the_chain_and_Ensure_or_Try_turn_it_into_a_failure()
    {
        // 2 × 3 = 6 passes the v > 5 check. An unmapped 2 fails it.
        Assert.Equal(6, Result.Ok(2).OnSuccess(v => v * 3).Ensure(v => v > 5, "Too small.").Value);
        Assert.Equal("Too small.", Result.Ok(2).Ensure(v => v > 5, "Too small.").Error);
        // The thrown exception is caught, and its message becomes Error.
        Assert.Equal("Boom", Result.Ok(2).Try<int, int>(_ => throw new InvalidOperationException("Boom")).Error);
    }

    [Fact]
    public void Combine_runs_every_item_and_joins_the_errors()
    {
        var seen = new List<int>();
        var items = Result.Ok<IEnumerable<int>>([1, 2, 3]);

        // Combine does not stop at the first failure. Errors are joined with " " in item order,
        // and item 2 succeeds, so only 1 and 3 appear.
        var combined = items.Combine(i => { seen.Add(i); return i == 2 ? Result.Ok() : Result.Fail($"Item {i} failed."); }, " ");

        Assert.Equal([1, 2, 3], seen);
        Assert.Equal("Item 1 failed. Item 3 failed.", combined.Error);
    }

    [Fact]
    public void An_empty_Maybe_becomes_a_failure_and_skips_its_selectors()
    {
        // null stands for a Maybe with no value here.
        Maybe<string> empty = null;

        Assert.True(empty.Select(s => { Assert.Fail("selector ran"); return s; }).HasNoValue);
        Assert.Equal("Not found.", empty.ToResult("Not found.").Error);
        // A string converts implicitly to a Maybe that holds it.
        Assert.Equal("FMB920", ((Maybe<string>)"FMB920").ToResult("Not found.").Value);
        Assert.Equal("none", empty.Unwrap("none"));
        // A failed Result mapped to a Maybe gives one with no value.
        Assert.True(Result.Fail<string>("Broken.").OnSuccess(s => (Maybe<string>)s).HasNoValue);
    }

    [Fact]
    public async Task ExecuteWithTimeout_fails_with_the_timeout_message_and_cancels_the_work()
    {
        CancellationToken seen = default;

        // The work waits on its token forever, so only the 50 ms timeout can end it. seen then
        // proves that the token was cancelled.
        var result = await ResultTimeoutExtension.ExecuteWithTimeout<int>(
            async token => { seen = token; await Task.Delay(Timeout.Infinite, token); return Result.Ok(1); },
            50, "Timed out.", CancellationToken.None);
        // This overload has no message and returns a Maybe, which is empty on timeout.
        var maybe = await ResultTimeoutExtension.ExecuteWithTimeout<string>(
            async token => { await Task.Delay(Timeout.Infinite, token); return "late"; }, 50, CancellationToken.None);

        Assert.Equal("Timed out.", result.Error);
        Assert.True(seen.IsCancellationRequested);
        Assert.True(maybe.HasNoValue);
    }
}
