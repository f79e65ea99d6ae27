/*
 * Exports stored device configurations to .cfg files or streams, writes changed parameters to a
 * connected device, and manages the device's primary and recovery configuration passwords. Export
 * paths load a configuration through the data service, optionally overlay caller values, load
 * dependency-tree contexts and collect parameter id/value pairs, optionally only modified ones and
 * without password entries, before handing them to the communication layer. Dependency-tree
 * changes are saved only after a successful store. SaveToDevice pulls password parameters out of
 * the changed set so they go through keyword set, change or remove commands instead of the plain
 * parameter write. The password methods update the device, the keywords cached on the current
 * device and, when a layout is loaded, the matching configuration parameter through the editing
 * service.
 */
using Configurator.Base.Device;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.DependencyTreeContext;
using Configurator.Core.Helpers;
using Configurator.Core.Portation;
using Configurator.Data;
using Configurator.ParameterEditor.Models;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.Shared.Communication;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models;
using Configurator.Shared.Models.ApiRequest;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.Response;
using Configurator.Shared.Web;
using NLog;
using Configurator.StaticResources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Configurator.Core.Services;

public class ConfigurationService
{
	private static readonly NLog.Logger Logger= LogManager.GetCurrentClassLogger();
	private readonly ICommunication _communication;
	/// <summary>
	/// Shared device state: connection flag, cached primary and recovery keywords, and the loaded
	/// layout. The password methods read and write it.
	/// </summary>
	private readonly CurrentDevice _currentDevice;
	private readonly IDtModerator _dtModerator;
	private readonly IDataService _dataService;
	private readonly ParametersEditingService _parametersEditingService;
	/// <summary>
	/// Per device family, parameter ids that a modified-only export forces to Modified so they are
	/// always written; families not listed get no extra ids.
	/// </summary>
	public static IReadOnlyDictionary<DeviceFamily, int[]> RequiredConfigurationParameterIds { get; } = new Dictionary<DeviceFamily, int[]>
	{
		[DeviceFamily.FMB] = new[] { 13003 },
		[DeviceFamily.FMC] = new[] { 13003 },
		[DeviceFamily.TMT] = new[] { 13003 },
	}.AsReadOnly();

	public ConfigurationService(ICommunication communication, CurrentDevice currentDevice, IDtModerator dtModerator, IDataService dataService, ParametersEditingService parametersEditingService)
	{
		_communication = communication;
		_currentDevice = currentDevice;
		_dtModerator = dtModerator;
		_dataService = dataService;
		_parametersEditingService = parametersEditingService;
	}

	/// <summary>
	/// Contexts are loaded with frames from the data service before the layout is checked, so a
	/// configuration without a layout still gets its contexts loaded and then fails with
	/// GetLayoutFail.
	/// </summary>
	public async Task<Result> StoreConfigurationToFileAsync(int id, IEnumerable<ParameterToSave>? parameters, string filepath, bool modifiedOnly, bool skipPasswords, CancellationToken cancellationToken)
	{
		// The configuration is read with its parameters, so an export reflects the stored values
		// plus the overrides passed in.
		var deviceConfiguration = await _dataService.GetDeviceConfigurationAsync(id, includeParameterEntities: true);
		// A missing configuration fails before anything is loaded or written.
		if (deviceConfiguration == null)
		{
			return Result.Fail(Resources.GetParametersFail);
		}

		if (parameters != null)
		{
			// Overrides are applied before LoadParameterContexts, so the contexts are built from
			// the overridden values.
			UpdateParameters(deviceConfiguration.Properties, parameters);
		}

		var dependableFrames = await _dataService.GetDependableFramesAsync(id);

		_dtModerator.LoadParameterContexts(deviceConfiguration.Properties, dependableFrames);

		var deviceLayout = deviceConfiguration.Layout;
		if (deviceLayout == null)
		{
			return Result.Fail(Resources.GetLayoutFail);
		}

		var appVersion = Assembly.GetExecutingAssembly().GetVersion().ToString(3);
		var configurationPortation = new ConfigurationPortation(deviceLayout, appVersion);

		var deviceParameters = GetCurrentConfigurationValues(deviceConfiguration, modifiedOnly, skipPasswords);

		// The suffix check is case-sensitive: "backup" becomes "backup.cfg", while "backup.CFG"
		// becomes "backup.CFG.cfg".
		if (!filepath.EndsWith(".cfg"))
		{
			filepath += ".cfg";
		}

		// When passwords are skipped, both password ids become -1 instead of the layout's keyword
		// ids, and GetCurrentConfigurationValues also drops their values.
		var passwordIds = skipPasswords
			? new ConfigurationPasswordIds(-1, -1)
			: new ConfigurationPasswordIds(deviceLayout.Keyword, deviceLayout.RecoveryKeyword)
			;

		var result = await _communication.Configuration.OnStoreConfigurationToFileAsync(deviceParameters, configurationPortation, filepath, passwordIds, cancellationToken);
		// A failed write returns its error and leaves dependency-tree changes unsaved.
		if (result.IsSuccess)
		{
			await _dtModerator.SaveDependencyTreeChanges();
		}

		return result;
	}

