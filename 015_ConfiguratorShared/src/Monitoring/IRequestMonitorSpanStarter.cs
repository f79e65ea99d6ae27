/*
 * Opens a named span; IRequestMonitorSpan also implements this, which allows nesting.
 */
namespace Configurator.Shared.Monitoring
{
    public interface IRequestMonitorSpanStarter
    {
        IRequestMonitorSpan StartSpan(string spanName);
    }
}
