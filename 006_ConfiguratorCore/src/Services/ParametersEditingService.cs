/*
 * Every editing path gets parameter contexts from the data service and passes them to EditAsync.
 * EditAsync builds a fresh dependency tree from those contexts and the configuration's dependable
 * frames, then runs one edit operation on it. The same contexts dictionary is written back only
 * when that operation succeeds. CheckConfigFileCompatibility only reads the file and the layout
 * and changes nothing. GetModifiedParametersAsync reads back what the edits stored and reports the
 * main and recovery password parameters as separate states instead of listing them.
 */
using System.IO;
using Configurator.Core.Configuration;
using Configurator.Data;
using Configurator.ParameterEditor.Models;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.ParameterEditor.Parameters;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using Localization;

namespace Configurator.Core.Services;

/// <summary>
/// Edits the parameters of a stored configuration: the parameters concerned are loaded with those
/// that depend on them into a dependency tree, changed there, and written back with their modified
/// flags, so the changes stay listed until they are saved to the device or a file.
/// </summary>
public class ParametersEditingService
{
    private readonly IDataService _dataService;
    /// <summary>
    /// A factory rather than a single tree, because EditAsync asks for a new tree on every call, so
    /// no edit sees contexts loaded for an earlier one.
    /// </summary>
    private readonly Func<IDependencyTree> _dependencyTreeFactory;
    private readonly IOpenConfiguration _openConfiguration;
    private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;

    public ParametersEditingService(IDataService dataService, Func<IDependencyTree> dependencyTreeFactory,
        IOpenConfiguration openConfiguration, IConfigurationTranslatorFactory configurationTranslatorFactory)
    {
        _dataService = dataService;
        _dependencyTreeFactory = dependencyTreeFactory;
        _openConfiguration = openConfiguration;
        _configurationTranslatorFactory = configurationTranslatorFactory;
    }

    /// <summary>
    /// convertValue is false for values typed by the user, which are stored as given.
    /// </summary>
    public async Task<Result<DtResponse?>> UpdateParameterAsync(int configurationId, int parameterId, string value,
        bool forceDependencyUpdate, bool convertValue, CancellationToken cancellationToken)
    {
        var contexts = await _dataService.GetParameterContextWithDependenciesAsync(configurationId, parameterId);
        // The context set must contain the edited parameter itself, not only its dependents;
        // otherwise the call fails before any tree is built.
        if (contexts is null || !contexts.ContainsKey(parameterId))
        {
            return Result.Fail<DtResponse?>(Resources.ParamDoesNotExist);
        }

        var result = await EditAsync(configurationId, contexts, tree => tree.UpdateParameter(parameterId, value, forceDependencyUpdate, convertValue));
        // Rewraps the non-nullable result as a nullable one, keeping both the error text and its
        // title on failure.
        return result.IsSuccess ? Result.Ok<DtResponse?>(result.Value) : Result.Fail<DtResponse?>(result.Error, result.ErrorTitle);
    }

    /// <summary>
    /// With tryToFix, parameters that fail validation are left out and the others are still
    /// changed; includeAllFails reports every failure instead of the first.
    /// </summary>
    public async Task<Result<DtResponse>> UpdateParametersAsync(int configurationId, List<ParameterObject> parametersWithValues,
        bool includeAllFails, bool tryToFix, CancellationToken cancellationToken)
    {
        var contexts = await _dataService.GetParameterContextsWithDependenciesAsync(configurationId, parametersWithValues.Select(p => p.Id));
        // Only a missing configuration is refused here; ids in the list that have no context are
        // left for the tree's update to handle.
        if (contexts is null)
        {
            return Result.Fail<DtResponse>(Resources.NoConfiguration);
        }

        return await EditAsync(configurationId, contexts, tree => tree.UpdateParameters(parametersWithValues, false, tryToFix, includeAllFails));
    }

    /// <summary>
    /// Applies the values of a configuration file; values the configuration has no parameter for
    /// or that do not validate are skipped.
    /// </summary>
    public async Task<Result<DtResponse>> LoadParametersFromPath(int configurationId, Stream fileStream, string fileName)
    {
        var parameters = _openConfiguration.GetParameters(fileStream, fileName);
        if (parameters.IsFailure)
        {
            return Result.Fail<DtResponse>(parameters.Error, parameters.ErrorTitle);
        }

        // Unlike the other edits, this loads every context of the configuration, not just chosen
        // ids and their dependents.
        var contexts = await _dataService.GetParameterContextsAsync(configurationId);
        if (contexts is null)
        {
            return Result.Fail<DtResponse>(Resources.NoConfiguration);
        }

        return await EditAsync(configurationId, contexts, tree => tree.UpdateParameters(parameters.Value, skipNotExisting: true, skipErrors: true));
    }

