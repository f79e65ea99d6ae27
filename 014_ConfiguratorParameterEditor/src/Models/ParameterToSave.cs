namespace Configurator.ParameterEditor.Models;

/// <param name="Id">ParameterId</param>
public record ParameterToSave(int Id, string Value, bool IsModified);
