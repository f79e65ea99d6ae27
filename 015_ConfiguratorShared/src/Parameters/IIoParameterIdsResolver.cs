/*
 * Maps an IO id to the id of each related setting parameter, one method per setting, such as
 * priority or averaging constant.
 */
namespace Configurator.Shared.Parameters
{
    public interface IIoParameterIdsResolver
    {
        int GetPriorityParameterId(int ioId);

        int GetOperandParameterId(int ioId);

        int GetHighLevelParameterId(int ioId);

        int GetLowLevelParameterId(int ioId);

        int GetEventOnlyParameterId(int ioId);
        int GetAveragingConstantParameterId(int ioId);
    }
}
