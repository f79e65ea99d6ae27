/*
 * Exposes one shared DummyLoggerFactory, created once by the static initializer; every Provide
 * call returns that same instance.
 */
namespace Configurator.Logging.Base;
public static class DummyLoggerFactoryProvider
{
    private static readonly ILoggerFactory LoggerFactory = new DummyLoggerFactory();
    
    public static ILoggerFactory Provide()
    {
        return LoggerFactory;
    }
}
