/*
 * Null or empty values pass. Otherwise the value must be exactly 12 hexadecimal characters, and
 * both problems can be reported in one failure.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute;

internal class MacValidator : AttributeValidator
{
    public override Result Validate(String attributeValue, String value)
    {
        if (String.IsNullOrEmpty(value))
        {
            return Result.Ok();
        }

        var builder = new StringBuilder();
        // Separated forms such as "AA:BB:CC:DD:EE:FF" are 17 characters with colons, so they fail
        // both the length check and the hex check.
        if (value.Length != 12)
        {
            builder.AppendLine($"{value} Mac address must be 12 characters.");
        }

        if (!Regex.IsMatch(value, "^[0-9a-fA-F]+$"))
        {
            builder.AppendLine($"{value} Mac address has some invalid characters.");
        }

        String errors = builder.ToString();
        if (!String.IsNullOrEmpty(errors))
        {
            return Result.Fail(errors);
        }

        return Result.Ok();
    }
}
