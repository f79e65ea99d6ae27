using Sentry;

namespace Configurator.Shared.Monitoring;

/// <summary>
/// Implementation of the <see cref="IRequestMonitorSpan"/> interface for the <see cref="SentryMonitor"/>.
/// </summary>
public sealed class SentryMonitorSpan : IRequestMonitorSpan
{
    /// <summary>
    /// When this is null, every member does nothing and child spans are null too.
    /// </summary>
    private readonly ISpan? _sentrySpan;

    /// <inheritdoc cref="IRequestMonitor.StartSpan"/>
    public SentryMonitorSpan(ISpan? sentrySpan)
    {
        _sentrySpan = sentrySpan;
    }

    /// <summary>
    /// Completes the <see cref="_sentrySpan"/> with the <see cref="SpanStatus.InternalError"/> if it is not finished yet.
    /// </summary>
    public void Dispose()
    {
        // A span disposed without Complete is recorded as an internal error, so Complete must be
        // called first on the success path.
        if (_sentrySpan is not null && !_sentrySpan.IsFinished)
        {
            _sentrySpan.Finish(SpanStatus.InternalError);
        }
    }

    /// <inheritdoc cref="IRequestMonitorSpanStarter.StartSpan"/>
    public IRequestMonitorSpan StartSpan(string spanName)
        => new SentryMonitorSpan(_sentrySpan?.StartChild(spanName));

    /// <inheritdoc cref="IRequestMonitorSpan.Complete"/>
    public void Complete()
        => _sentrySpan?.Finish(SpanStatus.Ok);

    /// <inheritdoc cref="IRequestMonitorSpan.CompleteWith{TResult}"/>
    public TResult CompleteWith<TResult>(TResult result)
    {
        Complete();
        return result;
    }
}
