/*
 * Asks an FMB device how many extra response packets an advanced command will produce. The command
 * is written on the link, the GetResponseCount reply is read through the internal commands, and
 * that reply is converted to an integer. A failure at any of these three steps ends the chain and
 * returns that step's error. On success the count is logged at debug level and returned.
 */
using Communication.Base.Interfaces;
using CommunicationWrapper;
using Configurator.Base.Communication.Commands;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Functional;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Web;
using NLog;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Core.Communication.ConnectionManagers.Fmb;

namespace Configurator.Core.Communication.ConnectionManagers
{
    internal static class FmbResponsesCounter
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        internal static async Task<Result<int>> GetAdditionalResponsesCount(IStpLink link, FmbInternalCommands internalCommands, AdvancedCommand command, CancellationToken cancellationToken)
        {
            // The command is written here, so it is sent once per call. ConfigureAwait(false) lets
            // the rest of the method continue on any thread.
            var result = await link.FmbWriteAsync(command, cancellationToken)
                .OnSuccess(() => internalCommands.AdvancedReadInternal(command, ResponseId.GetResponseCount, cancellationToken))
                .OnSuccess(response => response.ToAdditionalResponsesCount(ResponseId.GetResponseCount))
                .ConfigureAwait(false);

            Result<int> additionalResponsesCount = result;
            // On failure only the error text is carried into a new failed Result.
            if (additionalResponsesCount.IsFailure)
                return Result.Fail<int>(additionalResponsesCount.Error);

            // Logs through NLog's class logger rather than an injected logger.
            Log.Debug(() => $"Expected packets: {additionalResponsesCount.Value}.");

            return Result.Ok(additionalResponsesCount.Value);
        }
    }
}
