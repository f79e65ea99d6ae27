/*
 * Reads, writes and resets the configuration of an FMB device over an STP link, passing each
 * public operation to the link guard's RunAsync. Each exchange writes a command with
 * FmbWriteAsync, reads until an expected end byte sequence, usually under a timeout, and then
 * parses the reply. The Result chain stops at the first failing step and carries that step's error
 * message. Storing sends the changed parameters in one or more SetParametersCommand batches and
 * then a final StoreConfigurationCommand. The reply to that command, like the reply after a reset,
 * must be parsed by GetStoreConfigurationValue to the value 1.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands;
using Configurator.Shared.Communication.Commands.StoreConfiguration;
using Configurator.Shared.Communication.Responses;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using Communication.Base.Interfaces;
using NLog;
using ILink = Communication.Base.Interfaces.ILink;
using Resources = Configurator.StaticResources.Resources;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb
{
	internal class FmbConfiguration : IConfigurationManagement
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Number of read attempts made by ReadConfigurationInternal; with the 3000 ms pause after
		/// each failure, the worst case before giving up is 10 × (_timeout + 3000) ms.
		/// </summary>
		private const int TimesToWaitForParametersResponse = 10;
		private const int TimeoutBetweenCheckingParametersResponseMs = 3000;
		private readonly IStpLink _link;
		private readonly AsyncSemaphoreGuard _linkGuard;
		/// <summary>
		/// Reply timeout in milliseconds, given to ExecuteWithTimeout the same way as the
		/// millisecond constants; also the store timeout when the device features list none for the
		/// link type.
		/// </summary>
		private readonly int _timeout;
		/// <summary>
		/// Longer read timeout, used only for the reply to the reset command.
		/// </summary>
		private const int ResetToDefaultTimeoutMs = 15000;

		public FmbConfiguration(IStpLink link, AsyncSemaphoreGuard linkGuard, int timeout)
		{
			_link = link;
			_linkGuard = linkGuard;
			_timeout = timeout;
		}

		public async Task<Result<List<ResponseValueT<string, string>>>> ReadConfigurationAsync(CancellationToken ct)
		{
			return await _linkGuard.RunAsync(() => ReadConfigurationInternal(ct), nameof(ReadConfigurationAsync))!;
		}

		public async Task<Result> StoreConfigurationAsync(
			List<ParameterObjectWithType> changedParameters,
			IDeviceFeatures deviceFeatures,
			CancellationToken ct)
		{
			return await _linkGuard.RunAsync(() => StoreConfigurationInternal(changedParameters, deviceFeatures, ct), nameof(StoreConfigurationAsync));
		}

		/// <summary>
		/// The reset reply must be exactly "&lt;DEFAULT_CFG_END&gt;\r" and must arrive within 15 s;
		/// after it, a store command is sent, and its reply must parse to 1.
		/// </summary>
		public async Task<Result> ResetToDefaultAsync(CancellationToken ct)
		{
			ResetToDefaultCommand resetToDefaultCommand = ResetToDefaultCommand.Default;
			var storeConfigurationCommand = new StoreConfigurationCommand();

			// Created unstarted and handed to the guard's RunAsync instead of being run here.
			var resetToDefault = new Task<Result<int>>(() =>
			{
				return _link
					.FmbWriteAsync(resetToDefaultCommand, ct)
					.OnSuccess(() => ResultTimeoutExtension
						.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync(new byte[] { 13 }, token), ResetToDefaultTimeoutMs, ct)
						.ToResult(Resources.FailedResetToDefault))
					.Ensure(response => response.Text == "<DEFAULT_CFG_END>\r", Resources.ResetFail)
					.OnSuccess(response => _link.FmbWriteAsync(storeConfigurationCommand, ct))
					.OnSuccess(() => _link.ReadToExpectedEndAsync(new byte[] { 13 }, ct).ToResult(Resources.FailedGetResponce))
					.OnSuccess(GetStoreConfigurationValue)
					.Ensure(value => value == 1, Resources.SaveCommandFailed)
					.Result;
			});

			return await _linkGuard.RunAsync(resetToDefault, nameof(ResetToDefaultAsync));
		}

		/// <summary>
		/// Reads the first value of a store reply as an integer: a reply that cannot be converted
		/// gives ConversionFailed, and no values or a non-integer first value give NoResponse; a
		/// first value of "1" gives Ok(1), which both callers then require.
		/// </summary>
		private Result<int> GetStoreConfigurationValue(Response response)
		{
			Maybe<List<ResponseValue>> responseValuesResult = StoreConfigurationResponse.GetResponseValues(response);
			if (responseValuesResult.HasNoValue)
			{
				return Result.Fail<int>(Resources.ConversionFailed);
			}

			List<ResponseValue> responseValues = responseValuesResult.Value;

			if (responseValues is null || responseValues.Count == 0)
			{
				return Result.Fail<int>(Resources.NoResponse);
			}

			// Parsed with the invariant culture and integer style, so a leading sign and
			// surrounding whitespace are accepted but a decimal point is not.
			return int.TryParse(
					       responseValues[0].Value?.ToString(),
					       NumberStyles.Integer,
					       CultureInfo.InvariantCulture,
					       out int value)
				       ? Result.Ok(value)
				       : Result.Fail<int>(Resources.NoResponse);
		}

		/// <summary>
		/// Repeats the whole write, read and parse exchange until one attempt yields a parameter
		/// list; if none does, the result of the last attempt is returned.
		/// </summary>
		private async Task<Result<List<ResponseValueT<string, string>>>> ReadConfigurationInternal(CancellationToken cancellationToken)
		{
			// Always overwritten, because the loop runs at least once with the constant attempt
			// count.
			Result<List<ResponseValueT<string, string>>> lastConfig = default;

			for (int attempt = 0; attempt < TimesToWaitForParametersResponse; attempt++)
			{
				lastConfig = await _link
					.FmbWriteAsync(FmbReadConfigurationCommand.Default, cancellationToken)
					.OnSuccess(() => ResultTimeoutExtension
						.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync(new byte[] { 23, 28, 20, 0, 13 }, token), _timeout, cancellationToken)
						.ToResult(Resources.FailedToReadConfiguration))
					.OnSuccess(response => response
						.ToResult()
						.Ensure(responseDefault => responseDefault is not null, Resources.CorruptedResponse)
						.OnSuccess(FmbReadConfigurationResponse.GetResponseValues)
						.ToResult(() => string.Format(Resources.ErrorParsingParametersFromResponseAttemptResponseFmt2, attempt, TimesToWaitForParametersResponse, response?.Text)))
					.ConfigureAwait(false);

				if (lastConfig.IsSuccess)
				{
					Log.Info($"Succeeded to read configuration, attempt {attempt}/{TimesToWaitForParametersResponse}, number of parameters: {lastConfig.Value.Count}.");
					return lastConfig;
				}

				// This pause also runs after the final failed attempt; a cancelled token ends it
				// by throwing, not by returning a failed Result.
				await Task.Delay(TimeoutBetweenCheckingParametersResponseMs, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}

			Log.Error("Failed to read configuration: " + lastConfig.Error);
			return lastConfig;
		}

		/// <summary>
		/// Writes the changed parameters batch by batch, with each reply giving how many parameters
		/// were applied, and then commits them with a store command.
		/// </summary>
		private async Task<Result> StoreConfigurationInternal(List<ParameterObjectWithType> changedParameters, IDeviceFeatures deviceFeatures, CancellationToken cancellationToken)
		{
			// Create can yield several commands, and each one carries its own ParameterCount for
			// the check below.
			IEnumerable<SetParametersCommand> setParametersCommands = SetParametersCommand
				.Create(changedParameters.Select(param => new SetParameter(param.Id, param.Value)));

			foreach (SetParametersCommand command in setParametersCommands)
			{
				var result = await _link.FmbWriteAsync(command, cancellationToken)
					.OnSuccess(() => ResultTimeoutExtension
						.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync(new byte[] { 13 }, token), _timeout, cancellationToken)
						.ToResult(Resources.FailedToGetResponse))
					.OnSuccess(response => response
						.ToResult()
						.OnSuccess(SetParametersResponse.GetResponseValues)
						.OnSuccess(responsevalues => (object)responsevalues.FirstOrDefault().Value)
						.OnSuccess(value => int.Parse(value.ToString())))
					.OnSuccess(paramCount => Log.Debug(() => $"StoreConfiguration ParamCount expected: {command.ParameterCount}, actual: {paramCount}."))
					.Ensure(paramCount => paramCount == command.ParameterCount, Resources.SETPARAM_RESULTDoesNotMatch)
					.ConfigureAwait(false);

				// Batches the device already accepted stay written, and no store command is sent
				// after a failure.
				if (result.IsFailure)
				{
					return result;
				}
			}

			// A timeout listed for this link type in the device features replaces _timeout, but
			// only for the store reply.
			int storeConfigurationTimeout = deviceFeatures.StoreConfigurationTimeouts.TryGetValue(_link.LinkType, out int timeout)
				? timeout
				: _timeout;

			Result<int> response = await _link
				.FmbWriteAsync(new StoreConfigurationCommand(), cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync(new byte[] { 13 }, token), storeConfigurationTimeout, cancellationToken)
					.ToResult(Resources.FailedGetResponse))
				.OnSuccess(GetStoreConfigurationValue)
				.Ensure(value => value == 1, Resources.SaveCommandFailed)
				.ConfigureAwait(false);

			return response;
		}
	}
}
