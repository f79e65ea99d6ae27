using Configurator.Core.Communication.ResponseParsers;
using Configurator.Core.Communication.ResponseValidators;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Communication.ResponseHandlers;

/// <summary>
/// Validates a login list reply, then splits its payload into ids for the parser.
/// </summary>
public class LogInListResponseHandler : ILogInListResponseHandler
{
    private readonly ILogInListResponseValidator _validator;
    private readonly ILogInListResponseParser _parser;

    public LogInListResponseHandler(ILogInListResponseValidator validator, ILogInListResponseParser parser)
    {
        _validator = validator;
        _parser = parser;
    }

    public Result<ICollection<ulong>> HandleResponse(IAdvancedResponse response)
    {
        if (!_validator.IsValid(response))
        {
            // An invalid reply fails without reaching the parser.
            return Result.Fail<ICollection<ulong>>(Resources.InvalidResponse);
        }

        // Enumerable.Chunk leaves a shorter last chunk when the payload length is not a multiple
        // of IdLength.
        return Result.Ok(_parser.ParseIds(response.Payload.Chunk(LogInListResponseParser.IdLength)));
    }
}