	/// <summary>
	/// Exports raw id/value strings using the current device's layout and its keyword ids, with no
	/// modified-only or skip-password option. Keys that do not parse as int are dropped:
	/// {"101":"5","name":"x"} yields {101:"5"}. Two keys parsing to the same id, such as "101" and
	/// "0101", make ToDictionary throw.
	/// </summary>
	public async Task<Result> StoreConfigurationToFileAsync(Dictionary<string, string> parameterResponses, string filepath, CancellationToken cancellationToken)
	{
		var deviceParameters =
			parameterResponses.Where(x => int.TryParse(x.Key, out _))
				.ToDictionary(x => int.Parse(x.Key), x => x.Value);

		var appVersion = Assembly.GetExecutingAssembly().GetVersion().ToString(3);
		var configurationPortation = new ConfigurationPortation(_currentDevice.Layout, appVersion);

		if (!filepath.EndsWith(".cfg"))
		{
			filepath += ".cfg";
		}

		return await _communication.Configuration.OnStoreConfigurationToFileAsync(deviceParameters, configurationPortation, filepath, new ConfigurationPasswordIds(_currentDevice.Layout.Keyword, _currentDevice.Layout.RecoveryKeyword), cancellationToken);
	}

	/// <summary>
	/// Same as the file export up to the overrides. The private overload then takes its dependable
	/// frames from the layout rather than from the data service.
	/// </summary>
	public async Task<Result<Stream>> StoreConfigurationToStreamAsync(int configurationId, bool modifiedOnly, bool skipPasswords, IEnumerable<ParameterToSave>? parameters = null)
	{
		var deviceConfiguration = await _dataService.GetDeviceConfigurationAsync(configurationId, includeParameterEntities: true);
		if (deviceConfiguration == null)
		{
			return Result.Fail<Stream>(Resources.GetParametersFail);
		}

		if (parameters != null)
		{
			UpdateParameters(deviceConfiguration.Properties, parameters);
		}

		return await StoreConfigurationToStreamAsync(deviceConfiguration, modifiedOnly, skipPasswords);
	}

	/// <summary>
	/// Ids not present in the configuration are ignored. The second argument passes the inverse of
	/// IsModified.
	/// </summary>
	private static void UpdateParameters(IDictionary<int, ParameterContext> parameters, IEnumerable<ParameterToSave> newParameterValues)
	{
		foreach (var newParamValue in newParameterValues)
		{
			if (parameters.TryGetValue(newParamValue.Id, out var param))
			{
				param.UpdateParameterValue(newParamValue.Value, !newParamValue.IsModified);
			}
		}
	}

	/// <summary>
	/// Dependable frames are every layout frame with a non-empty VisibilityDependOnId. The
	/// remaining steps match the file export, ending with a stream result instead of a written
	/// file.
	/// </summary>
	private async Task<Result<Stream>> StoreConfigurationToStreamAsync(DeviceConfiguration deviceConfiguration, bool modifiedOnly, bool skipPasswords)
	{
		var deviceLayout = deviceConfiguration.Layout;
		if (deviceLayout == null)
		{
			return Result.Fail<Stream>(Resources.GetLayoutFail);
		}

		var dependableFrames = deviceLayout.FindAllFrames()
			.Where(f => !string.IsNullOrEmpty(f.VisibilityDependOnId))
			.ToList();
		_dtModerator.LoadParameterContexts(deviceConfiguration.Properties, dependableFrames);

		var appVersion = Assembly.GetExecutingAssembly().GetVersion().ToString(3);
		var configurationPortation = new ConfigurationPortation(deviceLayout, appVersion);

		var deviceParameters = GetCurrentConfigurationValues(deviceConfiguration, modifiedOnly, skipPasswords);

		var passwordIds = skipPasswords
			? new ConfigurationPasswordIds(-1, -1)
			: new ConfigurationPasswordIds(deviceLayout.Keyword, deviceLayout.RecoveryKeyword)
			;

		var result = await _communication.Configuration.OnStoreConfigurationToStreamAsync(deviceParameters, configurationPortation, passwordIds);
		if (result.IsSuccess)
		{
			await _dtModerator.SaveDependencyTreeChanges();
		}

		return result;
	}

