/*
 * Maps an IO id to six parameter ids at offsets 0 to 5 from it; for example, ioId 100 gives
 * operand 101 and averaging constant 105.
 */
namespace Configurator.Shared.Parameters;

public class FmbIoParameterIdsResolver : IIoParameterIdsResolver
{
    public int GetPriorityParameterId(int ioId)
        => ioId;

    public int GetOperandParameterId(int ioId)
        => ioId + 1;

    public int GetHighLevelParameterId(int ioId)
        => ioId + 2;

    public int GetLowLevelParameterId(int ioId)
        => ioId + 3;

    public int GetEventOnlyParameterId(int ioId)
        => ioId + 4;

    public int GetAveragingConstantParameterId(int ioId)
        => ioId + 5;
}
