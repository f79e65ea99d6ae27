/*
 * Each GetLogger call ignores its argument and returns a new DummyLogger, never null.
 */
namespace Configurator.Logging.Base;

public class DummyLoggerFactory : ILoggerFactory
{
    public ILogger? GetLogger<T>(T loggingInstance) where T : notnull
    {
        return new DummyLogger();
    }

    public ILogger? GetLogger(string name) => new DummyLogger();
}
