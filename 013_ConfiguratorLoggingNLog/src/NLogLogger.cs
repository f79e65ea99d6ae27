/*
 * Adapts an NLog logger to the project's ILogger interface. The delegate overloads check NLog's
 * level flag first, so the message text is built only when it would be written. The plain string
 * overloads skip that check. Every path ends in the private Log overloads, which build a
 * LogEventInfo and hand it to the wrapped logger.
 */
using Configurator.Logging.Base;

namespace Configurator.Logging.NLog;

public class NLogLogger : ILogger
{
    private readonly global::NLog.Logger _logger;

    public NLogLogger(global::NLog.Logger logger)
    {
        _logger = logger;
    }

    public void Trace(Func<string> messageProvider)
    {
        if (!_logger.IsTraceEnabled)
        {
            return;
        }

        Log(global::NLog.LogLevel.Trace, messageProvider());
    }

    public void Debug(Func<string> messageProvider)
    {
        Debug(true, messageProvider);
    }
    
    /// <summary>
    /// The provider runs only when both the caller's isEnabled switch and NLog's debug level are
    /// on; either one being false skips the call entirely.
    /// </summary>
    public void Debug(bool isEnabled, Func<string> messageProvider)
    {
        if (!_logger.IsDebugEnabled || !isEnabled)
        {
            return;
        }

        Log(global::NLog.LogLevel.Debug, messageProvider());
    }

    public void Info(Func<string> messageProvider)
    {
        if (!_logger.IsInfoEnabled)
        {
            return;
        }
        
        // The string overload is reached only after the level check, so it repeats no check of its
        // own.
        Info(messageProvider());
    }

    public void Info(string message)
    {
        Log(global::NLog.LogLevel.Info, message);
    }

    public void Warn(Func<string> messageProvider)
    {
        if (!_logger.IsWarnEnabled)
        {
            return;
        }
        
        Warn(messageProvider());
    }

    public void Warn(string message)
    {
        Log(global::NLog.LogLevel.Warn, message);
    }

    public void Warn(Exception exception, string message)
    {
        Log(global::NLog.LogLevel.Warn, exception, message);
    }

    public void Error(Func<string> messageProvider)
    {
        if (!_logger.IsErrorEnabled)
        {
            return;
        }
        
        Error(messageProvider());
    }

    public void Error(string message)
    {
        Log(global::NLog.LogLevel.Error, message);
    }

    public void Error(string message, params object[] args)
    {
        Log(global::NLog.LogLevel.Error, message, args);
    }

    public void Error(Exception exception, string message = null)
    {
        Log(global::NLog.LogLevel.Error, exception, message);
    }

    public void Fatal(Func<string> messageProvider)
    {
        if (!_logger.IsFatalEnabled)
        {
            return;
        }
        
        Fatal(messageProvider());
    }

    public void Fatal(string message)
    {
        Log(global::NLog.LogLevel.Fatal, message);
    }

    private void Log(global::NLog.LogLevel logLevel, string message)
    {
        var eventInfo = global::NLog.LogEventInfo.Create(logLevel, _logger.Name, message);
        Log(eventInfo);
    }

    private void Log(global::NLog.LogLevel logLevel, string message, object[] args)
    {
        // The args are not applied here; NLog formats them into the message later using the
        // factory's default culture.
        var eventInfo = global::NLog.LogEventInfo.Create(logLevel, _logger.Name, _logger.Factory.DefaultCultureInfo, message, args);
        Log(eventInfo);
    }
  
    private void Log(global::NLog.LogLevel logLevel, Exception ex, string message)
    {
        // With a null message and a non-null exception, the exception itself becomes the format
        // argument, so ExceptionMessageFormatProvider produces the text; in any other case the
        // exception is attached and the message is formatted with the default culture.
        global::NLog.LogEventInfo eventInfo = message == null && ex != null 
            ? global::NLog.LogEventInfo.Create(logLevel, _logger.Name, ExceptionMessageFormatProvider.Instance, ex) 
            : global::NLog.LogEventInfo.Create(logLevel, _logger.Name, ex, _logger.Factory.DefaultCultureInfo, message);
        
        Log(eventInfo);
    }
    
    private void Log(global::NLog.LogEventInfo eventInfo)
    {
        // Passing typeof(NLogLogger) as the wrapper type lets NLog skip this class's frames when
        // it resolves caller information.
        _logger.Log(typeof(NLogLogger), eventInfo);
    }
    
    /// <summary>
    /// Renders an exception argument as "Type: Message" and renders any other argument with its
    /// plain string form.
    /// </summary>
    private class ExceptionMessageFormatProvider : IFormatProvider, ICustomFormatter
    {
        internal static readonly ExceptionMessageFormatProvider Instance = new ExceptionMessageFormatProvider();

        string ICustomFormatter.Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is Exception exception)
            {
                exception = GetPrimaryException(exception);
                return $"{exception.GetType()}: {exception.Message}";
            }
            
            return $"{arg}";
        }
        
        private static Exception GetPrimaryException(Exception exception)
        {
            // Example: an AggregateException with a single InvalidOperationException returns that
            // inner exception directly; one whose only inner item is another AggregateException
            // falls through to Flatten.
            if (exception is AggregateException aggregateException)
            {
                if (aggregateException.InnerExceptions?.Count == 1 && 
                    aggregateException.InnerExceptions[0] is not AggregateException)
                {
                    return aggregateException.InnerExceptions[0];
                }
                
                // Flatten lifts nested aggregates into one list, so a chain of aggregates around
                // one exception yields it; two or more leaves return the original aggregate
                // unchanged.
                aggregateException = aggregateException.Flatten();
                if (aggregateException.InnerExceptions?.Count == 1)
                {
                    return aggregateException.InnerExceptions[0];
                }
            }

            return exception;
        }

        object IFormatProvider.GetFormat(Type formatType)
        {
            // Answering only for ICustomFormatter makes string formatting route each argument
            // through Format above; any other request gets null.
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }

            return null;
        }
    }
}
