/*
 * Declares three immutable records that bundle option values; omitted optional arguments default
 * to null, or to zero for the file id.
 */
using System.Collections.Generic;
using Configurator.Shared.Device;

namespace Configurator.Core.Models;

public sealed record ConfigurationOptions(string HardwareVersion, int SpecId, string? ConfigurationVersion = null);

public sealed record DeviceOptions(CurrentDevice OnlineDevice, IEnumerable<int>? Features = null);

public sealed record FileOptions(string FileName, int FotaFileId = 0);
