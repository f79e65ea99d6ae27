using System;
using System.Text;
using System.Text.RegularExpressions;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute
{
    /// <summary>
    /// Checks a value against a pattern that is taken from the rule text itself.
    /// </summary>
    internal class RegexValidator : AttributeValidator
    {
        public override Result Validate(string attributeValue, string value)
        {
            if (String.IsNullOrEmpty(value))
                return Result.Ok();

            var errorBuilder = new StringBuilder();

            // The first five characters of the rule are skipped and the rest is used as the
            // pattern, so a rule of "regex^[a-z]+$" becomes "^[a-z]+$". Leading whitespace is
            // trimmed first so it does not shift this offset.
            const int regexStartPosition = 5;
            var regex = attributeValue.TrimStart().Substring(regexStartPosition);

            // The match is unanchored unless the pattern anchors itself, so a match anywhere in
            // the value passes.
            if (!Regex.IsMatch(value, regex))
            {
                errorBuilder.AppendLine($"{value} There are some invalid characters.");
            }

            var error = errorBuilder.ToString();
            return String.IsNullOrEmpty(error) ? Result.Ok() : Result.Fail(error);
        }
    }
}
