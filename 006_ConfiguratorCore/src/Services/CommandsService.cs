using System.IO;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Models;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Conventions;
using Configurator.Shared.Device;
using Configurator.Shared.DeviceInternalStatuses.Douts;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using Microsoft.AspNetCore.Http;

namespace Configurator.Core.Services;

/// <summary>
/// The device commands the command page sends: counter resets, SIM PIN operations, files and
/// certificates on the device, digital outputs and raw commands.
/// </summary>
public class CommandsService
{
    private readonly ICommunication _communication;
    private readonly CurrentDevice _currentDevice;

    public CommandsService(ICommunication communication, CurrentDevice currentDevice)
    {
        _communication = communication;
        _currentDevice = currentDevice;
    }

    public Task<Result> ResetSms(ResetType resetType, CancellationToken ct) => resetType == ResetType.Sent
        ? _communication.Status.OnResetSentSms(ct)
        : _communication.Status.OnResetReceivedSms(ct);

    public Task<Result> ResetData(ResetType resetType, CancellationToken ct) => resetType == ResetType.Sent
        ? _communication.Status.OnResetSentData(ct)
        : _communication.Status.OnResetReceivedData(ct);

    /// <summary>
    /// The PIN attempts left are read from the device after the operation: an FT tracker's SIM
    /// status, otherwise the info's (the active SIM's).
    /// </summary>
    public async Task<Result<SimOperationResult>> ExecuteSimPinOperationAsync(int simId, SimPinOperationCode operationCode,
        string currentPin, string newPin, CancellationToken ct)
    {
        var operation = await _communication.Security.OnSimPinOperationAsyncCommand(simId, operationCode, currentPin, newPin, ct);
        if (operation.IsFailure)
        {
            return Result.Fail<SimOperationResult>(operation.Error, operation.ErrorTitle);
        }

        var security = await _communication.Status.GetSimSecurityStatusAsync(ct);
        var attemptsLeft = security.IsSuccess && security.Value is FtSimSecurityStatus ft
            ? (int)(ft.SimStatuses?.FirstOrDefault(sim => (int)sim.SimSlot == simId)?.PinAttemptsLeft ?? 0)
            : await _communication.Generic.OnGetDeviceInfo(ct) is { IsSuccess: true } info ? info.Value.ActiveSimRetryLeft : 0;
        return Result.Ok(new SimOperationResult(operation.Value, attemptsLeft));
    }

    public Task<Result> DeleteFiles(List<string> pathsToFilesOnDevice, CancellationToken ct) =>
        _communication.Files.DeleteFilesFromDevice(pathsToFilesOnDevice, ct);

    public Task<Result> UploadFile(string pathToFileOnDevice, Stream fileStream, CancellationToken ct) =>
        string.IsNullOrEmpty(pathToFileOnDevice)
            ? Task.FromResult(Result.Fail(Resources.InvalidFileUploadRequest))
            : _communication.Files.UploadFileToDevice(fileStream, pathToFileOnDevice, false, ct);

    public Task<Result<byte[]>> DownloadFile(string pathToFileOnDevice, CancellationToken ct) =>
        _communication.Files.DownloadFileFromDevice(pathToFileOnDevice, (_, _) => Task.CompletedTask, ct);

    public Task<Result<DeviceFileInfo>> GetFileInfo(string pathToFileOnDevice, CancellationToken ct) =>
        _communication.Files.RequestFileInfo(pathToFileOnDevice, ct);

    /// <summary>
    /// Each certificate is sent under its own file name; the first failure stops the rest.
    /// </summary>
    public async Task<Result> UploadCertificates(IEnumerable<IFormFile> certificates, CancellationToken ct)
    {
        foreach (var certificate in certificates)
        {
            await using var stream = certificate.OpenReadStream();
            var result = await _communication.Files.UploadFileToDevice(stream, Path.GetFileName(certificate.FileName), true, ct);
            if (result.IsFailure)
            {
                return result;
            }
        }

        return Result.Ok();
    }

    public Task<Result<List<DownloadedFile>>> DownloadCertificates(List<string> pathsToCertificatesOnDevice, CancellationToken ct) =>
        _communication.Files.DownloadCertificateFilesFromDevice(pathsToCertificatesOnDevice, (_, _) => Task.CompletedTask, ct);

    public Task<Result<List<CertificateFileInfo>>> GetCertificatesInfo(CancellationToken ct) =>
        _communication.Files.ListExistingCertificateFiles(ct);

    /// <summary>
    /// Switches the output to the state opposite to the one the last status showed.
    /// </summary>
    public async Task<Result> ToggleDoutState(int id, CancellationToken ct)
    {
        var dout = GetDouts().FirstOrDefault(d => d.Id == id);
        if (dout is null)
        {
            return Result.Fail(Resources.ParamDoesNotExist);
        }

        return dout.State == DoutState.Active
            ? await _communication.Generic.ToggleOffDoutAsync(id, ct)
            : await _communication.Generic.ToggleOnDoutAsync(id, ct);
    }

    public Result<IList<Dout>> GetDoutList(CancellationToken ct) =>
        _currentDevice.CurrentStatuses is FmbDeviceStatus
            ? Result.Ok<IList<Dout>>(GetDouts().ToList())
            : Result.Fail<IList<Dout>>(Resources.NoDataAvailable);

    /// <summary>
    /// Ids are hexadecimal command and response ids, the payload hexadecimal bytes.
    /// </summary>
    public async Task<Result> SendGenericCommand(GenericCommandArgs commandArgs, CancellationToken ct)
    {
        StatusTransferArgs args;
        try
        {
            args = new StatusTransferArgs
            {
                RequestId = (CommandId)Convert.ToInt32(commandArgs.RequestId, 16),
                ResponseAckId = (ResponseId)Convert.ToInt32(commandArgs.ResponseAckId, 16),
                ResponseNackId = (ResponseId)Convert.ToInt32(commandArgs.ResponseNackId, 16),
                PayloadBytes = string.IsNullOrEmpty(commandArgs.Payload) ? [] : Convert.FromHexString(commandArgs.Payload.Replace(" ", string.Empty)),
                ResponseTimeout = commandArgs.Timeout,
            };
        }
        catch (Exception ex) when (ex is FormatException or ArgumentException or OverflowException)
        {
            return Result.Fail(Resources.WrongParametersWerePassedToRequest);
        }

        return await _communication.Generic.OnExecuteDynamicCommand(args, ct);
    }

    private IEnumerable<Dout> GetDouts() =>
        (_currentDevice.CurrentStatuses as FmbDeviceStatus)?.DoutInformation ?? Enumerable.Empty<Dout>();
}
