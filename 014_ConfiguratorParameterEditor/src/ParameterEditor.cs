/*
 * Provides a static entry point over one shared dependency tree that holds every parameter
 * context. SetParameters must run first: it loads the contexts and stores the layout configuration
 * that GetModifiedParameters later dereferences. Update calls pass through to the tree and wrap
 * its result in a SerializableResult. The Bluetooth methods build parameter lists through a helper
 * and then send those lists through UpdateParameters.
 */
using EnsureThat;
using Configurator.ParameterEditor.Models;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.ParameterEditor.Parameters;
using Configurator.ParameterEditor.Parameters.Bluetooth;
using Configurator.ParameterEditor.Parameters.Validators;
using Configurator.LayoutModels.Bluetooth;
using Configurator.Logging.Base;
using Configurator.Shared.Web;
using System.Threading.Tasks;
using Configurator.StaticResources;

namespace Configurator.ParameterEditor;

public static class ParameterEditor
{
    /// <summary>
    /// This single instance keeps its state across every call in the process, so all methods read
    /// and change the same parameter contexts.
    /// </summary>
    static readonly IDependencyTree DependencyTree = new DependencyTree(DummyLoggerFactoryProvider.Provide(), new ParameterValidatorsFacade(DummyLoggerFactoryProvider.Provide()));
    
    /// <summary>
    /// This stays null until SetParameters runs, and GetModifiedParameters throws if it is called
    /// before then.
    /// </summary>
    static ParameterConfiguration? _layoutConfiguration;

    // Sets additional data about parameters (data from product metadata in layout configurator).
    // DepedenceTree is loading all ParameterContexts and its dependacies.
    public static void SetParameters(Dictionary<int, ParameterContext> parameterContextList, ParameterConfiguration parameterConfiguration)
    {
        EnsureArg.IsNotNull(parameterContextList);
        EnsureArg.IsNotNull(parameterConfiguration);
        // The configuration password id must be positive, while a recovery password id of 0 means
        // there is no recovery password.
        EnsureArg.IsGt(parameterConfiguration.ConfigurationPasswordId, 0);

        // The configuration is stored only after the load returns, so a load that throws leaves
        // the previous configuration in place.
        DependencyTree.LoadParameterContexts(parameterContextList, parameterConfiguration.DependableFrames);
        _layoutConfiguration = parameterConfiguration;
    }
    public static Dictionary<int, ParameterContext> GetParameters() 
    {
        return DependencyTree.GetParameterContextDictionary();
    }

    public static Dictionary<int, ParameterContext> GetParameters(int[]? parameterIds)
    {
        // A null or empty id array returns an empty dictionary, not every parameter.
        if (parameterIds is null || parameterIds.Length == 0)
        {
            return new Dictionary<int, ParameterContext>();
        }
        
        // Repeated ids in the array still give one entry each, because the filter runs over the
        // tree's keys.
        return DependencyTree.GetParameterContextDictionary()
            .Where(kv => parameterIds.Contains(kv.Key))
            .ToDictionary(kv => kv.Key, kv => kv.Value);
    }

    public static IEnumerable<ParameterToSave> GetParametersToSave()
    {
        // The projection is deferred, so values and Modified flags are read when the caller
        // enumerates the result.
        return DependencyTree
            .GetParameterContextDictionary()
            .Select(kv => new ParameterToSave(kv.Key, kv.Value.ParameterProperties.ParameterValue, kv.Value.Modified));
    }

    public static SerializableResult<DtResponse> UpdateParameter(int parameterId, string value, bool forceDependencyUpdate = false)
    {
        EnsureArg.IsGt(parameterId, 0);
        EnsureArg.IsNotNull(value);

        var result = DependencyTree.UpdateParameter(parameterId, value, forceDependencyUpdate, false);

        return result.IsSuccess
                    ? SerializableResult.Ok(result.Value)
                    : SerializableResult.Fail<DtResponse>(result.Error);
    }

    public static SerializableResult<DtResponse> UpdateParameters(List<ParameterObject> parametersWithValues, bool includeAllFails = false, bool tryToFix = false)
    {
        // The tree receives tryToFix before includeAllFails, which is the reverse of this method's
        // parameter order.
        var result = DependencyTree.UpdateParameters(parametersWithValues, false, tryToFix, includeAllFails);
        return result.IsSuccess
                    ? SerializableResult.Ok<DtResponse>(result.Value)
                    : SerializableResult.Fail<DtResponse>(result.Error);
    }

