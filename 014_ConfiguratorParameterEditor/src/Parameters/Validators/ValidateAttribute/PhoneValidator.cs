/*
 * Checks a phone number value against three rules and reports every broken rule at once, one line
 * each, in a single failed Result; a null or empty value always passes.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute
{
    internal class PhoneValidator : AttributeValidator
    {
        public override Result Validate(string attributeValue, string value)
        {
            if (String.IsNullOrEmpty(value))
                return Result.Ok();

            var errorBuilder = new StringBuilder();
            if(value.StartsWith("00")){
                errorBuilder.AppendLine($"{value} Phone can't start with \"00\".");
            }
            // The pattern allows one optional leading '+' followed by digits only, so "+4912"
            // passes while "12 34" and "+" alone fail.
            if (!Regex.IsMatch(value, "^(\\+?)[0-9]+$")){
                errorBuilder.AppendLine($"{value} Phone can consist from numbers only.");
            }
            // The limit counts characters, so a leading '+' counts toward the 16.
            if (value.Length > 16)
            {
                errorBuilder.AppendLine($"{value} Phone cannot exceed limit of 16 digits per number");
            }
            var error = errorBuilder.ToString();
            return String.IsNullOrEmpty(error) ? Result.Ok() : Result.Fail(error);
        }
    }
}
