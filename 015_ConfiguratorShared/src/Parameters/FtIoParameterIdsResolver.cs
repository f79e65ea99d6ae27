namespace Configurator.Shared.Parameters;

/// <summary>
/// Uses offsets priority 0, low 1, high 2, operand 3 and event-only 4, so ioId 100 gives low 101
/// and operand 103; the averaging constant is always 0.
/// </summary>
public class FtIoParameterIdsResolver : IIoParameterIdsResolver
{
    public int GetPriorityParameterId(int ioId)
        => ioId;

    public int GetOperandParameterId(int ioId)
        => ioId + 3;

    public int GetHighLevelParameterId(int ioId)
        => ioId + 2;

    public int GetLowLevelParameterId(int ioId)
        => ioId + 1;

    public int GetEventOnlyParameterId(int ioId)
        => ioId + 4;

    public int GetAveragingConstantParameterId(int ioId)
        => 0;
}