	/// <summary>
	/// Needs a connected device. Steps: fetch changed parameters from the dependency tree, split
	/// off password parameters, drop ids the device does not report, write the remainder, then
	/// optionally write the passwords.
	/// </summary>
	public async Task<Result> SaveToDevice(int configurationId, IEnumerable<ParameterToSave>? parameters, bool savePasswordToDevice)
	{
		if (!_currentDevice.Connected)
		{
			return Result.Fail(Resources.NotConnected);
		}

		var changedParameterResult = await _dtModerator.GetChangedParametersAsync(configurationId, parameters);
		if (changedParameterResult.IsFailure)
		{
			return Result.Fail(changedParameterResult.Error);
		}

		var changedParameters = changedParameterResult.Value;
		// FindModifiedPasswordAsync removes password entries from changedParameters in place.
		// Because this runs before the reported-parameter filter, password changes survive even
		// for ids the device does not report.
		var passwordParameters = await FindModifiedPasswordAsync(changedParameters, configurationId);
		changedParameters = ParametersHelper.RemoveParametersNotReportedByDevice(_currentDevice, changedParameters).ToList();

		var saveToDeviceResult = Result.Ok();
		// With no regular changes, the call fails with NoChangesFound unless there are password
		// changes and savePasswordToDevice is true. For example, one changed password with
		// savePasswordToDevice false returns NoChangesFound.
		if (changedParameters.Any())
		{
			saveToDeviceResult = await _communication.Configuration.OnStoreConfigurationAsyncCommand(changedParameters, CancellationToken.None);
			if (saveToDeviceResult.IsFailure)
			{
				return saveToDeviceResult;
			}
		}
		else if (!passwordParameters.Any() || !savePasswordToDevice)
		{
			return Result.Fail(Resources.NoChangesFound);
		}

		// The password outcome replaces the successful write result, so a password failure is what
		// the caller sees.
		if (savePasswordToDevice)
		{
			saveToDeviceResult = await SavePasswords(passwordParameters);
		}
		// Runs after the regular write succeeded, whatever the password outcome.
		await _dtModerator.SaveDependencyTreeChanges();

		return saveToDeviceResult;
	}

	/// <summary>
	/// Writes passwords in ascending id order and stops at the first failure; passwords already
	/// written stay on the device.
	/// </summary>
	private async ValueTask<Result> SavePasswords(IEnumerable<ParameterObjectWithType> changedParameters)
	{
		foreach (var passwordParameter in changedParameters.OrderBy(param => param.Id))
		{
			var parameterObject = new ParameterObjectWithType
			{
				Id = passwordParameter.Id,
				ParameterType = LayoutModels.Enums.ParameterType.Undefined,
				Value = passwordParameter.Value,
			};

			// The key type comes from comparing against the Keywords enum value, not the layout's
			// RecoveryKeyword id. Any other id is treated as primary.
			var passwordType = parameterObject.Id == (int)Keywords.RecoveryKeyWord
				? ConfigurationKeyType.Recovery
				: ConfigurationKeyType.Primary;
			var result = await SavePasswordToDeviceAsync(parameterObject, passwordType);
			if (result.IsFailure)
			{
				return result;
			}
		}

		return Result.Ok();
	}

