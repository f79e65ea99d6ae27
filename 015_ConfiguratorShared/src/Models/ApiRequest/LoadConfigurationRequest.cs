namespace Configurator.Shared.Models.ApiRequest;

/// <summary>
/// Asks for the layout of a device model without a device.
/// </summary>
public record LoadConfigurationRequest(string HardwareVersion, int SpecId = 1, bool ReturnWithParameters = false);
