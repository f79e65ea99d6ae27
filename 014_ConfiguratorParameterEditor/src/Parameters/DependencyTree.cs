using System.Linq;
using System.Text.Json;
using Configurator.LayoutModels;
using Configurator.Logging.Base;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.ParameterEditor.Parameters.Converters;
using Configurator.ParameterEditor.Parameters.Validators;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.ParameterEditor.Parameters;

/// <summary>
/// Holds parameter contexts keyed by parameter ID plus the frames whose enabled state follows a
/// parameter value; every update validates, stores and then spreads the change to dependants.
/// </summary>
public class DependencyTree : IDependencyTree
{
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    private readonly ILogger _logger;
    private readonly ParameterValidatorsFacade _parameterValidatorsFacade;

    // this variables NEEDS TO BE reinitiated when loading application/contexts
    private Dictionary<int, ParameterContext> _parameterContexts = [];
    /// <summary>
    /// Copied into a list so the frame sequence is enumerated only once at load time.
    /// </summary>
    private List<IDependable> _frameContexts = [];

    public DependencyTree(ILoggerFactory loggerFactory, ParameterValidatorsFacade parameterValidatorsFacade)
    {
        _logger = loggerFactory.GetLogger<DependencyTree>(this);
        _parameterValidatorsFacade = parameterValidatorsFacade;
    }

    public void LoadParameterContexts(
        Dictionary<int, ParameterContext> parameterContexts,
        IEnumerable<IDependable> dependableFrames)
    {
        _parameterContexts = parameterContexts;
        _frameContexts = dependableFrames.ToList();
    }

    public Dictionary<int, ParameterContext> GetParameterContextDictionary()
    {
        return _parameterContexts;
    }

    public DtResponse LoadDefaultValues(List<int> parametersToSkip)
    {
        DtResponse response = new DtResponse();
        foreach (ParameterMetadata parameter in _parameterContexts.Values.Select(x => x.ParameterProperties))
        {
            if (!parametersToSkip.Contains(parameter.ParameterId))
            {
                // Defaults go through tryToFix and forceDependencyUpdate, so an out-of-bounds
                // default is adjusted by its validator and dependants refresh even when the value
                // is unchanged.
                var result = UpdateParameterInternal(parameter.ParameterId, parameter.Default, false, false, true, true, true);
                if (result.IsSuccess)
                {
                    response.AddVisibilities(result.Value.Visibilities);
                    response.Warnings.AddRange(result.Value.Warnings);
                }
                else
                {
                    // A failing default does not stop the loop; it only becomes a warning so the
                    // remaining defaults still load.
                    response.Warnings.Add(result.Error);
                }
            }     
        }
        return response;
    }

    public Result AddParameter(ParameterMetadata parameter)
    {
        // A duplicate ID is ignored and reported as success; the first registered metadata stays
        // in place.
        if (_parameterContexts.ContainsKey(parameter.ParameterId))
        {
            return Result.Ok();
        }

        var dependencyProperties = new Dependency(parameter.ParameterId);
        var parameterContext = new ParameterContext
        {
            DependencyProperties = dependencyProperties,
            ParameterProperties = parameter
        };
        _parameterContexts.Add(parameter.ParameterId, parameterContext);
        // Runs with creating set, so the initial value is validated and converted but no
        // dependants are recomputed while the tree is still being built.
        return ValidateAndSetParameterValue(parameterContext, parameter.ParameterValue, creating: true, tryToFix: true, convertValue: true);
    }

    /// <summary>
    /// Updates the parameter with the specified ID to the given value.
    /// </summary>
    /// <param name="paramId">The ID of the parameter to update.</param>
    /// <param name="value">The new value to set for the parameter.</param>
    /// <param name="forceDependencyUpdate">Whether to skip comparision to values which are currently set as parameter value.</param>
    /// <param name="convertValue">Whether to convert value via defined conversion.</param>
    public Result<DtResponse> UpdateParameter(int paramId, string value, bool forceDependencyUpdate = false, bool convertValue = true)
    {
        return UpdateParameterInternal(paramId, value, false, false, false, forceDependencyUpdate, convertValue);
    }

