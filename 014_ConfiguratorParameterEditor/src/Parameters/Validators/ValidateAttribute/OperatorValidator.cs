/*
 * Validates an operator number. A single "0" is accepted, while null or empty fails. Any other
 * value must not start with zero, must be digits with an optional leading plus, and must be at
 * most six characters. All problems are collected into one failed result.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute;

internal class OperatorValidator : AttributeValidator
{
    public override Result Validate(String attributeValue, String value)
    {
        var sb = new StringBuilder();

        var operatorFieldValue = value ?? String.Empty;

        Boolean haveErrors = false;
        // Unlike the other attribute validators, an empty or null value fails here.
        if (operatorFieldValue.Length == 0)
        {
            sb.AppendLine("Operator can't be empty. Default value is \"0\"");
            haveErrors = true;
        }

        if (operatorFieldValue.Length == 1 && Int32.TryParse(operatorFieldValue, out Int32 intValue) && intValue == 0)
        {
            return Result.Ok();
        }

        if (!haveErrors)
        {
            // A value such as "+0123" starts with '+', so it passes this check and still matches
            // the digit pattern.
            if (operatorFieldValue.StartsWith("0"))
            {
                sb.AppendLine($"{value} Operator can't start with zero.");
            }

            if (!Regex.IsMatch(operatorFieldValue, "^(\\+?)[0-9]+$"))
            {
                sb.AppendLine($"{value} Operator can consist from numbers only.");
            }

            // The length includes a leading plus, so "+123456" has seven characters and fails.
            if (operatorFieldValue.Length > 6)
            {
                sb.AppendLine($"{value} Operator cannot exceed limit of 6 digits per number");
            }
        }

        String errorMessages = sb.ToString();
        if (!String.IsNullOrEmpty(errorMessages))
        {
            return Result.Fail(errorMessages);
        }

        return Result.Ok();
    }
}
