/*
 * Opens and closes the FMB session on an STP link. ConnectInternal opens the link, sends the
 * connect command and waits for the device to answer with the connect marker, closing the link if
 * either step fails. Connect and Disconnect both run through the link guard's RunAsync. Initialize
 * reconnects a dropped link to its last address and then passes the current device's protocol
 * version and status features to the command factory.
 */
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using Communication.Base.Interfaces;
using EnsureThat;
using NLog;
using ILink = Communication.Base.Interfaces.ILink;
using Resources = Configurator.StaticResources.Resources;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb
{
	internal class FmbDeviceConnect : IDeviceConnectManagement
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		private readonly AsyncSemaphoreGuard _linkGuard;
		private readonly IStpLink _link;
		private readonly CommandFactory _commandFactory;
		private readonly int _timeout;

		/// <summary>
		/// The link, guard and factory are checked with EnsureArg6.IsNotNull; the timeout is taken
		/// as given and limits the wait for the connect reply.
		/// </summary>
		public FmbDeviceConnect(IStpLink link, AsyncSemaphoreGuard linkGuard, CommandFactory commandFactory, int timeout)
		{
			_link = EnsureArg6.IsNotNull(link, null, nameof(link));
			_linkGuard = EnsureArg6.IsNotNull(linkGuard, null, nameof(linkGuard));
			_commandFactory = EnsureArg6.IsNotNull(commandFactory, null, nameof(commandFactory));
			_timeout = timeout;
		}

		public void Initialize(CurrentDevice currentDevice)
		{
			// A reconnect is tried only when the link is down; with a null or empty address,
			// nothing is tried.
			if (!_link.Connected && !string.IsNullOrEmpty(_link.Address))
			{
				Log.Warn("Trying to reconnect, because link is broken");
				Connect(_link.Address, CancellationToken.None);
			}

			_commandFactory.UpdateProtocolVersion(currentDevice.ProtocolVersion);
			_commandFactory.UpdateStatusProtocolFeatures(currentDevice.StatusProtocolFeatures);
		}

		public Task<Result> Connect(string target, CancellationToken cancellationToken)
		{
			return _linkGuard.RunAsync(() => ConnectInternal(target, cancellationToken), nameof(Connect));
		}

		/// <summary>
		/// The link is closed inside OnBoth, so it is closed whether the disconnect write succeeds
		/// or fails.
		/// </summary>
		public Task<Result> Disconnect(string target, CancellationToken cancellationToken)
		{
			return _linkGuard.RunAsync(
				() => _link.FmbWriteAsync(DisconnectCommand.Default, cancellationToken)
					.OnBoth(_ =>
					{
						_link.Close();
					}),
				nameof(Disconnect));
		}

		/// <summary>
		/// Each failure path closes the link before returning, so a failed open or handshake does
		/// not leave the link half open.
		/// </summary>
		private async Task<Result> ConnectInternal(string target, CancellationToken cancellationToken)
		{
			var linkOpenResult = await _link.OpenAsync(target, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			if (linkOpenResult.IsFailure)
			{
				_link.Close();
				Log.Error(linkOpenResult.Error);
				return linkOpenResult;
			}

			var connectResult = await SendConnectCommands(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			if (!connectResult.IsSuccess)
			{
				_link.Close();
				Log.Error(connectResult.Error);
				return connectResult;
			}

			return Result.Ok();
		}

		/// <summary>
		/// The reply is read until the ASCII bytes of "&lt;CFG_CONNECT&gt;\r" arrive or _timeout
		/// runs out; a timeout gives FailedToGetConnectResponse, and a reply without that marker
		/// gives the unexpected-response error.
		/// </summary>
		private async Task<Result> SendConnectCommands(CancellationToken cancellationToken)
		{
			var response = await _link.FmbWriteAsync(ConnectCommand.Default, cancellationToken)
				.OnSuccess(() => ResultTimeoutExtension
					.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync(Encoding.ASCII.GetBytes("<CFG_CONNECT>\r"), token), _timeout, cancellationToken)
					.ToResult(Resources.FailedToGetConnectResponse))
				.Ensure(response => response.Text.Contains("<CFG_CONNECT>\r"), Resources.WhileConnectingToDeviceResponseToCfg_connectWasUnexpected)
				.ConfigureAwait(continueOnCapturedContext: false);

			return response;
		}
	}
}
