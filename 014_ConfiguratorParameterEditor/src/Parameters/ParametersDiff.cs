using System.Globalization;
using Configurator.LayoutModels.Enums;
using Configurator.Logging.Base;
using Configurator.ParameterEditor.Models.Parameters;
using EnsureThat;
using MathNet.Numerics;

namespace Configurator.ParameterEditor.Parameters;

public class ParametersDiff
{
    private const double DoubleEpsilon = 1E-13;
    private readonly ILogger _logger;

    public ParametersDiff(ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.GetLogger<ParametersDiff>(this);
    }

    /// <summary>
    /// Updates the provided parameter contexts based on the diffs of expected actual parameter values in 
    /// the <paramref name="parameterResponses" />
    /// </summary>
    /// <param name="contexts">Contexts to update</param>
    /// <param name="parameterResponses">
    /// Parameter IDs and their values which will be checked against <paramref name="contexts" />
    /// </param>
    /// <returns>Number of contexts with updated <see cref="ParameterContext.Modified" /> flags.</returns>
    public int MarkModifiedParameterContexts(List<ParameterContext> contexts, Dictionary<string, string> parameterResponses)
    {
        EnsureArg.IsNotNull(contexts, nameof(contexts));
        EnsureArg.IsNotNull(parameterResponses, nameof(parameterResponses));

        int markedCount = 0;

        foreach (ParameterContext context in contexts)
        {
            // Device responses are keyed by the decimal parameter ID; parameters the device did
            // not report are never marked.
            if (!parameterResponses.TryGetValue(context.ParameterProperties.ParameterId.ToString(),
                    out string? valueFromDevice))
            {
                continue;
            }

            if (!IsValueEqual(context, valueFromDevice))
            {
                _logger.Debug(() => $"Parameter `{context.ParameterProperties.Label}`, ID={context.ParameterProperties.ParameterId} " +
                                    $"will be marked as modified. Value: `{context.ParameterProperties.ParameterValue}`, " +
                                    $"from device: `{valueFromDevice}`.");
                // The device value is kept as the old value so the difference can be shown;
                // unchanged contexts keep their existing flag and old value.
                context.ParameterProperties.OldParameterValue = valueFromDevice;
                context.Modified = true;
                markedCount++;
            }
        }

        _logger.Info($"Number of parameters marked as modified: {markedCount}");

        return markedCount;
    }

    /// <summary>
    /// Checks whether parameter value is the same as value received from device.
    /// </summary>
    /// <param name="context">Parameter context.</param>
    /// <param name="value">Value to be checked against current parameter value.</param>
    public static bool IsValueEqual(ParameterContext context, string? value)
    {
        EnsureArg.IsNotNull(context, nameof(context));
        EnsureArg.IsNotNull(context.ParameterProperties, nameof(context.ParameterProperties));

        string? currentValue = context.ParameterProperties.ParameterValue;
        if (currentValue is null)
        {
            // Null equals only null; a non-null current value never equals a null from the device
            // unless numeric parsing below treats them alike.
            return value is null;
        }

        if (currentValue.Equals(value))
        {
            return true;
        }

        // Floating values are compared numerically since text can differ for one number, e.g.
        // "1.0" against "1" or "1E0".
        if (context.ParameterProperties.ParameterType is ParameterType.Float or ParameterType.Double)
        {
            double number = double.Parse(currentValue, NumberStyles.Float, CultureInfo.InvariantCulture);
            // An unparsable device value becomes 0, so it counts as equal only when the current
            // value is within the epsilon of 0.
            _ = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double valueNumber);
            // MathNet AlmostEqual uses a tolerance of 1E-13 here, so 0.1 against
            // 0.1000000000000001 counts as equal.
            return number.AlmostEqual(valueNumber, DoubleEpsilon);
        }
        
        return false;
    }
}
