/*
 * Turns an advanced response into a Result that carries a collection of ulong login ids.
 */
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.ResponseHandlers;

public interface ILogInListResponseHandler
{
    Result<ICollection<ulong>> HandleResponse(IAdvancedResponse response);
}
