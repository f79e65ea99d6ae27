/*
 * Checks value length against length ranges in the attribute text. For example, "Length(4-8,12)"
 * is lowercased, stripped of "length" and parentheses, and split on commas into "4-8" and "12".
 * The value passes if its length fits at least one range. A value of length 10 misses both ranges
 * and fails with both messages.
 */
using System;
using System.Linq;
using System.Text;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute;

internal class LengthValidator : AttributeValidator
{
    public override Result Validate(String attributeValue, String value)
    {
        Int32 errorCount = 0;
        Int32 valueLength = value?.Length ?? 0;
        String[] ranges = attributeValue.ToLowerInvariant().Replace("length", String.Empty).Replace("(", String.Empty).Replace(")", String.Empty).Split(',');

        var sb = new StringBuilder();

        String errorMessage;
        try
        {
            foreach (var range in ranges)
            {
                // A malformed range counts as an error, like a range the length misses.
                if (!ConfigurationIsValid(range, out var minValue, out var maxValue))
                {
                    errorCount++;

                    sb.AppendLine("Invalid configuration");
                    continue;
                }

                if (valueLength < minValue || valueLength > maxValue)
                {
                    errorCount++;
                    sb.AppendLine(FormatErrorContent(minValue, maxValue));
                }
            }
        }
        finally
        {
            errorMessage = sb.ToString();
        }

        // Failure requires every range to be malformed or missed, so one matching range is enough
        // to pass.
        if (ranges.Length == errorCount)
        {
            return Result.Fail(errorMessage);
        }

        return Result.Ok();
    }

    private static String FormatErrorContent(Int32 minValue, Int32 maxValue)
    {
        if (minValue == maxValue)
        {
            return $"Value must be {minValue} chars";
        }

        return $"Value must be {minValue}-{maxValue} chars";
    }

    /// <summary>
    /// A single number such as "12" gives min and max 12, because First and Last are the same part.
    /// A part like "-5" splits into "" and "5", which fails to parse. More than two dashes also
    /// fail.
    /// </summary>
    private static Boolean ConfigurationIsValid(String range, out Int32 minValue, out Int32 maxValue)
    {
        minValue = 0;
        maxValue = 0;

        String[] minMax = range.Split('-');
        if (minMax.Length > 2 || minMax.Length < 1)
        {
            return false;
        }

        if (!Int32.TryParse(minMax.First(), out minValue))
        {
            return false;
        }

        if (!Int32.TryParse(minMax.Last(), out maxValue))
        {
            return false;
        }

        if (minValue > maxValue)
        {
            return false;
        }

        return true;
    }
}
