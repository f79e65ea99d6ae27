using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Configurator.Base.Device;
using Configurator.Shared.Configuration.ConfigurationInfo;

namespace Configurator.Shared.Models;

/// <summary>
/// What the settings page shows about the program: its name and version, and where each supported
/// family's configuration comes from.
/// </summary>
public sealed record SystemInformation(string ApplicationName, string ApplicationVersion,
    IReadOnlyList<FamilyConfigurationInformation> Configurations)
{
    /// <summary>
    /// The version is the entry assembly's. It is empty when there is no entry assembly or it has
    /// no version. Families keep the order they are given in.
    /// </summary>
    public static SystemInformation Create(ConfigurationsInfo configurationsInfo, IEnumerable<DeviceFamily> supportedDeviceFamilies,
        string applicationName) =>
        new(applicationName,
            Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? string.Empty,
            supportedDeviceFamilies.Select(family => FamilyConfigurationInformation.Create(family, configurationsInfo.GetConfigurationInfo(family))).ToList());
}

public sealed record FamilyConfigurationInformation(DeviceFamily DeviceFamily, ConfigurationSourceType SourceType,
    DateTime? PublishTime, string CloudVersion, string ExternalPath)
{
    /// <summary>
    /// info is null for a family with no configuration. Such a family shows source None, with a
    /// null time, version and path.
    /// </summary>
    internal static FamilyConfigurationInformation Create(DeviceFamily family, ConfigurationInfo info) =>
        new(family, info?.SourceType ?? ConfigurationSourceType.None, info?.PublishTime, info?.CloudVersion, info?.ExternalPath);
}
