using System.Text;
using Configurator.Base.Communication.Commands;

namespace Configurator.Core.Communication.Commands.TerminalCommands;

/// <summary>
/// Text command that takes the Bluetooth module out of transparent mode; the device confirms
/// with Response in a line ending in a carriage return.
/// </summary>
public sealed class ExitTranspModeCommand : ICommand
{
    public const string Response = "<CFG_TRANSP_EXIT>";

    public static readonly ExitTranspModeCommand Default = new();

    private ExitTranspModeCommand()
    {
    }

    public byte[] Bytes { get; } = Encoding.ASCII.GetBytes(":cfg_transp_exit\r");
}
