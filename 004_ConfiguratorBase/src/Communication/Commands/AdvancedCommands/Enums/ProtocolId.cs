namespace Configurator.Base.Communication.Commands.AdvancedCommands.Enums;

/// <summary>
/// The four bytes that open an advanced command; Du is ASCII "FMBX".
/// </summary>
public enum ProtocolId : uint
{
    Du = 0x464D4258
}
