using Configurator.Base.Device;
using Configurator.LayoutModels;

namespace Configurator.Core.RegexValidations;

/// <summary>
/// Puts the patterns of named validations into Validate attributes, in the "regex" rule form the
/// parameter validators read.
/// </summary>
public static class ValidateRegexUpdater
{
    private const string RegexRule = "regex";
    private const string RulesSeparator = ";";

    /// <summary>
    /// A rule that names a validation of the family, alone or after "regex", becomes "regex" and
    /// its pattern; other rules stay as they are.
    /// </summary>
    public static void Update(IValidatable validatable, IValidationProvider validationProvider, DeviceFamily deviceFamily)
    {
        if (string.IsNullOrEmpty(validatable.Validate))
        {
            return;
        }

        var validations = validationProvider.GetValidationModels(deviceFamily);
        validatable.Validate = string.Join(RulesSeparator, validatable.Validate.Split(RulesSeparator).Select(rule =>
        {
            var name = rule.Trim();
            name = name.StartsWith(RegexRule, StringComparison.OrdinalIgnoreCase) ? name[RegexRule.Length..] : name;
            return validations.TryGetValue(name, out var validation) ? RegexRule + validation.Regex : rule;
        }));
    }
}