	/// <summary>
	/// The current keyword is entered first and that result is not inspected; then the change is
	/// requested. Transport errors pass through unchanged, and a device refusal becomes
	/// FailedToChangePassword.
	/// </summary>
	public async Task<Result> ChangeConfigurationPassword(string currentPassword, string newPassword, ConfigurationKeyType keyNo, CancellationToken cancellationToken)
	{
		if (!_currentDevice.Connected)
		{
			return Result.Fail(Resources.NotConnected);
		}

		await _communication.Security.EnterKeyword(currentPassword, cancellationToken);
		var result = await _communication.Security.ChangeKeyword(currentPassword, newPassword, keyNo, cancellationToken);
		if (result.IsFailure)
			return result;

		if (!result.Value.ResultSuccess)
		{
			return Result.Fail(Resources.FailedToChangePassword);
		}

		// With a layout loaded, the new password is written into the matching keyword parameter of
		// the configuration, and the DtResponse is returned inside Ok.
		if (_currentDevice.Layout != null)
		{
			Result<DtResponse?> dtResult;
			if (keyNo == ConfigurationKeyType.Recovery)
			{
				dtResult = await _parametersEditingService.UpdateParameterAsync(
							_currentDevice.Layout!.ConfigurationId,
							_currentDevice.Layout!.RecoveryKeyword,
							newPassword,
							false,
							true,
							cancellationToken);
			}
			else
			{
				dtResult = await _parametersEditingService.UpdateParameterAsync(
							_currentDevice.Layout!.ConfigurationId,
							_currentDevice.Layout!.Keyword,
							newPassword,
							false,
							true,
							cancellationToken);
			}

			if (dtResult.IsFailure)
			{
				return Result.Fail(dtResult.Error);
			}

			return Result.Ok(dtResult.Value);
		}

		return result;
	}

	/// <summary>
	/// Disabling the primary key first re-enters it and changes it to itself; any failure there is
	/// reported as FailedToDisablePassword. The keyword is then removed on the device, the cache is
	/// cleared and the configuration parameter is set to an empty string.
	/// </summary>
	public async Task<Result> RemoveConfigurationPassword(string password, ConfigurationKeyType keyNo, CancellationToken cancellationToken)
	{
		if (!_currentDevice.Connected)
		{
			return Result.Fail(Resources.NotConnected);
		}

		if (keyNo == ConfigurationKeyType.Primary)
		{
			await _communication.Security.EnterKeyword(password, cancellationToken);
			// ChangeConfigurationPassword enters the keyword again and also mirrors the unchanged
			// password into the layout parameter when a layout is loaded.
			var result = await ChangeConfigurationPassword(password, password, keyNo, cancellationToken);
			if (result.IsFailure)
			{
				return Result.Fail(Resources.FailedToDisablePassword);
			}
		}

		var removeResult = await _communication.Security.RemoveKeyword(keyNo, cancellationToken);
		if (removeResult.IsFailure)
		{
			return removeResult;
		}
		if (!removeResult.Value.ResultSuccess)
		{
			return Result.Fail(Resources.FailedToDisablePassword);
		}

		// Any key type other than the two handled throws, after the device has already removed the
		// keyword.
		switch (keyNo)
		{
			case ConfigurationKeyType.Primary:
				_currentDevice.Keyword = null;
				break;
			case ConfigurationKeyType.Recovery:
				_currentDevice.RecoveryKeyword = null;
				_currentDevice.HasRecoveryKeyword = false;
				break;
			default:
				throw new ArgumentException($"Not expected key ({keyNo})", nameof(keyNo));
		}

		if (_currentDevice.Layout != null)
		{
			Result<DtResponse?> dtResult;
			if (keyNo == ConfigurationKeyType.Recovery)
			{
				dtResult = await _parametersEditingService.UpdateParameterAsync(
					_currentDevice.Layout!.ConfigurationId,
					_currentDevice.Layout!.RecoveryKeyword,
					string.Empty,
					false,
					true,
					cancellationToken);
			}
			else
			{
				dtResult = await _parametersEditingService.UpdateParameterAsync(
					_currentDevice.Layout!.ConfigurationId,
					_currentDevice.Layout!.Keyword,
					string.Empty,
					false,
					true,
					cancellationToken);
			}

			return Result.Ok(dtResult.Value);
		}

		return removeResult;
	}

