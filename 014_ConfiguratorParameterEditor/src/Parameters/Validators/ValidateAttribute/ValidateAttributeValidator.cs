/*
 * Runs the rules of a validate attribute against a value. The attribute is split on ';' into
 * rules, and each rule whose trimmed, lower-cased text starts with a validator's key is passed
 * whole to that validator. The first failing rule's Result is returned, and with a null attribute
 * or no failures the result is success.
 */
using System.Collections.Generic;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute
{
    internal static class ValidateAttributeValidator
    {
        private static readonly Dictionary<string, AttributeValidator> Validators = new()
        {
            { "operator", new OperatorValidator() },
            { "phone", new PhoneValidator() },
            { "mac", new MacValidator() },
            { "length", new LengthValidator() },
            { "regex", new RegexValidator() },
            { "ibutton", new IbuttonValidator() },
            { "hex", new HexValidator() },
        };

        private const string RulesSeparator = ";";
        public static Result Validate(string? validateAttribute, string? value)
        {
            if (validateAttribute == null)
                return Result.Ok();

            // Rules are checked validator by validator in the dictionary's enumeration order, not
            // in attribute order, and the attribute is split again for each validator.
            foreach (var validator in Validators)
            {
                var rules = validateAttribute.Split(RulesSeparator, StringSplitOptions.RemoveEmptyEntries);
                foreach(var una_rule in rules)
                {
                    // Matching is by prefix after trimming and lower-casing, so " Length:5"
                    // reaches the length validator; the untrimmed rule text is passed on.
                    if (una_rule.Trim().ToLowerInvariant().StartsWith(validator.Key))
                    {
                        var result = validator.Value.Validate(una_rule, value);
                        if (result.IsFailure)
                        {
                            return result;
                        }
                    }
                }
            }
            return Result.Ok();
        }
    }
}
