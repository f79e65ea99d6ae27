/*
 * Reports whether an advanced response is acceptable, as a plain boolean.
 */
using Configurator.Shared.Communication.Responses.AdvancedResponses;

namespace Configurator.Core.Communication.ResponseValidators;

public interface ILogInListResponseValidator
{
    bool IsValid(IAdvancedResponse response);
}
