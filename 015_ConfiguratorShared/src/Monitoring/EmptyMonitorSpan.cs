namespace Configurator.Shared.Monitoring;

/// <summary>
/// For the <see cref="EmptyMonitor"/>. Empty implementation of the <see cref="IRequestMonitorSpan"/> interface.
/// </summary>
/// <remarks>
/// The class is a singleton. The single instance is stored in the <see cref="Instance"/> field.
/// </remarks>
internal sealed class EmptyMonitorSpan : IRequestMonitorSpan
{
    /// <summary>
    /// The only instance of the <see cref="EmptyMonitorSpan"/> class.
    /// </summary>
    public static readonly EmptyMonitorSpan Instance = new EmptyMonitorSpan();

    /// <inheritdoc cref="IDisposable.Dispose"/>
    public void Dispose() { }

    /// <inheritdoc cref="IRequestMonitorSpanStarter.StartSpan"/>
    public IRequestMonitorSpan StartSpan(string spanName) => Instance;

    /// <inheritdoc cref="IRequestMonitorSpan.Complete"/>
    public void Complete() { }

    /// <inheritdoc cref="IRequestMonitorSpan.CompleteWith{TResult}"/>
    public TResult CompleteWith<TResult>(TResult result) => result;
}
