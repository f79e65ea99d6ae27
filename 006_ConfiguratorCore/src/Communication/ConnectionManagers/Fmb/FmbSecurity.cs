/*
 * Runs the device's security operations over a shared serial-style link: SIM PIN changes, keyword
 * set, enter, change, remove and status, unlock-code retrieval, device unlock and SIM unlock. Most
 * operations follow one chain: build a command, write it with FmbWriteAsync, read the reply up to
 * a carriage return under a timeout, then parse it into a SimOperationInfo or KeywordInfo. Each
 * step runs only if the previous one succeeded, so the first failure becomes the returned Result.
 * Every link exchange goes through the shared AsyncSemaphoreGuard as one unit, and the
 * target-taking overloads also open the link, switch device logging off, and afterwards switch it
 * back on and close.
 */
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands;
using Configurator.Base.Functional;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands;
using Configurator.Shared.Communication.Commands.KeywordCommands;
using Configurator.Shared.Communication.Responses;
using Configurator.Shared.Configuration;
using Configurator.Shared.Conventions;
using Configurator.Shared.Helpers;
using Configurator.Shared.Web;
using Communication.Base.Interfaces;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.StaticResources;
using NLog;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb
{
    /// <summary>
    /// Has no mutable state beyond the injected link, guard, internal commands and timeout, so one
    /// instance can serve all security calls for a connection.
    /// </summary>
    internal class FmbSecurity : ISecurityManagement
    {
        /// <summary>
        /// Stores the collaborators as given with no null checks; the same link and guard are
        /// expected to be shared with other users of the connection.
        /// </summary>
        public FmbSecurity(IStpLink link, AsyncSemaphoreGuard linkGuard, FmbInternalCommands internalCommands, int timeout)
        {
            _link = link;
            _linkGuard = linkGuard;
            _internalCommands = internalCommands;
            _timeout = timeout;
        }

        public async Task<Result<SimOperationInfo>> SimPinOperation(int simId,
            SimPinOperationCode operationCode,
            string currentPin,
            string newPin,
            CancellationToken cancellationToken)
        {
            var simPinOperationCommand = new SimPinOperationCommand(operationCode, currentPin, newPin);

            // The task is created unstarted, so nothing is written to the link until the guard
            // runs it. Inside, .Result blocks that task's thread until the whole write-read-parse
            // chain finishes, making the task's result the final Result.
            var task = new Task<Result<SimOperationInfo>>(() =>
            {
                return _link
                    .FmbWriteAsync(simPinOperationCommand, cancellationToken)
                    .OnSuccess(async () =>
                    {
                        // A ChangePin operation waits 25000 instead of _timeout for the reply.
                        // Every other SIM PIN operation code uses the configured timeout. A
                        // timed-out or failed read is reported with the FailedSetSimpin message.
                        return await ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([(byte)CommandEndCharacters.CarriageReturn], token),
                                operationCode == SimPinOperationCode.ChangePin ? 25000 : _timeout,
                                cancellationToken)
                            .ToResult(Resources.FailedSetSimpin)
                            .ConfigureAwait(false);
                    })
                    .OnSuccess(GetSimOperationInfo)
                    .ToResult(Resources.FailedToGetResponse).Result;
            });

            // Awaits the guarded run and returns whatever Result the chain produced; a write
            // failure surfaces unchanged, while a later failure carries the read or response
            // message.
            var response = await _linkGuard.RunAsync(task, nameof(SimPinOperation)).ConfigureAwait(false);
            return response;
        }

        public async Task<Result<KeywordInfo>> SetKeyword(string keyword, string keywordRepeat, ConfigurationKeyType keyNo, CancellationToken cancellationToken)
        {
            var setKeywordCommand = new SetKeywordCommand(keyword, keywordRepeat);

            var task = new Task<Result<KeywordInfo>>(() =>
            {
                return _link
                    .FmbWriteAsync(setKeywordCommand, cancellationToken)
                    .OnSuccess(async () =>
                    {
                        // Reads the device's answer to the set-keyword command. The reply must end
                        // with a carriage return, otherwise the timeout ends the read with
                        // FailedToSetKeyword.
                        return await ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([(byte)CommandEndCharacters.CarriageReturn], token), _timeout, cancellationToken)
                            .ToResult(Resources.FailedToSetKeyword)
                            .ConfigureAwait(false);
                    })
                    .OnSuccess(response => GetKeywordInfo(response))
                    .ToResult(Resources.FailedToGetResponse).Result;
            });

            var response = await _linkGuard.RunAsync(task, nameof(SetKeyword)).ConfigureAwait(false);
            return response;
        }

        public async Task<Result<KeywordInfo>> EnterKeyword(string keyword, CancellationToken cancellationToken)
        {
            var enterKeywordCommand = new EnterKeywordCommand(keyword);

            var task = new Task<Result<KeywordInfo>>(() =>
            {
                return _link
                    .FmbWriteAsync(enterKeywordCommand, cancellationToken)
                    .OnSuccess(async () =>
                    {
                        // A reply that fails or times out here becomes a FailedEnterKeyword
                        // failure before any parsing is attempted.
                        return await ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([(byte)CommandEndCharacters.CarriageReturn], token), _timeout, cancellationToken)
                            .ToResult(Resources.FailedEnterKeyword)
                            .ConfigureAwait(false);
                    })
                    .OnSuccess(GetKeywordInfo)
                    .ToResult(Resources.FailedToGetResponse).Result;
            });

            var response = await _linkGuard.RunAsync(task, nameof(EnterKeyword)).ConfigureAwait(false);
            return response;
        }

        public async Task<Result<KeywordInfo>> GetKeywordStatus(CancellationToken cancellationToken)
        {
            // Unlike the command methods, this passes a delegate rather than an unstarted task.
            // The status query runs on an already open link with logging left as it is.
            return await _linkGuard.RunAsync(() => GetKeywordStatusInternal(cancellationToken), nameof(GetKeywordStatus)).ConfigureAwait(false);
        }

        public async Task<Result<KeywordInfo>> GetKeywordStatus(string target, bool disableLog, CancellationToken cancellationToken)
        {
            // This overload can open the link to target itself and wrap the query in a log-off and
            // log-on pair when disableLog is true.
            return await _linkGuard.RunAsync(() => GetKeywordStatusInternal(target, disableLog, cancellationToken), nameof(GetKeywordStatus)).ConfigureAwait(false);
        }

        public async Task<Result<KeywordInfo>> RemoveKeyword(ConfigurationKeyType keyNo, CancellationToken cancellationToken)
        {
            // Sends the fixed RemoveKeywordCommand.Default. A read failure is reported with the
            // FailedToGetKeywordStatus message, and the reply is parsed as a KeywordInfo like the
            // other keyword commands.
            var task = new Task<Result<KeywordInfo>>(() => _link
                .FmbWriteAsync(RemoveKeywordCommand.Default, cancellationToken)
                .OnSuccess(async () => await ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([(byte)CommandEndCharacters.CarriageReturn], token), _timeout, cancellationToken)
                    .ToResult(Resources.FailedToGetKeywordStatus)
                    .ConfigureAwait(false))
                .OnSuccess(response => GetKeywordInfo(response))
                .ToResult(Resources.FailedToGetResponse).Result);

            var response = await _linkGuard.RunAsync(task, nameof(RemoveKeyword)).ConfigureAwait(false);
            return response;
        }

        public async Task<Result<KeywordInfo>> ChangeKeyword(string oldKeyword, string newKeyword, ConfigurationKeyType keyNo, CancellationToken cancellationToken)
        {
            var changeKeywordCommand = new ChangeKeywordCommand(oldKeyword, newKeyword);

            // The old and new keyword travel in a single command, so the device answers once with
            // the resulting keyword state.
            var task = new Task<Result<KeywordInfo>>(() => _link.FmbWriteAsync(changeKeywordCommand, cancellationToken)
                .OnSuccess(async () => await ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([(byte)CommandEndCharacters.CarriageReturn], token), _timeout, cancellationToken)
                    .ToResult(Resources.FailedToChangeKeyword)
                    .ConfigureAwait(false))
                .OnSuccess(response => GetKeywordInfo(response))
                .ToResult(Resources.FailedToGetResponse).Result);

            var response = await _linkGuard.RunAsync(task, nameof(ChangeKeyword)).ConfigureAwait(false);
            return response;
        }

        public Task<Result> CheckKeyword(ConfigurationKeyType keyNo, string keyword, CancellationToken cancellationToken)
        {
            // Fails at once with NotSupported without touching the link or the guard, whatever key
            // number or keyword is passed.
            return Task.FromResult(Result.Fail(Resources.NotSupported));
        }

        public async Task<Result<string>> GetUnlockCode(string target, bool disableLog, CancellationToken cancellationToken)
        {
            return await _linkGuard.RunAsync(() => GetUnlockCodeInternal(target, disableLog, cancellationToken), nameof(GetUnlockCode)).ConfigureAwait(false);
        }


        public async Task<Result<KeywordInfo>> UnlockDevice(string code, CancellationToken cancellationToken)
        {
            var unlockCommand = new UnlockCommand(code);

            // The device's answer to the unlock code is parsed as a KeywordInfo. A read failure
            // reports the FailedEnterKeyword message.
            var task = new Task<Result<KeywordInfo>>(() => _link
                .FmbWriteAsync(unlockCommand, cancellationToken)
                .OnSuccess(async () => await ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([(byte)CommandEndCharacters.CarriageReturn], token), _timeout, cancellationToken)
                    .ToResult(Resources.FailedEnterKeyword)
                    .ConfigureAwait(false))
                .OnSuccess(response => GetKeywordInfo(response))
                .ToResult(Resources.FailedToGetResponse).Result);

            var response = await _linkGuard.RunAsync(task, nameof(UnlockDevice)).ConfigureAwait(false);
            return response;
        }

        public async Task<Result> UnlockSimCard(string lockCode, CancellationToken cancellationToken)
        {
            // The lock code must convert to bytes before anything is sent. A null conversion is
            // logged and reported as an invalid unlock code without using the link.
            var payloadBytes = Converters.StringToByteArray(lockCode);
            if (payloadBytes == null)
            {
                Log.Error("Unable to convert lockCode to byte array");
                return Result.Fail(Resources.FailedToUnlockSIMProvidedUnlockCodeIsInvalid);
            }

            // Sends the bytes as the payload of the ResetEgn advanced command through the internal
            // commands object instead of a keyword-style command.
            var task = new Task<Result<byte[]>>(() =>
                _internalCommands.ExecuteAdvancedCommandWithPayload(Base.Communication.Commands.AdvancedCommands.Enums.CommandId.ResetEgn, payloadBytes, cancellationToken)
                    .Result);
            var response = await _linkGuard.RunAsync(task, nameof(UnlockSimCard)).ConfigureAwait(false);
            if (response.IsSuccess)
            {
                // The unlock counts as successful only when every byte of the reply is zero; by
                // LINQ's All, an empty reply also passes. For example, a reply of 00 00 returns
                // Ok, while 00 01 falls through to the invalid-code failure.
                if (response.Value.All(x => x.Equals((byte)0)))
                {
                    return Result.Ok();
                }
            }
            // A failed command and a non-zero reply both end here with the same invalid-code
            // message, so callers cannot tell them apart.
            return Result.Fail(Resources.FailedToUnlockSIMProvidedUnlockCodeIsInvalid);
        }

        /// <summary>
        /// Converts the raw response into a Result and, on success, extracts the SIM operation
        /// values. It is internal static so other code in the assembly can parse SIM replies the
        /// same way.
        /// </summary>
        internal static Maybe<SimOperationInfo> GetSimOperationInfo(Response response)
        {
            return response
                .ToResult()
                .OnSuccess(responseDefault => SimOperationResponse.GetResponseValues(responseDefault));
        }

        /// <summary>
        /// Shared parser for every keyword-related reply: a failed response stays a failure,
        /// otherwise KeywordResponse extracts the keyword state.
        /// </summary>
        private static Maybe<KeywordInfo> GetKeywordInfo(Response response)
        {
            return response
                .ToResult()
                .OnSuccess(responseDefault => KeywordResponse.GetResponseValues(responseDefault));
        }

        private Task<Result<KeywordInfo>> GetKeywordStatusInternal(CancellationToken cancellationToken)
        {
            // Must be called while the caller already holds the guard, since it writes and reads
            // the link directly. A read failure is reported as FailedToGetKeywordStatus.
            return _link
                .FmbWriteAsync(GetKeywordStatusCommand.Default, cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([(byte)CommandEndCharacters.CarriageReturn], token), _timeout, cancellationToken)
                    .ToResult(Resources.FailedToGetKeywordStatus))
                .OnSuccess(response => GetKeywordInfo(response))
                .ToResult(Resources.FailedToGetResponse);
        }

        private async Task<Result<KeywordInfo>> GetKeywordStatusInternal(string target,
            bool disableLog,
            CancellationToken cancellationToken)
        {
            if (disableLog)
            {
                // Opens the link to target, sends DisableLog, and reads its acknowledgement with
                // no expected end marker. A failure at any of these three steps is collapsed into
                // FailedToDisableLog.
                var task = _link.OpenAsync(target, cancellationToken)
                    .OnSuccess((Func<Task<Result>>)(() => _link.FmbWriteAsync(DisableLogCommand.Default, cancellationToken)))
                    .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync(null, token), _timeout, cancellationToken)
                                 .ToResult(Resources.NotConnected))
                    .ConfigureAwait(false);

                var response = await task;
                if (response.IsFailure)
                {
                    return Result.Fail<KeywordInfo>(Resources.FailedToDisableLog);
                }
            }

            // The status query runs whether or not logging was switched off, and its Result is
            // kept aside so the cleanup below cannot replace it.
            var keywordInfo = await GetKeywordStatusInternal(cancellationToken).ConfigureAwait(false);

            if (disableLog)
            {
                // Logging is switched back on and the link closed only when this method switched
                // it off. The result of this cleanup is discarded, so the status is returned even
                // if re-enabling fails.
                await _link.FmbWriteAsync(EnableLogCommand.Default, cancellationToken)
                    .OnSuccess(_link.Close)
                    .ConfigureAwait(false);
            }

            return keywordInfo;
        }

        private async Task<Result<string>> GetUnlockCodeInternal(string target, bool disableLog, CancellationToken cancellationToken)
        {
            if (disableLog)
            {
                // Same log-off sequence as the status query: open, disable log, read the
                // acknowledgement. Any failure stops with FailedToDisableLog before the unlock
                // code is requested.
                var task = _link.OpenAsync(target, cancellationToken)
                    .OnSuccess((Func<Task<Result>>)(() => _link.FmbWriteAsync(DisableLogCommand.Default, cancellationToken)))
                    .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync(null, token), _timeout, cancellationToken)
                                 .ToResult(Resources.NotConnected))
                    .ConfigureAwait(false);

                var response = await task;
                if (response.IsFailure)
                {
                    return Result.Fail<string>(Resources.FailedToDisableLog);
                }
            }

            var others = GetKeywordUnlockCommand.Default;
            // The raw reply is held here and checked only after logging is restored below. This
            // way the link is cleaned up even when the read failed.
            var unlockCode = await _link.FmbWriteAsync(others, cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([(byte)CommandEndCharacters.CarriageReturn], token), _timeout, cancellationToken)
                             .ToResult(Resources.FailedToGetUnlockCode))
                .ConfigureAwait(false);

            if (disableLog)
            {
                await _link.FmbWriteAsync(EnableLogCommand.Default, cancellationToken)
                    .OnSuccess(_link.Close)
                    .ConfigureAwait(false);
            }

            if (unlockCode.IsFailure)
            {
                return Result.Fail<string>(unlockCode.Error);
            }
            // The reply must begin with the unlock-code tag; any other text, such as an error
            // line, is reported as InvalidResponse.
            if (!unlockCode.Value.Text.StartsWith("<UNLCKCODE>"))
            {
                return Result.Fail<string>(Resources.InvalidResponse);
            }

            // Strips the tag with its colon and any carriage returns. For example,
            // "<UNLCKCODE>:1234\r" yields "1234".
            return Result.Ok(unlockCode.Value.Text.Replace("<UNLCKCODE>:", string.Empty).Replace("\r", string.Empty));

        }

        #region Private fields
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly IStpLink _link;
        /// <summary>
        /// Guard shared with other code that uses the same link; every public operation here that
        /// touches the link routes its exchange through it.
        /// </summary>
        private readonly AsyncSemaphoreGuard _linkGuard;
        private readonly FmbInternalCommands _internalCommands;
        /// <summary>
        /// Reply timeout used for every read in this class except SIM ChangePin, which uses 25000.
        /// </summary>
        private readonly int _timeout;
        #endregion
    }
}
