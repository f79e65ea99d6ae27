namespace Configurator.ParameterEditor.Models.Parameters;

/// <summary>
/// Parameter failure reasons for parameters verified by the backend.
/// </summary>
/// <param name="Id">Parameter id.</param>
/// <param name="FailReason">What is wrong with the parameter. It could be the reason which is displayed to the user.</param>
/// <param name="Value">Failed parameter value.</param>
/// <param name="LocalizationKey">Localization key. Used for localizing 'FailReason 'or specifying a completely different reason</param>
public record ParamFail(ulong Id, string? FailReason, string Value, string? LocalizationKey = null);