    public static ModifiedParameters GetModifiedParameters(IConfigurationTranslator translator)
    {
        // The list is materialised so the password lookups and the projection below work on the
        // same context objects.
        var modifiedParameters = DependencyTree.GetModified().ToList();
        // The password id is zeroed here, before the projection runs, so the returned list reports
        // a modified password with ParameterId 0 instead of its real id.
        var modifiedConfigurationPasswordState = HandleModifiedPassword(FindModifiedPassword(modifiedParameters, _layoutConfiguration!.ConfigurationPasswordId));
        var modifiedRecoveryPasswordState = HandleModifiedPassword(_layoutConfiguration!.RecoveryPasswordId != 0
            ? FindModifiedPassword(modifiedParameters, _layoutConfiguration!.RecoveryPasswordId)
            : null);

        return new ModifiedParameters(
            modifiedParameters.Select(parameter =>
            {
                // Translate changes the context's properties in place before Title is read.
                parameter.ParameterProperties.Translate(translator);

                return new ModifiedParameter()
                {
                    ParameterId = parameter.ParameterProperties.ParameterId,
                    NewParameterValue = parameter.ParameterProperties.ParameterValue,
                    OldParameterValue = parameter.ParameterProperties.OldParameterValue,
                    Label = parameter.ParameterProperties.Title,
                    AvlId = parameter.ParameterProperties.AvlId
                };
            }).ToList(),
            modifiedConfigurationPasswordState,
            modifiedRecoveryPasswordState);
    }

    public static void ResetModifiedParameters()
    {
        foreach (var parameter in DependencyTree.GetModified())
        {
            parameter.ResetModified();
        }
    }

    public static SerializableResult<DtResponse> UpdateBluetoothSensorByName(string sensorName, List<ParameterObject> parametersToUpdate)
    {
        var result = BluetoothParameterHelper.UpdateParametersBasedOnSensor(sensorName, parametersToUpdate);
        // The same list is forwarded unchanged to UpdateParameters once the helper succeeds, and a
        // failure keeps the helper's error title.
        return result.IsFailure
                    ? SerializableResult.Fail<DtResponse>(result.Error, result.ErrorTitle)
                    : UpdateParameters(parametersToUpdate);
    }

    public static async Task<SerializableResult<DtResponse>> RemoveBluetoothSensorByNameAsync(string modalName, int sensorNo, List<BluetoothModal> bluetoothModals)
    {
        // The lambda defers the modal lookup to the helper, which decides whether and when to run
        // it.
        var result = await BluetoothParameterHelper.GetParametersToRemoveSensorAsync(modalName, sensorNo, () => FindBluetoothModal(bluetoothModals, modalName));
        return result.IsFailure
            ? SerializableResult.Fail<DtResponse>(result.Error)
            : UpdateParameters(result.Value!);
    }

    /// <summary>
    /// This returns the first context whose id matches, or null when the password was not modified.
    /// </summary>
    static ParameterContext? FindModifiedPassword(List<ParameterContext> modifiedParameters, int passwordId) =>
        modifiedParameters.Find(parameter => parameter.ParameterProperties.ParameterId == passwordId);
    
    /// <summary>
    /// Handles modified password:
    ///  - Hides the password parameter id in the modified parameters
    ///  - Returns ConfigurationPasswordState
    /// </summary>
    static ConfigurationPasswordState HandleModifiedPassword(ParameterContext? passwordParameter)
    {
        if (passwordParameter is null)
        {
            return ConfigurationPasswordState.Same;
        }

        // The id is zeroed on the shared context object, so the tree's copy also reads 0 after
        // this call.
        passwordParameter.ParameterProperties.ParameterId = 0;
        // An empty old value means the password was newly set; otherwise it was changed.
        return string.IsNullOrEmpty(passwordParameter.ParameterProperties.OldParameterValue)
            ? ConfigurationPasswordState.Set
            : ConfigurationPasswordState.Changed;
    }

    static Task<Result<BluetoothModal>> FindBluetoothModal(List<BluetoothModal> bluetoothModals, string modalName)
    {
        // With duplicate names, the first matching modal is used.
        var modal = bluetoothModals.FirstOrDefault(modal => modal.Name == modalName);
        return Task.FromResult(modal is null
            ? Result.Fail<BluetoothModal>(string.Format(Resources.ModalWithNameDoesNotExistFmt0, modalName))
            : Result.Ok(modal));
    }
}
