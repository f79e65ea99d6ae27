namespace Configurator.Shared.Models.ApiRequest.SimPin;

/// <summary>
/// SimId selects the SIM each request acts on.
/// </summary>
public record EnterPinRequest(int SimId, string Pin);

public record ChangePinRequest(int SimId, string CurrentPin, string NewPin);

public record TogglePinProtectionRequest(int SimId, string Pin);

public record ToggleActiveSimRequest(int SimId);
