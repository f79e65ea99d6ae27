/*
 * Obtains an ILogger from a non-null instance of any type or from a name; the result may be null.
 */
namespace Configurator.Logging.Base;

public interface ILoggerFactory
{
    ILogger? GetLogger<T>(T loggingInstance) where T : notnull;
    ILogger? GetLogger(string name);
}
