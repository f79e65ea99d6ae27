using System;

namespace Configurator.Shared.Models;

/// <summary>
/// A line of terminal text from or to the device on the given port.
/// </summary>
public record TerminalMessage(DateTime Time, string Message, string Port);
