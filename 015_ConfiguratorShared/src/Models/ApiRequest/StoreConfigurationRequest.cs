using Configurator.ParameterEditor.Models;

namespace Configurator.Shared.Models.ApiRequest;

/// <summary>
/// Saves the given values of a configuration to a file.
/// </summary>
public record StoreConfigurationRequest(List<ParameterToSave> Parameters, string FilePath, bool ModifiedOnly, bool SkipPasswords);
