/*
 * Holds one setting, a timeout in seconds for stopping the application host, defaulting to 60.
 */
namespace Configurator.Core.Options
{
    public class AppLifetimeOptions
    {
        public int TimeoutToStopApplicationHostInSeconds { get; set; } = 60;
    }
}
