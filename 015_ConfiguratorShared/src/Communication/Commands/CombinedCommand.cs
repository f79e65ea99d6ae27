using System.Linq;
using Configurator.Base.Communication.Commands;

namespace Configurator.Shared.Communication.Commands;

/// <summary>
/// Several commands written in one go, their bytes one after another.
/// </summary>
public sealed class CombinedCommand : ICommand
{
    private CombinedCommand(byte[] bytes)
    {
        Bytes = bytes;
    }

    public byte[] Bytes { get; }

    public static CombinedCommand StaticJoin(params ICommand[] commands) =>
        new(commands.SelectMany(command => command.Bytes).ToArray());
}
