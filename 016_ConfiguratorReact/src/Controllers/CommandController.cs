/*
 * Exposes HTTP endpoints under api/{lang}/command that pass device commands to two injected
 * services: SMS and data resets, SIM PIN operations, file, certificate and digital-output
 * commands, and generic commands go to CommandsService, while configuration passwords go to
 * ConfigurationService. Most actions await a result object, then return 200 on success (with a
 * value, a localized message or nothing) or a 400 problem-details response built by
 * ProblemBadRequest from the result's error. The controller keeps no state of its own between
 * requests beyond the two services. Only the certificate download writes temporary files, which it
 * creates and removes within one request.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Core.Helpers;
using Configurator.Core.Services;
using Configurator.Shared;
using Configurator.Shared.Communication.Models;
using Configurator.Shared.Configuration;
using Configurator.Shared.Conventions;
using Configurator.Shared.Device;
using Configurator.Shared.DeviceInternalStatuses.Douts;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Models.Response;
using Configurator.Shared.Web;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using ConfiguratorReact.Settings;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;
using StaticResources = Configurator.StaticResources;

namespace ConfiguratorReact.Controllers
{
    /// <summary>
    /// Every action needs an authenticated user and is reachable only while the
    /// "DesktopApplication" feature is enabled. The {lang} route segment sits alongside the
    /// RequestLocalizationPipeline middleware filter, and several actions below return text from
    /// localized resources.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/{lang}/command")]
    [MiddlewareFilter(typeof(RequestLocalizationPipeline))]
    [FeatureGateAttribute("DesktopApplication")]
    public class CommandController : ControllerBase
    {
        private readonly CommandsService _commandsService;
        private readonly ConfigurationService _configurationService;

        /// <summary>
        /// Both services come from dependency injection and are only read afterwards, so every
        /// action shares the same instances the container supplies.
        /// </summary>
        public CommandController(CommandsService commandsService, ConfigurationService configurationService)
        {
            _commandsService = commandsService;
            _configurationService = configurationService;
        }

        [HttpPost("reset-sms")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> ResetSms([FromBody] ResetType resetType)
        {
            // CancellationToken.None is passed instead of a request token, so a client that
            // disconnects does not abort a reset already in progress.
            var result = await _commandsService.ResetSms(resetType, CancellationToken.None);

            return result.IsSuccess
                ? Ok()
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPost("reset-data")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> ResetData([FromBody] ResetType resetType)
        {
            // As with the SMS reset, the data reset runs without a cancellation token, and the
            // only success output is an empty 200.
            var result = await _commandsService.ResetData(resetType, CancellationToken.None);

            return result.IsSuccess
                ? Ok()
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPost("entersimpin")]
        [ProducesResponseType(200, Type = typeof(SimOperationResult))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> EnterSimPin(
            Configurator.Shared.Models.ApiRequest.SimPin.EnterPinRequest model, CancellationToken cancellationToken)
        {
            // Entering a PIN supplies just the one PIN, so the service's second PIN argument,
            // which carries the new PIN for a change, is null here.
            var result = await _commandsService.ExecuteSimPinOperationAsync(model.SimId,
                SimPinOperationCode.EnterPin, model.Pin, null, cancellationToken);
            if (result.IsSuccess)
            {
                // The service's raw Result is overwritten with its localized text before
                // serialization, so the client receives readable text rather than the raw outcome.
                result.Value.Result = result.Value.GetLocalizedResult();
                return Ok(result.Value);
            }

            return this.ProblemBadRequest(result.Error);
        }

        [HttpPost("changesimpin")]
        [ProducesResponseType(200, Type = typeof(SimOperationResult))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> ChangeSimPin(
            Configurator.Shared.Models.ApiRequest.SimPin.ChangePinRequest model, CancellationToken cancellationToken)
        {
            // Changing a PIN is the only SIM operation that fills both PIN arguments: the current
            // PIN and then the new one.
            var result = await _commandsService.ExecuteSimPinOperationAsync(model.SimId,
                SimPinOperationCode.ChangePin, model.CurrentPin, model.NewPin, cancellationToken);
            if (result.IsSuccess)
            {
                result.Value.Result = result.Value.GetLocalizedResult();
                return Ok(result.Value);
            }

            return this.ProblemBadRequest(result.Error);
        }

        [HttpPost("disablesimpin")]
        [ProducesResponseType(200, Type = typeof(SimOperationResult))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> DisableSimPin(
            Configurator.Shared.Models.ApiRequest.SimPin.TogglePinProtectionRequest model,
            CancellationToken cancellationToken)
        {
            // Disabling and enabling protection share one request type and differ only in the
            // operation code sent to the service.
            var result = await _commandsService.ExecuteSimPinOperationAsync(model.SimId,
                SimPinOperationCode.DisablePinProtection, model.Pin, null, cancellationToken);
            if (result.IsSuccess)
            {
                result.Value.Result = result.Value.GetLocalizedResult();
                return Ok(result.Value);
            }

            return this.ProblemBadRequest(result.Error);
        }

        [HttpPost("enablesimpin")]
        [ProducesResponseType(200, Type = typeof(SimOperationResult))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> EnableSimPin(
            Configurator.Shared.Models.ApiRequest.SimPin.TogglePinProtectionRequest model,
            CancellationToken cancellationToken)
        {
            // Identical to the disable action apart from EnablePinProtection, so any change to one
            // should be mirrored in the other.
            var result = await _commandsService.ExecuteSimPinOperationAsync(model.SimId,
                SimPinOperationCode.EnablePinProtection, model.Pin, null, cancellationToken);
            if (result.IsSuccess)
            {
                result.Value.Result = result.Value.GetLocalizedResult();
                return Ok(result.Value);
            }

            return this.ProblemBadRequest(result.Error);
        }

        [HttpPost("toggleactivesim")]
        [ProducesResponseType(200, Type = typeof(SimOperationResult))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> ToggleActiveSim(
            Configurator.Shared.Models.ApiRequest.SimPin.ToggleActiveSimRequest model, CancellationToken cancellationToken)
        {
            // Switching the active SIM needs no PIN, so both PIN arguments are null and only the
            // SIM id is used.
            var result = await _commandsService.ExecuteSimPinOperationAsync(model.SimId,
                SimPinOperationCode.ToggleActiveSim, null, null, cancellationToken);
            if (result.IsSuccess)
            {
                result.Value.Result = result.Value.GetLocalizedResult();
                return Ok(result.Value);
            }

            return this.ProblemBadRequest(result.Error);
        }

        [HttpPost("setpassword")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> SetPassword([FromBody] string password, CancellationToken cancellationToken,
            [FromQuery] ConfigurationKeyType keyNo = ConfigurationKeyType.PrimaryKey)
        {
            // The body is a bare JSON string, and keyNo comes from the query string, defaulting to
            // the primary key. On success the client gets a localized confirmation message rather
            // than data.
            var result = await _configurationService.SetConfigurationPassword(password, keyNo, cancellationToken);
            return result.IsSuccess
                ? Ok(StaticResources.Resources.PasswordSet)
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPut("changepassword")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> ChangePassword(Configurator.Shared.Models.ApiRequest.ChangePasswordRequest changePasswordRequest, CancellationToken cancellationToken,
            [FromQuery] ConfigurationKeyType keyNo = ConfigurationKeyType.PrimaryKey)
        {
            // Both the current and the new password come from one request object, and keyNo picks
            // which configuration key is changed, as in SetPassword.
            var result = await _configurationService.ChangeConfigurationPassword(changePasswordRequest.CurrentPassword, changePasswordRequest.NewPassword, keyNo, cancellationToken);

            return result.IsSuccess
                ? Ok(StaticResources.Resources.PasswordChanged)
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPost("removepassword")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> RemovePassword([FromBody] string password, CancellationToken cancellationToken,
            [FromQuery] ConfigurationKeyType keyNo = ConfigurationKeyType.PrimaryKey)
        {
            // The current password must be sent to remove protection. Success returns the
            // localized "password disabled" text.
            var result = await _configurationService.RemoveConfigurationPassword(password, keyNo, cancellationToken);

            return result.IsSuccess
                ? Ok(StaticResources.Resources.PasswordDisabled)
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPost("deletefiles")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> DeleteFiles([FromBody] List<string> pathsToFilesOnDevice, CancellationToken cancellationToken)
        {
            // The list of device paths is handed over as received, and the service decides how an
            // empty list or a missing file is reported.
            var result = await _commandsService.DeleteFiles(pathsToFilesOnDevice, cancellationToken);

            return result.IsSuccess
                ? Ok()
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPost("uploadfile")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> UploadFile(CancellationToken cancellationToken)
        {
            // Request.Form throws in ASP.NET Core when the body is not form content, so this check
            // must come before any access to the form.
            if (!Request.HasFormContentType)
                return this.ProblemBadRequest(StaticResources.Resources.RequestIsNotMultipartFormData);

            var fileCollection = Request.Form.Files;

            // Exactly one file is accepted. For example, a form carrying two files produces a 400
            // whose message contains the count 2.
            if (fileCollection.Count != 1)
                return this.ProblemBadRequest(string.Format(StaticResources.Resources.Expected1FileInTheRequestPayloadActualFilesFmt0, fileCollection.Count));

            var file = fileCollection[0];
            // The target path on the device travels as a plain form field next to the file, not in
            // the route or query string.
            var pathToFileOnDevice = Request.Form["pathToFileOnDevice"];

            // The upload stream is disposed when the method returns, so the service must finish
            // reading it inside the awaited call below.
            await using var formFileStream = file.OpenReadStream();
            var result = await _commandsService.UploadFile(pathToFileOnDevice, formFileStream, cancellationToken);

            return result.IsSuccess
                ? Ok()
                : this.ProblemBadRequest(result.Error);
        }

        [HttpGet("downloadfiles")]
        [ProducesResponseType(200, Type = typeof(FileResult))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> DownloadFile(string pathToFileOnDevice, CancellationToken cancellationToken)
        {
            // This is a GET with the device path in the query string. The raw bytes are returned
            // as an octet-stream whose download name is the last path segment: "/data/log.txt"
            // becomes "log.txt".
            var result = await _commandsService.DownloadFile(pathToFileOnDevice, cancellationToken);

            return result.IsSuccess
                ? new FileContentResult(result.Value, "application/octet-stream") { FileDownloadName = Path.GetFileName(pathToFileOnDevice) }
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPost("getfileinfo")]
        [ProducesResponseType(200, Type = typeof(Configurator.Shared.Communication.DeviceFileInfo))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> GetFileInfo([FromBody] string pathToFileOnDevice, CancellationToken cancellationToken)
        {
            // The path arrives as a bare JSON string in a POST body, and the service's file info
            // object is returned unchanged on success.
            var result = await _commandsService.GetFileInfo(pathToFileOnDevice, cancellationToken);

            return result.IsSuccess
                ? Ok(result.Value)
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPost("uploadcertificate")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> UploadCertificate(CancellationToken cancellationToken)
        {
            // Uploaded files are checked against the certificate file extension before the device
            // is contacted, and a failed check returns 400 at once.
            var formFilesParsingResult = RequestHelpers.ValidateFormFiles(Request, Constants.FileExtensions.Certificate);
            if (formFilesParsingResult.IsFailure)
            {
                return this.ProblemBadRequest(formFilesParsingResult.Error);
            }

            // Only the already validated files reach the service, so an invalid upload never
            // starts a device transfer.
            var commandResult = await _commandsService.UploadCertificates(formFilesParsingResult.Value, cancellationToken);

            return commandResult.IsSuccess
                ? Ok()
                : this.ProblemBadRequest(commandResult.Error);
        }

        [HttpPost("downloadcertificates")]
        [ProducesResponseType(200, Type = typeof(FileResult))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> DownloadCertificates([FromBody] List<string> pathsToCertificatesOnDevice, CancellationToken cancellationToken)
        {
            // The result size picks the response shape: no files gives a 400 "file does not
            // exist", one file is sent directly as PEM, and two or more are zipped into a single
            // archive.
            var result = await _commandsService.DownloadCertificates(pathsToCertificatesOnDevice, cancellationToken);
            if (result.IsSuccess)
            {
                var files = result.Value;
                if (!files.Any())
                {
                    return this.ProblemBadRequest(StaticResources.Resources.FileNotExist);
                }
                else if (files.Count == 1)
                {
                    var file = files.Single();
                    return File(file.Bytes, "application/x-pem-file", file.FileName);
                }

                // The folder and archive use fixed names under the system temp directory, so their
                // paths are the same on every call.
                string tempFolder = Path.Combine(Path.GetTempPath(), "certificates");
                string archivePath = Path.Combine(Path.GetTempPath(), "certificates.zip");
                Directory.CreateDirectory(tempFolder);
                try
                {
                    // Each certificate is written under its own FileName. If two entries share a
                    // name, the later write replaces the earlier one and the archive holds one
                    // file for them.
                    foreach (var file in files)
                    {
                        await System.IO.File.WriteAllBytesAsync(Path.Combine(tempFolder, file.FileName), file.Bytes, cancellationToken);
                    }

                    // The archive is built from the folder's contents, so the certificates appear
                    // at the root of the zip without the folder name.
                    ZipFile.CreateFromDirectory(tempFolder, archivePath);
                    var fileStreamResult = File(System.IO.File.Open(archivePath, FileMode.Open), "application/zip", "certificates.zip");
                    // The archive is streamed to the response here, before the finally block
                    // deletes it; returning the FileStreamResult alone would let the framework
                    // open the file only after it had been removed, so nothing is left to execute.
                    await fileStreamResult.ExecuteResultAsync(ControllerContext);
                    return new EmptyResult();
                }
                finally
                {
                    // This cleanup also runs when writing, zipping or streaming throws or the
                    // request is cancelled, removing the folder with its files and then the
                    // archive.
                    Directory.Delete(tempFolder, true);
                    System.IO.File.Delete(archivePath);
                }
            }

            // Reached only when the service call itself failed; the branches above cover every
            // successful result.
            return this.ProblemBadRequest(result.Error);
        }

        [HttpGet("getcertificatesinfo")]
        [ProducesResponseType(200, Type = typeof(IList<Configurator.Shared.Communication.Models.FileManagement.CertificateFileInfo>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> GetCertificatesInfo(CancellationToken cancellationToken)
        {
            // The certificate list from the device is returned as is, with no file content, only
            // the info objects the service produces.
            var result = await _commandsService.GetCertificatesInfo(cancellationToken);

            return result.IsSuccess
                ? Ok(result.Value)
                : this.ProblemBadRequest(result.Error);
        }

        [HttpGet("toggledout/{id}")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> ToggleDoutState(int id, CancellationToken cancellationToken)
        {
            // This is a GET that changes device state: the output number comes from the route, and
            // success returns an empty 200.
            var result = await _commandsService.ToggleDoutState(id, cancellationToken);

            return result.IsSuccess
                ? Ok()
                : this.ProblemBadRequest(result.Error);
        }

        [HttpGet("getdouts")]
        [ProducesResponseType(200, Type = typeof(IList<Dout>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult GetDoutList(CancellationToken cancellationToken)
        {
            // The only synchronous action here. The service returns its result directly and still
            // receives the request's cancellation token.
            var result = _commandsService.GetDoutList(cancellationToken);

            return result.IsSuccess
                ? Ok(result.Value)
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPost("send-generic")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> SendGenericCommand([FromBody] GenericCommandArgs commandArgs, CancellationToken cancellationToken)
        {
            // The command arguments are passed on unchanged, and success returns a fixed localized
            // message rather than any device reply.
            var result = await _commandsService.SendGenericCommand(commandArgs, cancellationToken);

            return result.IsSuccess
                ? Ok(StaticResources.Resources.CommandSentSuccessfully)
                : this.ProblemBadRequest(result.Error);
        }

        [HttpPost("checkpassword")]
        [ProducesResponseType(200, Type = typeof(StatusResponse<Configurator.Shared.Models.ApiRequest.PasswordInfo>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<StatusResponse<Configurator.Shared.Models.ApiRequest.PasswordInfo>> CheckPassword([FromBody] Configurator.Shared.Models.ApiRequest.PasswordInfo passwordInfo, CancellationToken cancellationToken)
        {
            // The primary password is checked first and only when one is given. A non-OK status is
            // returned immediately, so the recovery password is never checked after a primary
            // failure.
            if (!string.IsNullOrEmpty(passwordInfo.Primary))
            {
                var primaryKeyCheckResponse = await _configurationService.CheckConfigurationPassword(ConfigurationKeyType.PrimaryKey, passwordInfo.Primary, cancellationToken);
                if (primaryKeyCheckResponse.Status != System.Net.HttpStatusCode.OK)
                {
                    return primaryKeyCheckResponse;
                }
            }

            // When the recovery password is empty, the result is OK with a null body. If both
            // passwords are empty, nothing is checked and OK is returned; otherwise the recovery
            // check's own response becomes the result.
            return string.IsNullOrEmpty(passwordInfo.Recovery)
                ? new StatusResponse<Configurator.Shared.Models.ApiRequest.PasswordInfo>(System.Net.HttpStatusCode.OK, null)
                : await _configurationService.CheckConfigurationPassword(ConfigurationKeyType.RecoveryKey, passwordInfo.Recovery, cancellationToken);
        }
    }
}
