using System.Text;
using Configurator.Base.Communication.Commands;

namespace Configurator.Core.Communication.Commands.TerminalCommands;

/// <summary>
/// Text command that restarts the device; the device sends no reply before it restarts.
/// </summary>
public sealed class RebootCommand : ICommand
{
    public byte[] Bytes { get; } = Encoding.ASCII.GetBytes(":cfg_reboot\r");
}
