using System;
using System.Collections.Generic;
using System.Runtime.Versioning;
using Configurator.LayoutModels.Enums;
using Configurator.Logging.Base;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Web;
using JetBrains.Annotations;

namespace Configurator.ParameterEditor.Parameters.Validators;

/// <summary>
/// Provides methods for validating parameter values
/// </summary>
public class ParameterValidatorsFacade
{
    /// <summary>
    /// Used only to report parameter types that have no registered validator.
    /// </summary>
    private readonly ILogger _logger;

    public ParameterValidatorsFacade(ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.GetLogger<ParameterValidatorsFacade>(this);
    }

    /// <summary>
    /// One shared, stateless validator instance per type. IP address types are checked as plain
    /// strings, and any type not listed has no validator.
    /// </summary>
    private static readonly IReadOnlyDictionary<ParameterType, ParameterValidator> Validators = new Dictionary<ParameterType, ParameterValidator>
    {
        { ParameterType.String, new StringParameterValidator() },
        { ParameterType.Int32, new Int32ParameterValidator() },
        { ParameterType.UInt32, new UInt32ParameterValidator() },
        { ParameterType.Double, new DoubleParameterValidator() },
        { ParameterType.Float, new FloatParameterValidator() },
        { ParameterType.Byte, new ByteParameterValidator() },
        { ParameterType.Int16, new Int16ParameterValidator() },
        { ParameterType.UInt16, new UInt16ParameterValidator() },
        { ParameterType.Int64, new Int64ParameterValidator() },
        { ParameterType.UInt64, new UInt64ParameterValidator() },
        { ParameterType.IpAddress, new StringParameterValidator() },
        { ParameterType.Ipv6Address, new StringParameterValidator() }
    };

    /// <summary>
    /// Chosen ahead of the type lookup for every parameter that has a collection config.
    /// </summary>
    private static readonly CollectionParameterValidator CollectionValidator = new CollectionParameterValidator();

    /// <summary>
    /// Validates parameter to given type and value.
    /// </summary>
    /// <param name="parameterMetadata">Metadata of the parameter.</param>
    /// <param name="value">Value to validate.</param>
    /// <param name="validatorOptions">Validation options.</param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <returns>Validation result.</returns>
    public Result Validate([NotNull] ParameterMetadata parameterMetadata, ref String value, ValidatorOptions validatorOptions)
    {
        EnsureThat.EnsureArg6.IsNotNull(parameterMetadata, null, nameof(parameterMetadata));

        ParameterValidator? validator = GetValidatorFor(parameterMetadata);
        if (validator != null)
        {
            return validator.Validate(parameterMetadata, ref value, validatorOptions);
        }

        // A missing validator is logged and returned as a failure instead of throwing, so callers
        // always receive a Result.
        String message = $"No parameter validator exists for type {parameterMetadata.ParameterType}. ParameterId = {parameterMetadata.ParameterId}";
        _logger.Error(message);
        return Result.Fail(message);
    }

    /// <summary>
    /// Validates value based on the given metadata.
    /// </summary>
    /// <param name="parameterMetadata">Metadata of the param.</param>
    /// <param name="value">Value to validate.</param>
    /// <param name="tryToFix">If set to true tries to fix value, otherwise an invalid value gives a failed result.</param>
    /// <returns>Validation status.</returns>
    public Result Validate([NotNull] ParameterMetadata parameterMetadata, ref String value, Boolean tryToFix = false)
    {
        // Maps the boolean to the TryToFixValue option alone. Numeric and string fixing only runs
        // when that flag is the sole option.
        var options = tryToFix ? ValidatorOptions.TryToFixValue : ValidatorOptions.None;
        return Validate(parameterMetadata, ref value, options);
    }

    /// <summary>
    /// Returns parameter validator for the given parameter metadata.
    /// </summary>
    /// <param name="parameterMetadata">Parameter metadata to use to find validator.</param>
    /// <returns>Parameter validator, or null if none exists.</returns>
    public static ParameterValidator? GetValidatorFor(ParameterMetadata parameterMetadata)
    {
        EnsureThat.EnsureArg6.IsNotNull(parameterMetadata, null, nameof(parameterMetadata));

        // The collection check comes first because a collection parameter's own type validator
        // runs inside CollectionParameterValidator.
        if (ParameterValidator.IsCollection(parameterMetadata))
        {
            return CollectionValidator;
        }

        return GetValidatorForType(parameterMetadata.ParameterType);
    }

    /// <summary>
    /// Returns parameter validator for the given type.
    /// </summary>
    /// <param name="parameterType">Parameter type to use to find validator.</param>
    /// <returns>Parameter validator, or null if none exists for given type.</returns>
    public static ParameterValidator? GetValidatorForType(ParameterType parameterType)
    {
        if (Validators.TryGetValue(parameterType, out ParameterValidator? parameterValidator))
        {
            return parameterValidator;
        }

        return null;
    }
}
