/*
 * Defines the logging contract from Trace through Fatal; overloads taking Func<string?> let
 * callers pass a delegate instead of a built string, leaving the implementation to decide whether
 * to call it.
 */
using System;

namespace Configurator.Logging.Base;

public interface ILogger
{
    void Trace(Func<string?> messageProvider);
    void Debug(Func<string?> messageProvider);
    void Debug(bool isEnabled, Func<string?> messageProvider);
    void Info(Func<string?> messageProvider);
    void Info(string? message);
    void Warn(Func<string?> messageProvider);
    void Warn(string? message);
    void Warn(Exception exception, string? message);
    void Error(Func<string?> messageProvider);
    void Error(string? message);
    void Error(string? message, params object?[] args);
    /// <summary>
    /// The message defaults to null, so callers may log an exception without any text.
    /// </summary>
    void Error(Exception exception, string? message = null);
    void Fatal(Func<string?> messageProvider);
    void Fatal(string? message);
}