    /// <summary>
    /// Updates the values of multiple parameters.
    /// </summary>
    /// <param name="parametersWithValues">The list of parameters to update with their new values.</param>
    /// <param name="skipNotExisting">Skip error if parameter with set value does not exist.</param>
    /// <param name="skipErrors">Skip errors - this will force set value of parameter, regardless errors.</param>
    /// <param name="includeAllFails">Return all errors found - setting this to true will implicitly return Result that contains JSON array with all
    /// errors found in a following format: [{"paramId": xyz123, "error": "Parameter val is not supported", "oldValue": "X", "label": "P_LO"}, {...}, ...].
    /// Note that enabling this option can result into lower performance as all errors have to be fetched and stored.
    /// </param>
    /// <returns>The Result object containing DtResponse if the update is successful, or containing an error message if the update fails.</returns>
    public Result<DtResponse> UpdateParameters(IEnumerable<ParameterObject> parametersWithValues, bool skipNotExisting = false, bool skipErrors = false, bool includeAllFails = false)
    {
        DtResponse response = new DtResponse();
        List<ParamFail> fails = [];
        foreach (var parameter in parametersWithValues)
        {
            // With includeAllFails the validator overload is used so messages omit parameter IDs,
            // since the ID already travels in each ParamFail entry.
            var result = includeAllFails ? UpdateParameterInternal(parameter.Id, parameter.Value, false, ValidatorOptions.DontUseParameterIdsInMessages) : UpdateParameterInternal(parameter.Id, parameter.Value, false, skipNotExisting, skipErrors, false);
            if (result.IsSuccess)
            {
                response.AddVisibilities(result.Value.Visibilities);
                response.Warnings.AddRange(result.Value.Warnings);
            }
            else
            {
                // Default mode stops at the first failure; earlier parameters in the batch stay
                // updated.
                if (!skipErrors && !includeAllFails)
                {
                    return Result.Fail<DtResponse>(result.Error!);
                }

                if (includeAllFails)
                {
                    string? label = null;
                    if (_parameterContexts.TryGetValue(parameter.Id, out var context))
                    {
                        label = context.ParameterProperties.LocalizationKey;
                    }

                    // The label is null when the ID is unknown, which is itself one of the
                    // failures collected here.
                    fails.Add(new ParamFail((ulong)parameter.Id, result.Error!, parameter.Value, label));
                }
                else
                {
                    response.Warnings.Add(result.Error!);
                }
            }
        }

        // Any collected failure turns the whole call into a failure whose error is a JSON array,
        // e.g. two rejected values give a two-element array; the response and warnings are then
        // dropped.
        return includeAllFails && fails.Any() ? Result.Fail<DtResponse>(JsonSerializer.Serialize(fails, JsonOptions))! : Result.Ok(response);
    }

    public IEnumerable<ParameterContext> SaveDependencyTree()
    {
        // Lazy iterator: modified flags are reset only as the caller enumerates, and stopping
        // early leaves the rest flagged.
        foreach (var modifiedParameters in _parameterContexts.Values.Where(p => p.Modified))
        {
            modifiedParameters.ResetModified();
            yield return modifiedParameters;
        }
    }

    public bool TryGetValue(int paramId, out string? value)
    {
        // A missing ID yields false with an empty string in the out value, not null.
        value = string.Empty;
        if (!_parameterContexts.TryGetValue(paramId, out var paramContext))
        {
            return false;
        }

        var paramValue = paramContext.ParameterProperties;
        value = paramValue.ParameterValue;
        return true;
    }

    public void RemoveParameter(int parameterId)
    {
        // Frames and dependency lists that name the removed ID are left as they are; lookups for
        // it then fail.
        _parameterContexts.Remove(parameterId);
    }

    public DtResponse SetDependencyTree(IEnumerable<ParameterObject> parameterObjects)
    {
        var response = new DtResponse();
        // Values are set first with creating true so no dependant is recomputed from a half-set
        // tree; dependencies are then resolved once for every parameter that has any.
        UpdateParameterValues(response, parameterObjects);
        UpdateAllParameterDependencies(response);
        return response;
    }

    /// <summary>
    /// Retrieves the collection of modified parameter contexts.
    /// </summary>
    /// <returns>The collection of modified parameter contexts.</returns>
    public IEnumerable<ParameterContext> GetModified()
    {
        return _parameterContexts.Values.Where(parameter => parameter.Modified);
    }

    private void UpdateParameterValues(DtResponse response, IEnumerable<ParameterObject>? parameterObjects)
    {
        if (parameterObjects is null)
        {
            return;
        }

        foreach (var parameter in parameterObjects)
        {
            var result = UpdateParameterInternal(parameter.Id, parameter.Value, true);
            if (result.IsFailure)
            {
                response.Warnings.Add(result.Error!);
            }
            else
            {
                response.AddVisibilities(result.Value!.Visibilities);
            }
        }
    }

    private void UpdateAllParameterDependencies(DtResponse response)
    {
        var dependentParameters = _parameterContexts.Values
            .Where(ctx => !ctx.DependencyProperties.IsEmpty());

        foreach (var parameter in dependentParameters)
        {
            UpdateDependentParameters(parameter, response);
        }
    }

