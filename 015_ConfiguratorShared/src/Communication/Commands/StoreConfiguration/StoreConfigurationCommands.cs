using System.Collections.Generic;
using System.Linq;

namespace Configurator.Shared.Communication.Commands.StoreConfiguration;

/// <summary>
/// Saves the parameters set so far; the reply "&lt;CFG_STORE&gt;1" means saved.
/// </summary>
public sealed class StoreConfigurationCommand() : TextCommand(":cfg_store\r");

/// <summary>
/// Restores the default configuration; the device answers "&lt;DEFAULT_CFG_END&gt;" when done.
/// </summary>
public sealed class ResetToDefaultCommand() : TextCommand(":cfg_default\r")
{
    public static readonly ResetToDefaultCommand Default = new();
}

public sealed record SetParameter(int Id, string Value);

/// <summary>
/// ":cfg_setparam:id:value;id:value"; the device answers with the count it took, which must equal
/// ParameterCount.
/// </summary>
public sealed class SetParametersCommand : TextCommand
{
    private const int MaxParametersPerCommand = 50;

    private SetParametersCommand(SetParameter[] parameters)
        : base($":cfg_setparam:{string.Join(";", parameters.Select(p => $"{p.Id}:{p.Value}"))}\r")
    {
        ParameterCount = parameters.Length;
    }

    public int ParameterCount { get; }

    /// <summary>
    /// One command for each run of up to 50 parameters, in the order given.
    /// </summary>
    public static IEnumerable<SetParametersCommand> Create(IEnumerable<SetParameter> parameters) =>
        parameters.Chunk(MaxParametersPerCommand).Select(batch => new SetParametersCommand(batch)).ToList();
}
