using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Core.Communication.ResponseParsers;
using Configurator.Shared.Communication.Responses.AdvancedResponses;

namespace Configurator.Core.Communication.ResponseValidators;

/// <summary>
/// A login list is a valid LoginListIds reply whose payload is whole ids.
/// </summary>
public class LogInListResponseValidator : ILogInListResponseValidator
{
    public bool IsValid(IAdvancedResponse response)
    {
        return response is { IsValid: true, ResponseId: ResponseId.LoginListIds }
               && response.Payload.Length % LogInListResponseParser.IdLength == 0;
    }
}
