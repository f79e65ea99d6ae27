using Sentry;

namespace Configurator.Shared.Monitoring;

/// <summary>
/// Monitors requests and sends them to <see href="https://sentry.io/">Sentry</see> obtaining the <see cref="IHub"/> instance via the DI mechanism.
/// </summary>
public class SentryMonitor(IHub sentryHub) : IRequestMonitor
{
    private readonly IHub _sentryHub = sentryHub;

    /// <inheritdoc cref="IRequestMonitorSpanStarter.StartSpan"/>
    public IRequestMonitorSpan StartSpan(string spanName)
    {
        // Nests under the span active on the hub if there is one. Otherwise it starts a new
        // transaction that uses spanName as both name and operation.
        var currentSpan = _sentryHub.GetSpan();
        var span = currentSpan is not null
            ? currentSpan.StartChild(spanName)
            : _sentryHub.StartTransaction(name: spanName, operation: spanName);
        return new SentryMonitorSpan(span);
    }
}
