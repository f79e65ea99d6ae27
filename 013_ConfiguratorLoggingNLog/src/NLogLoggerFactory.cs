/*
 * Creates NLogLogger wrappers around NLog loggers named either by an explicit string or by the
 * full name of a non-null instance's runtime type, so subclasses get their own names.
 */
using Configurator.Logging.Base;

namespace Configurator.Logging.NLog;

public class NLogLoggerFactory : ILoggerFactory
{
    public ILogger GetLogger<T>(T loggingInstance)
    {
        if (null == loggingInstance)
        {
            throw new ArgumentNullException(nameof(loggingInstance));
        }

        return new NLogLogger(global::NLog.LogManager.GetLogger(loggingInstance.GetType().FullName));
    }

    public ILogger GetLogger(string name)
    {
        return new NLogLogger(global::NLog.LogManager.GetLogger(name));
    }
}
