using System;

namespace Configurator.Firmware.Update.Operators;

/// <summary>
/// Callers branch on Error; the message carries the same reason.
/// </summary>
public sealed class ValidateVersionException : Exception
{
    public ValidateVersionException(ValidateVersionError error)
    : base($"Firmware version validation failed: {error}.")
    {
        Error = error;
    }

    public ValidateVersionError Error { get; }
}
