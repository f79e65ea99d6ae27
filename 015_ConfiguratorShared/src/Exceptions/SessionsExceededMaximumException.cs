using System;

namespace Configurator.Shared.Exceptions;

/// <summary>
/// Thrown when a new session would go past the number of sessions allowed at once.
/// </summary>
public class SessionsExceededMaximumException(string message) : Exception(message);