	/// <summary>
	/// Sets a keyword where none existed, passing the new password as both arguments. On success
	/// the cache is updated and, when a layout is loaded, the configuration parameter too; the
	/// results of those parameter updates are not checked.
	/// </summary>
	public async Task<Result> SetConfigurationPassword(string password, ConfigurationKeyType keyNo, CancellationToken cancellationToken)
	{
		if (!_currentDevice.Connected)
		{
			return Result.Fail(Resources.NotConnected);
		}

		var result = await _communication.Security.SetKeyword(password, password, keyNo, cancellationToken);
		if (result.IsFailure)
		{
			return result;
		}

		// Only the length is logged: "abc" appears as "***", and a null password as an empty
		// string.
		Logger.Trace($"SetConfigurationPassword({keyNo}, pwd:{new string('*', password?.Length ?? 0)}) -> result.Value:{result.Value}");

		if (!result.Value.ResultSuccess)
		{
			return Result.Fail(Resources.FailedToSetPassword);
		}
		
		switch (keyNo)
		{
			case ConfigurationKeyType.Primary:
				_currentDevice.Keyword = password;
				break;
			case ConfigurationKeyType.Recovery:
				_currentDevice.RecoveryKeyword = password;
				// An empty recovery password leaves HasRecoveryKeyword false.
				_currentDevice.HasRecoveryKeyword = !string.IsNullOrEmpty(password);
				break;
			default:
				throw new ArgumentException($"Not expected key ({keyNo})");
		}

		if (_currentDevice.Layout != null)
		{
			if (keyNo == ConfigurationKeyType.Recovery)
			{
				await _parametersEditingService.UpdateParameterAsync(
					_currentDevice.Layout!.ConfigurationId,
					_currentDevice.Layout!.RecoveryKeyword,
					password,
					false,
					true,
					cancellationToken);
			}
			else
			{
				await _parametersEditingService.UpdateParameterAsync(
					_currentDevice.Layout!.ConfigurationId,
					_currentDevice.Layout!.Keyword,
					password,
					false,
					true,
					cancellationToken);
			}
		}

		return Result.Ok();
	}

	/// <summary>
	/// Maps the check result to HTTP statuses: not connected gives 500, success gives 200 with no
	/// body, NotSupported gives 422, and any other error gives 400.
	/// </summary>
	public async Task<StatusResponse<PasswordInfo?>> CheckConfigurationPassword(ConfigurationKeyType keyNo, string keyword, CancellationToken cancellationToken)
	{
		if (!_currentDevice.Connected)
		{
			Logger.Error("Device not connected, CheckConfigurationPassword() failed");
			return new StatusResponse<PasswordInfo?>(HttpStatusCode.InternalServerError, new PasswordInfo(keyNo, Resources.NotConnected));
		}

		var result = await _communication.Security.CheckKeyword(keyNo, keyword, cancellationToken);

		if (result.IsSuccess)
		{
			return new StatusResponse<PasswordInfo?>(HttpStatusCode.OK, null);
		}

		// Matches on the error text, so 422 is chosen only when the communication layer returns
		// exactly the NotSupported resource string.
		if (result.Error == Resources.NotSupported)
		{
			Logger.Error($"CheckConfigurationPassword({keyNo}) failed: {result.Error}");
			return new StatusResponse<PasswordInfo?>(HttpStatusCode.UnprocessableEntity, new PasswordInfo(keyNo, result.Error));
		}
		Logger.Warn($"CheckConfigurationPassword({keyNo}) failed: {result.Error}");
		return new StatusResponse<PasswordInfo?>(HttpStatusCode.BadRequest, new PasswordInfo(keyNo, result.Error));
	}

	/// <summary>
	/// Keys are ParameterId values; two contexts with the same id make ToDictionary throw. The
	/// modified-only branch dereferences Layout and sets the required ids to Modified on the shared
	/// contexts, which stays in effect after the call.
	/// </summary>
	private static Dictionary<int, string> GetConfigurationValues(DeviceConfiguration deviceConfiguration, bool modifiedOnly)
	{
		var listOfParameters = deviceConfiguration.Properties;

		if (modifiedOnly)
		{
			EnsureRequiredParametersEnabled(listOfParameters, deviceConfiguration.Layout!.DeviceFamily);
			return listOfParameters.Values
				.Where(x => x.Modified)
				.ToDictionary(x => x.ParameterProperties.ParameterId, x => x.ParameterProperties.ParameterValue);
		}
		
		return listOfParameters.Values
			.ToDictionary(x => x.ParameterProperties.ParameterId, x => x.ParameterProperties.ParameterValue);
	}

	/// <summary>
	/// Families absent from the table, and required ids missing from the configuration, are skipped
	/// silently.
	/// </summary>
	private static void EnsureRequiredParametersEnabled(IDictionary<int, ParameterContext> listOfParameters, DeviceFamily deviceFamily)
	{
		if (!RequiredConfigurationParameterIds.TryGetValue(deviceFamily, out var requiredParameterIds))
		{
			return;
		}

		foreach (var requiredParameterId in requiredParameterIds)
		{
			if (listOfParameters.TryGetValue(requiredParameterId, out var param))
			{
				param.Modified = true;
			}
		}
	}

