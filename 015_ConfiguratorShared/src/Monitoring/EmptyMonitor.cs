namespace Configurator.Shared.Monitoring;

/// <summary>
/// For testing purposes only. Empty implementation of the <see cref="IRequestMonitor"/> interface.
/// </summary>
public sealed class EmptyMonitor : IRequestMonitor
{
    /// <inheritdoc cref="IRequestMonitorSpanStarter.StartSpan"/>
    public IRequestMonitorSpan StartSpan(string spanName) => EmptyMonitorSpan.Instance;
}