    /// <summary>
    /// Updates a parameter with the given ID to the specified value.
    /// </summary>
    /// <param name="paramId">The ID of the parameter to update.</param>
    /// <param name="value">The new value for the parameter.</param>
    /// <param name="creating">Whether parameter is being created during construction of tree.</param>
    /// <param name="validatorOptions">Setup the behaviour of validator, see <see cref="ValidatorOptions"/></param>
    /// <returns>
    /// The Result object containing DtResponse if the update is successful, or containing an error message if the update fails.
    /// </returns>
    private Result<DtResponse> UpdateParameterInternal(
        int paramId,
        string? value,
        bool creating,
        ValidatorOptions validatorOptions)
    {
        var response = new DtResponse();
        if (!_parameterContexts.TryGetValue(paramId, out var parameter))
        {
            var message = string.Format(Resources.ParameterDoesNotExistsFmt, paramId);
            response.Warnings.Add(message);
            return Result.Fail<DtResponse>(message);
        }
        // Unlike the other overload, an equal value always returns early, so neither creating nor
        // forcing re-runs validation.
        if (ParametersDiff.IsValueEqual(parameter, value))
        {
            return Result.Ok(response);
        }
        
        var result = ValidateAndSetParameterValue(parameter, value, creating, validatorOptions);
        if (result.IsFailure)
        {
            return Result.Fail<DtResponse>(result.Error!);
        }

        if (creating)
        {
            return Result.Ok(response);
        }

        UpdateDependentParameters(parameter, response);
        return Result.Ok(response);
    }

    /// <summary>
    /// Updates a parameter with the given ID to the specified value.
    /// </summary>
    /// <param name="paramId">The ID of the parameter to update.</param>
    /// <param name="value">The new value for the parameter.</param>
    /// <param name="creating">Whether parameter is being created during construction of tree.</param>
    /// <param name="skipNotExisting">Skip error if parameter is not existing.</param>
    /// <param name="tryTofix">Whether to proccess value by logic of specific validator in case value is out of bounds.</param>
    /// <param name="forceDependencyUpdate">Whether to skip comparision to values which are currently set as parameter value.</param>
    /// <param name="convertValue">Whether to convert value via defined conversion.</param>
    /// <returns>
    /// The Result object containing DtResponse if the update is successful, or containing an error message if the update fails.
    /// </returns>
    private Result<DtResponse> UpdateParameterInternal(
        int paramId,
        string? value,
        bool creating,
        bool skipNotExisting = false,
        bool tryTofix = false,
        bool forceDependencyUpdate = false,
        bool convertValue = true)
    {
        DtResponse response = new DtResponse();
        if (!_parameterContexts.TryGetValue(paramId, out ParameterContext? parameter))
        {
            string message = string.Format(Resources.ParameterDoesNotExistsFmt, paramId);
            response.Warnings.Add(message);
            if (skipNotExisting)
            {
                return Result.Ok(response);
            }

            return Result.Fail<DtResponse>(message);
        }

        // Equal values skip work only for a plain update; creation and forced updates still
        // validate and recompute dependants.
        if (ParametersDiff.IsValueEqual(parameter, value) && !creating && !forceDependencyUpdate)
        {
            return Result.Ok(response);
        }

        Result result = ValidateAndSetParameterValue(parameter, value, creating, tryTofix, convertValue);
        if (result.IsFailure)
        {
            return Result.Fail<DtResponse>(result.Error!);
        }

        if (creating)
        {
            return Result.Ok(response);
        }

        UpdateDependentParameters(parameter, response);
        return Result.Ok(response);
    }

    /// <summary>
    /// Validates the value of a parameter and updates its value if it is valid.
    /// </summary>
    /// <param name="parameter">The parameter context to validate and update.</param>
    /// <param name="value">The new value of the parameter.</param>
    /// <param name="creating">Whether the parameter is being created.</param>
    /// <param name="validatorOptions">Setup the behaviour of validator, see <see cref="ValidatorOptions"/></param>
    /// <returns>The result of the validation and update operation.</returns>
    private Result ValidateAndSetParameterValue(
        ParameterContext parameter,
        string? value,
        bool creating,
        ValidatorOptions validatorOptions)
    {
        var result = _parameterValidatorsFacade.Validate(parameter.ParameterProperties, ref value, validatorOptions);
        if (result.IsFailure)
        {
            return Result.Fail(result.Error!);
        }

        parameter.UpdateParameterValue(value, creating);

        return Result.Ok();
    }