    /// <summary>
    /// An empty text when the file is made for the configuration's hardware and spec, otherwise the
    /// reason it does not fit.
    /// </summary>
    public async Task<Result<string>> CheckConfigFileCompatibility(int configurationId, Stream fileStream, string fileName)
    {
        var configuration = _openConfiguration.GetConfiguration(fileStream, fileName);
        // An unreadable or unparsable file is the only case besides a missing layout that returns
        // a failure; a mismatch is a successful result carrying a message.
        if (configuration.IsFailure)
        {
            return Result.Fail<string>(configuration.Error, configuration.ErrorTitle);
        }

        var layout = await _dataService.GetLayoutAsync(configurationId);
        if (layout is null)
        {
            return Result.Fail<string>(Resources.GetLayoutFail);
        }

        // Hardware is checked before spec and compared ignoring case, so "FMB920" and "fmb920"
        // match; a hardware mismatch reports only that reason, even if the spec differs too.
        if (!string.Equals(configuration.Value.HwVersion, layout.HwVersion, StringComparison.OrdinalIgnoreCase))
        {
            return Result.Ok(Resources.ConfigurationFileNotSupported);
        }

        return Result.Ok(configuration.Value.SpecId == layout.SpecId ? string.Empty : Resources.ConfigurationFileSpecNotSupported);
    }

    public async Task<ModifiedParameters> GetModifiedParametersAsync(int configurationId)
    {
        // A null from the data service counts as nothing modified, giving an empty list and Same
        // for both password states.
        var modified = await _dataService.GetModifiedParametersAsync(configurationId) ?? new Dictionary<int, ParameterContext>();
        var layout = await _dataService.GetLayoutAsync(configurationId);
        var translator = layout is null ? null : _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);

        // The main and recovery password parameters are kept out of the list and reported only
        // through the two states below; without a layout nothing is filtered.
        var parameters = modified.Values
            .Where(parameter => layout is null || (parameter.ParameterProperties.ParameterId != layout.Keyword && parameter.ParameterProperties.ParameterId != layout.RecoveryKeyword))
            .Select(parameter =>
            {
                // Titles are translated only when a layout exists to name the device family.
                if (translator != null)
                {
                    parameter.ParameterProperties.Translate(translator);
                }

                return new ModifiedParameter
                {
                    ParameterId = parameter.ParameterProperties.ParameterId,
                    NewParameterValue = parameter.ParameterProperties.ParameterValue,
                    OldParameterValue = parameter.ParameterProperties.OldParameterValue,
                    Label = parameter.ParameterProperties.Title,
                    AvlId = parameter.ParameterProperties.AvlId
                };
            }).ToList();

        return new ModifiedParameters(parameters,
            PasswordState(modified, layout?.Keyword),
            PasswordState(modified, layout?.RecoveryKeyword));
    }

    /// <summary>
    /// Set when the password was modified and had no old value, Changed when it had one, Same when
    /// it was not modified or the layout has no such parameter. For example, an old value of "" and
    /// a new value of "1234" gives Set.
    /// </summary>
    private static ConfigurationPasswordState PasswordState(Dictionary<int, ParameterContext> modified, int? passwordId) =>
        passwordId is { } id && modified.TryGetValue(id, out var password)
            ? string.IsNullOrEmpty(password.ParameterProperties.OldParameterValue) ? ConfigurationPasswordState.Set : ConfigurationPasswordState.Changed
            : ConfigurationPasswordState.Same;

    private async Task<Result<DtResponse>> EditAsync(int configurationId, Dictionary<int, ParameterContext> contexts, Func<IDependencyTree, Result<DtResponse>> edit)
    {
        var tree = _dependencyTreeFactory();
        // Missing dependable frames become an empty list, so the tree still loads with only the
        // contexts.
        tree.LoadParameterContexts(contexts, await _dataService.GetDependableFramesAsync(configurationId) ?? new List<Configurator.Shared.Models.LayoutModel.Frame>());
        var result = edit(tree);
        if (result.IsSuccess)
        {
            // A failed edit writes nothing back, so stored contexts and modified flags stay as
            // they were before the call.
            await _dataService.SetParameterContextsAsync(contexts);
        }

        return result;
    }
}
