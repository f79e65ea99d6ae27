/*
 * Implements ILogger as a no-op: every method body is empty, so nothing is recorded, no
 * message-provider delegate is ever invoked, and exceptions, format arguments and the isEnabled
 * flag are all ignored.
 */
using System;

namespace Configurator.Logging.Base;

public class DummyLogger : ILogger
{
    /// <summary>
    /// Because the delegate is never called, any work inside it, such as string building, is
    /// skipped entirely.
    /// </summary>
    public void Trace(Func<string?> messageProvider) { }
    public void Debug(Func<string?> messageProvider) { }
    public void Debug(bool isEnabled, Func<string?> messageProvider) { }
    public void Info(Func<string?> messageProvider) { }
    public void Info(string? message) { }
    public void Warn(Func<string?> messageProvider) { }
    public void Warn(string? message) { }
    public void Warn(Exception exception, string? message) { }
    public void Error(Func<string?> messageProvider) { }
    public void Error(string? message) { }
    public void Error(string? message, params object?[] args) { }
    public void Error(Exception exception, string? message = null) { }
    public void Fatal(Func<string?> messageProvider) { }
    public void Fatal(string? message) { }
}
