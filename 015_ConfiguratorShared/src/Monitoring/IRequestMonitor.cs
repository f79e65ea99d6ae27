namespace Configurator.Shared.Monitoring;

/// <summary>
/// Times parts of a request as named spans.
/// </summary>
public interface IRequestMonitor : IRequestMonitorSpanStarter
{
}