	/// <summary>
	/// A null parameter counts as success. The current password comes from the device cache for the
	/// given key type. Any failure, or a device refusal, is reported as FailedToUpdatePassword.
	/// CancellationToken.None makes these device calls uncancellable.
	/// </summary>
	private async Task<Result> SavePasswordToDeviceAsync(ParameterObjectWithType passwordParameter, ConfigurationKeyType passwordType)
	{
		if (passwordParameter == null)
		{
			return Result.Ok();
		}

		var ct = CancellationToken.None;

		var currentPassword = passwordType == ConfigurationKeyType.Primary
			? _currentDevice.Keyword
			: _currentDevice.RecoveryKeyword;
		var result = await SavePasswordToDeviceAsync(passwordParameter.Value, currentPassword, passwordType, ct);
		if (result.IsFailure || !result.Value.ResultSuccess)
			return Result.Fail(Resources.FailedToUpdatePassword);

		// reenter pin, if new password was set
		if (passwordType == ConfigurationKeyType.Primary &&
		    !result.Value.IsAuthorized)
		{
			await _communication.Security.EnterKeyword(passwordParameter.Value, ct);
		}

		return Result.Ok();
	}

	/// <summary>
	/// Decision table on the cached and new values. Both empty returns success with no device call.
	/// Empty to non-empty calls SetKeyword. Non-empty to empty calls RemoveKeyword. Both non-empty
	/// calls ChangeKeyword, even when the two values are equal.
	/// </summary>
	private async Task<Result<KeywordInfo>> SavePasswordToDeviceAsync(string newPassword, string? currentPassword, ConfigurationKeyType passwordType, CancellationToken ct)
	{
		if (string.IsNullOrEmpty(currentPassword))
		{
			// switch from empty to non-empty value
			if (string.IsNullOrEmpty(newPassword))
			{
				Logger.Info("Device's password has not changed, no action needed");
				return Result.Ok(new KeywordInfo(true, true));
			}

			Logger.Info("Setting a new configuration password to device");
			return await _communication.Security.SetKeyword(newPassword, newPassword, passwordType, ct);
		}

		// switch from non-empty to empty value
		if (string.IsNullOrEmpty(newPassword))
		{
			Logger.Info("Removing device's configuration password");
			return await _communication.Security.RemoveKeyword(passwordType, ct);
		}

		// password change
		Logger.Info("Changing device's configuration password");
		return await _communication.Security.ChangeKeyword(currentPassword, newPassword, passwordType, ct);
	}

	/// <summary>
	/// Matches entries on the layout's Keyword and RecoveryKeyword ids, returns them and removes
	/// them from the caller's list.
	/// </summary>
	private async Task<ParameterObjectWithType[]> FindModifiedPasswordAsync(List<ParameterObjectWithType> modifiedParameters, int configurationId)
	{
		// Only the layout is needed, so the parameters are not read. The code assumes the
		// configuration and its Layout are present; a null Layout will throw here.
		var configuration = await _dataService.GetDeviceConfigurationAsync(configurationId, includeParameterEntities: false);

		// remove password parameters from modified parameters list (just to be sure)
		var passwordParameters = modifiedParameters
			.Where(parameter => parameter.Id == configuration!.Layout.Keyword || parameter.Id == configuration.Layout.RecoveryKeyword)
			.ToArray();

		// Iterating the array snapshot rather than the list lets entries be removed without
		// invalidating the enumeration.
		foreach (var passwordParameter in passwordParameters)
		{
			modifiedParameters.Remove(passwordParameter);
		}

		return passwordParameters;
	}

	/// <summary>
	/// Without skipPasswords, the values come back unchanged.
	/// </summary>
	private static Dictionary<int, string> GetCurrentConfigurationValues(DeviceConfiguration deviceConfiguration, bool modifiedOnly, bool skipPasswords)
	{
		var result = GetConfigurationValues(deviceConfiguration, modifiedOnly);
		if (!skipPasswords)
		{
			return result;
		}

		// Ids 10 and 11 are removed here, as well as the layout's Keyword and RecoveryKeyword ids.
		result.Remove((int)Keywords.SaveKeyWord);
		result.Remove((int)Keywords.RecoveryKeyWord);
		// Removing an id that is not present does nothing, so overlap between the enum ids and the
		// layout ids is harmless.
		if (deviceConfiguration.Layout != null)
		{
			result.Remove(deviceConfiguration.Layout.Keyword);
			result.Remove(deviceConfiguration.Layout.RecoveryKeyword);
		}
		return result;
	}
}
