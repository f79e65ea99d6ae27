/*
 * Validates an iButton code. Null, empty or a single "0" passes. Otherwise the value must be
 * exactly 16 hexadecimal characters. Length and character errors are collected together into one
 * failed result.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute;

internal class IbuttonValidator : AttributeValidator
{
    public override Result Validate(String attributeValue, String value)
    {
        if (String.IsNullOrEmpty(value))
        {
            return Result.Ok();
        }

        var sb = new StringBuilder();
        var ibuttonFieldValue = value;

        Boolean haveErrors = false;
        if (ibuttonFieldValue.Length == 0)
        {
            sb.AppendLine("IButton must be 16 characters long or \"0\"");
            haveErrors = true;
        }

        // Int32.TryParse on one character succeeds with 0 only for "0", which is accepted as the
        // unset value.
        if (ibuttonFieldValue.Length == 1 && Int32.TryParse(ibuttonFieldValue, out Int32 intValue) && intValue == 0)
        {
            return Result.Ok();
        }

        if (!haveErrors)
        {
            if (ibuttonFieldValue.Length != 16)
            {
                sb.AppendLine($"{value} IButton must be 16 characters. Current {ibuttonFieldValue.Length} characters");
            }

            var rgx = new Regex("^[0-9a-fA-F]+$");
            if (!rgx.IsMatch(ibuttonFieldValue))
            {
                // Each character is matched alone against the pattern to list the offending ones.
                // For example, "12G4" reports "G".
                var errors = ibuttonFieldValue.Where(c => !rgx.IsMatch(c.ToString())).ToArray();
                var errorText = String.Join(",", errors);
                sb.AppendLine($"{value} IButton has some invalid characters: {errorText}.");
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
