/*
 * Opens and closes the FT link and runs the protocol handshake on top of it. Connect opens the
 * link, sends a Connect request accepting Ack or Nack, and closes the link again if either step
 * fails. Disconnect sends a Disconnect request that needs an Ack and closes the link in every
 * outcome. Initialize hands the current device to the shared FtConnectionContext, whose
 * CurrentDevice the configuration manager later fills with read parameters.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.FtCommon;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using EnsureThat;
using NLog;
using Jalterex.Tms.ProtoMessages;
using static Configurator.StaticResources.Resources;

namespace Configurator.Core.Communication.ConnectionManagers.Ft;

internal class FtDeviceConnect : IDeviceConnectManagement
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    private readonly FtConnectionContext _connectionContext;

    public FtDeviceConnect(FtConnectionContext connectionContext)
    {
        _connectionContext = EnsureArg6.IsNotNull(connectionContext);
    }

    /// <summary>
    /// Reads the link from the shared context on each use, so all managers built on that context
    /// share one link.
    /// </summary>
    private global::Communication.Base.Interfaces.ILink Link => _connectionContext.Link;

    /// <inheritdoc />
    public void Initialize(CurrentDevice currentDevice)
    {
        _connectionContext.SetCurrentDevice(currentDevice);
    }

    /// <inheritdoc />
    public async Task<Result> Connect(string target, CancellationToken cancellationToken)
    {
        Log.Info($"Trying to connect to FT device on {target}. Opening connection.");
        // A failed open still calls Close before returning the open error, so the link is reset
        // for the next attempt.
        var linkResult = await Link.OpenAsync(target, cancellationToken).ConfigureAwait(false);
        if (linkResult.IsFailure)
        {
            Link.Close();
            Log.Error(linkResult.Error);
            return linkResult;
        }

        Log.Debug($"Sending connect command to FT device on {target}");
        var sendConnectCommandResult = await SendConnectCommand(cancellationToken).ConfigureAwait(false);

        // On a failed handshake the link is closed, so a later Connect starts again from the open
        // step.
        if (!sendConnectCommandResult.IsSuccess)
        {
            Log.Error(sendConnectCommandResult.Error);
            Link.Close();
            return sendConnectCommandResult;
        }

        Log.Info("Successfully connected to FT device on " + target);
        return Result.Ok();
    }

    /// <inheritdoc />
    public async Task<Result> Disconnect(string target, CancellationToken cancellationToken)
    {
        Log.Info($"Trying to disconnect from FT device on {target}, Sending disconnect command.");

        // The finally closes the link even when the disconnect command fails, throws or is
        // cancelled.
        try
        {
            var sendDisconnectResult = await SendDisconnectCommand(cancellationToken).ConfigureAwait(false);
            if (!sendDisconnectResult.IsSuccess)
            {
                Log.Error(sendDisconnectResult.Error);
                return sendDisconnectResult;
            }
        }
        finally
        {
            Log.Debug($"Closing connection to {target}.");
            Link.Close();
        }

        Log.Info("Successfully disconnected from FT device on " + target);
        return Result.Ok();
    }

    private async Task<Result> SendConnectCommand(CancellationToken ct)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            Connect = new ConnectRequest()
        };

        // Any failure, including a Nack, is reduced to the localized FailedToConnectToFTDevice
        // text, and the underlying error is not returned.
        var responseResult = await _connectionContext.SendRequestGetAckOrNackResponseAsync(request, ct);
        if (!responseResult.IsSuccess)
        {
            return Result.Fail(FailedToConnectToFTDevice);
        }

        return Result.Ok();
    }

    private async Task<Result> SendDisconnectCommand(CancellationToken ct)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            Disconnect = new DisconnectRequest()
        };

        // Unlike connect, disconnect accepts only an Ack; every failure maps to
        // FailedToDisconnectFromFTDevice.
        var responseResult = await _connectionContext.SendRequestGetAckResponseAsync(request, ct);
        return responseResult.IsSuccess
            ? Result.Ok()
            : Result.Fail(FailedToDisconnectFromFTDevice);
    }
}
