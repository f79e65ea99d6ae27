using System;
using System.Runtime.Versioning;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Web;
using JetBrains.Annotations;

namespace Configurator.ParameterEditor.Parameters.Validators;

/// <summary>
/// Represents a validator that validate parameter values, min-max values, attributes.
/// </summary>
public abstract class ParameterValidator
{
    /// <summary>
    /// Collection validators return true here, and CanValidate uses it to pair each validator with
    /// collection or non-collection parameters.
    /// </summary>
    protected virtual Boolean IsCollectionValidator => false;

    /// <summary>
    /// Checks if parameter can be validated.
    /// </summary>
    /// <param name="parameterMetadata">Metadata of a parameter.</param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <returns>True if parameter can be validated, otherwise false.</returns>
    public Boolean CanValidate(ParameterMetadata parameterMetadata)
    {
        EnsureThat.EnsureArg6.IsNotNull(parameterMetadata, null, nameof(parameterMetadata));
        // A validator applies to a parameter only when both are collection-based or both are not.
        if (parameterMetadata.CollectionConfig != null)
        {
            return IsCollectionValidator;
        }

        return !IsCollectionValidator;
    }

    /// <summary>
    /// Validates value.
    /// </summary>
    /// <param name="parameterMetadata">Metadata of a parameter.</param>
    /// <param name="value">Parameter value.</param>
    /// <param name="options">Validation options.</param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <returns>Validation result.</returns>
    public Result Validate([NotNull] ParameterMetadata parameterMetadata, ref String value, ValidatorOptions options = ValidatorOptions.None)
    {
        EnsureThat.EnsureArg6.IsNotNull(parameterMetadata, null, nameof(parameterMetadata));
        return ValidateImpl(parameterMetadata, ref value, options);
    }

    /// <summary>
    /// Checks if given parameter metadata is collection.
    /// </summary>
    /// <param name="parameterMetadata">Metadata of the parameter.</param>
    /// <returns>True if parameter is collection, otherwise false.</returns>
    public static Boolean IsCollection(ParameterMetadata parameterMetadata) => EnsureThat.EnsureArg6.IsNotNull(parameterMetadata, null, nameof(parameterMetadata)).CollectionConfig != null;

    /// <summary>
    /// Error text is prefixed with the parameter id unless DontUseParameterIdsInMessages is set.
    /// </summary>
    protected static String PrefixMessageWithParameterDisplayString(ParameterMetadata parameterMetadata, ValidatorOptions options, String message)
    {
        return GetParameterDisplayNamePrefix(parameterMetadata, options) + message;
    }

    private static String GetParameterDisplayNamePrefix(ParameterMetadata parameterMetadata, ValidatorOptions options)
    {
        if (options.HasFlag(ValidatorOptions.DontUseParameterIdsInMessages))
        {
            return String.Empty;
        }

        return $"Parameter Id={parameterMetadata.ParameterId}: ";
    }

    /// <summary>
    /// Validates value.
    /// </summary>
    /// <param name="parameterMetadata">Metadata of a parameter.</param>
    /// <param name="value">Parameter value.</param>
    /// <param name="options">Validation options.</param>
    /// <returns>Validation result.</returns>
    protected abstract Result ValidateImpl([NotNull] ParameterMetadata parameterMetadata, ref String value, ValidatorOptions options);
}
