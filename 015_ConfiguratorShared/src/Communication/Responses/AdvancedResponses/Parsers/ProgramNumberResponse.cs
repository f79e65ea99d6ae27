/*
 * Carries a program number State and an optional list of numbers; Numbers stays null when the
 * constructor receives none.
 */
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public class ProgramNumberResponse
{
    public readonly ProgramNumberState State;
    public List<ushort> Numbers { get; }

    public ProgramNumberResponse(ProgramNumberState state, List<ushort>? numbers = null)
    {
        State = state;
        Numbers = numbers;
    }
}
