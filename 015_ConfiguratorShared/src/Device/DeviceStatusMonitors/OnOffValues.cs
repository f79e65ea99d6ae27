using System.Collections.Generic;

namespace Configurator.Shared.Device.DeviceStatusMonitors;

/// <summary>
/// Status values that turn an alert on, and those that turn it off.
/// </summary>
public record OnOffValues<TStatus>(IReadOnlyCollection<TStatus> OnValues, IReadOnlyCollection<TStatus> OffValues);
