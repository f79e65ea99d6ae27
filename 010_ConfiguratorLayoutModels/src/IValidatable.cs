/*
 * Validation settings for layout elements, with a default method that builds ValidationMessage
 * from translated message ids.
 */
using System.Text.Json.Serialization;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels;

public interface IValidatable
{
    string Validate { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    IEnumerable<string> ValidationMessageIds { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    object[] ValidationMessageParams { get; set; }
    string ValidationMessage { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    string RenderType { get; set; }

    void TranslateValidationMessage(IConfigurationTranslator translator)
    {
        // With no ids, any existing ValidationMessage is kept unchanged.
        if (ValidationMessageIds == null || !ValidationMessageIds.Any())
        {
            return;
        }

        List<string> translated = [];

        foreach (var id in ValidationMessageIds)
        {
            var translation = translator.GetString(id);
            if (!string.IsNullOrEmpty(translation))
            {
                // Each translation is a format string filled with the shared parameters, and ids
                // without a translation are skipped. "Max {0}" with [10] gives "Max 10". A
                // placeholder index beyond the parameters makes string.Format throw
                // FormatException.
                translated.Add(string.Format(translation, ValidationMessageParams ?? []));
            }
        }

        // The formatted messages are joined with single spaces.
        ValidationMessage = string.Join(" ", translated);
    }
}