    /// <summary>
    /// Validates the value of a parameter and updates its value if it is valid.
    /// </summary>
    /// <param name="parameter">The parameter context to validate and update.</param>
    /// <param name="value">The new value of the parameter.</param>
    /// <param name="creating">Whether the parameter is being created.</param>
    /// <param name="tryToFix">Whether to proccess value by logic of specific validator in case value is out of bounds.</param>
    /// <param name="convertValue">Whether to convert value via defined conversion.</param>
    /// <returns>The result of the validation and update operation.</returns>
    private Result ValidateAndSetParameterValue(
        ParameterContext parameter,
        string? value,
        bool creating,
        bool tryToFix,
        bool convertValue)
    {
        if (convertValue)
        {
            // Incoming values are converted to the form the validator checks, then converted back
            // before storing, so the stored value keeps its outer representation.
            value = ValueConvertersFacade.ConvertFrom(parameter.ParameterProperties.ValueConverter, value);
        }

        // The validator may rewrite value through ref, e.g. clamping when tryToFix is set, and the
        // rewritten value is what gets stored.
        var result = _parameterValidatorsFacade.Validate(parameter.ParameterProperties, ref value, tryToFix);
        if (result.IsFailure)
        {
            return Result.Fail(result.Error!);
        }

        value = ValueConvertersFacade.ConvertTo(parameter.ParameterProperties.ValueConverter, value);
        parameter.UpdateParameterValue(value, creating);
        
        return Result.Ok();
    }

    /// <summary>
    /// Gets the collection of parameters that are dependable on the specified parameter context.
    /// </summary>
    /// <param name="parameter">The parameter context.</param>
    /// <returns>The collection of parameters that are dependable on the specified parameter context.</returns>
    private List<ParameterMetadata> GetDependableParameters(ParameterContext parameter)
    {
        var dependentIds = parameter.DependencyProperties.DependentIds;
        if (dependentIds is null || !dependentIds.Any())
        {
            return [];
        }

        // Dependent IDs with no context in the tree are silently dropped.
        return _parameterContexts.Where(x => dependentIds.Contains(x.Key)).Select(x => x.Value.ParameterProperties)
            .ToList();
    }
    
    /// <summary>
    /// Updates the dependent parameters based on the specified parameter context.
    /// </summary>
    /// <param name="parameter">The parameter context.</param>
    /// <param name="response">The Dt response to be modified</param>
    private void UpdateDependentParameters(
        ParameterContext parameter,
        DtResponse response)
    {
        var dependantParameters = GetDependableParameters(parameter);
        // Each dependant comes back from the solver with its recomputed disabled state, which is
        // merged into the response keyed by parameter ID.
        foreach (var dependantParameter in DependencySolver.Solve(dependantParameters, parameter))
        {
            CreateOrUpdateVisibilityInDtResponse(dependantParameter, response);
        }

        UpdateDependentCollections(parameter, dependantParameters, response);

        // Frames refer to the controlling parameter by its ID as a string, so comparison is on the
        // decimal text.
        foreach (var component in _frameContexts.Where(f => f.VisibilityDependOnId?.Equals(parameter.ParameterProperties.ParameterId.ToString()) == true))
        {
            if (component.VisibilityDependOnValues is not null)
            {
                // A frame is enabled only when the current value exactly matches one entry of its
                // comma-separated list after trimming; e.g. "1, 3" enables on "3" but not on "03".
                bool isEnabled = component.VisibilityDependOnValues.Split(',').ToList().Exists(v => v.Trim().Equals(parameter.ParameterProperties.ParameterValue));
                component.IsDisabled = !isEnabled;
                response.Visibilities.Add(new Visibility() {FrameName = component.DependenceName, IsDisabled = component.IsDisabled});
            }
        }
    }

    private void CreateOrUpdateVisibilityInDtResponse(IDependable component, DtResponse response)
    {
        bool isParsable = int.TryParse(component.DependenceName, out int paramId);
        if (!isParsable)
        {
            _logger.Error("DependenceName `" + component.DependenceName + "` could not be parsed as integer.");
            return;
        }
        // Keeps one entry per parameter ID, so the last solver result for a parameter wins within
        // one response.
        var existingVisibility = response.Visibilities.Find(x => x.ParameterId == paramId);
        if (existingVisibility is not null)
        {
            response.Visibilities[response.Visibilities.IndexOf(existingVisibility)].IsDisabled = component.IsDisabled;
            return;
        }

        response.Visibilities.Add(new Visibility
        {
            ParameterId = component.ParameterId,
            IsDisabled = component.IsDisabled
        });
    }

    private static void UpdateDependentCollections(ParameterContext parameter, IEnumerable<ParameterMetadata> dependantParameters, DtResponse dtResponse)
    {
        var collectionParameters = dependantParameters.Where(x => x.CollectionConfig is not null);
        foreach (var parameterWithCollection in collectionParameters)
        {
            var collectionParameterContexts = parameterWithCollection.CollectionConfig?.CollectionItems ?? [];
            foreach (var item in DependencySolver.Solve(collectionParameterContexts, parameter))
            {
                var colection = dtResponse.CreateCollectionAndGetVisibility(parameterWithCollection.ParameterId);
                // Collection items are named by their index; a non-numeric name throws here.
                int index = int.Parse(item.DependenceName);
                colection.Collection[index] = item.IsDisabled;
            }
        }
    }
}
