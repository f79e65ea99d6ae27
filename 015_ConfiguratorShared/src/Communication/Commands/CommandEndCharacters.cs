namespace Configurator.Shared.Communication.Commands;

/// <summary>
/// Bytes that end a text command or its reply.
/// </summary>
public enum CommandEndCharacters : byte
{
    CarriageReturn = 13,
}
