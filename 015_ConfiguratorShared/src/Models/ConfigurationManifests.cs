/*
 * Manifest models in a small hierarchy: BaseManifest holds version, publish time, ETag and schema
 * data, LocatableManifest adds a location and commit info, and each subclass overrides
 * ManifestType to report its kind. CloudConfigurationDownloader creates these through new() and
 * fills ETag from the HTTP response.
 */
using System;

namespace Configurator.Shared.Models;
public class BaseManifest
{
    public const string ManifestFileName = "manifest.json";

    public virtual Publishing.ManifestType ManifestType => Publishing.ManifestType.Root;
    public string? Version { get; set; }

    /// <summary>
    /// Stays DateTime.MinValue until a publish time is set.
    /// </summary>
    public DateTime PublishTime { get; set; } = DateTime.MinValue;

    public string? ETag { get; set; }

    public bool IsCorrupted { get; set; }

    public int SchemaVersion { get; set; }
}

public class LocatableManifest : BaseManifest
{
    public string? Location { get; set; }

    public Configuration.ConfigurationInfo.CommitInfo? CommitInfo { get; set; }
}

public class ConfigurationManifest : LocatableManifest
{
    public override Publishing.ManifestType ManifestType => Publishing.ManifestType.PlatformConfiguration;

    public string? PlatformName { get; set; }
}

public class ExperimentalConfigurationsManifest : LocatableManifest
{
    public override Publishing.ManifestType ManifestType => Publishing.ManifestType.ExperimentalConfiguration;
    public string? Name { get; set; }
    public string? Description { get; set; }
    public string? Uuid { get; set; }
}
