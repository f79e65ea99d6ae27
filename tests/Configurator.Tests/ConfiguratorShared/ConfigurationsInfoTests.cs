using Configurator.Base.Device;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Xunit;

namespace Configurator.Tests.ConfiguratorShared;

public class ConfigurationsInfoTests
{
    [Fact]
    public void Cloud_source_reads_the_family_manifest_and_external_keeps_its_cloud_values()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        // The manifest is looked up in a folder named after the family under the root.
        Directory.CreateDirectory(Path.Combine(root, "FMB"));
        File.WriteAllText(Path.Combine(root, "FMB", "manifest.json"),
            """{ "version": "7", "publishTime": "2024-05-01T00:00:00", "commitInfo": { "platform": "FMB" } }""");
        var info = new ConfigurationsInfo();

        info.SetConfigurationAs(DeviceFamily.FMB, ConfigurationSourceType.Cloud, root);
        // The manifest's publishTime becomes the latest cloud publish time.
        Assert.Equal(new DateTime(2024, 5, 1), info.GetLatestCloudPublishTime());
        Assert.Equal(DeviceFamily.FMB, info.GetConfigurationInfo(DeviceFamily.FMB).Details.Platform);

        // Switching to External keeps the cloud version read from the manifest and records the
        // path.
        info.SetConfigurationAs(DeviceFamily.FMB, ConfigurationSourceType.External, "ext");
        var fmb = info.GetConfigurationInfo(DeviceFamily.FMB);
        Assert.Equal((ConfigurationSourceType.External, "7", "ext"), (fmb.SourceType, fmb.CloudVersion, fmb.ExternalPath));
        Assert.False(info.AnyConfigurationSourcesAs(ConfigurationSourceType.Cloud));
        // With no family left on Cloud, there is no latest publish time.
        Assert.Null(info.GetLatestCloudPublishTime());
        // None is refused as a target source.
        Assert.Throws<NotSupportedException>(() => info.SetConfigurationAs(DeviceFamily.FMB, ConfigurationSourceType.None, null));
    }

    [Fact]
    public void Blank_minimum_firmware_version_keeps_the_earlier_one()
    {
        var info = new ConfigurationsInfo();
        info.SetMinConfigurableFirmwareVersion(DeviceFamily.FtFamily, "1.2.0");
        // A whitespace-only version is ignored rather than clearing the earlier one.
        info.SetMinConfigurableFirmwareVersion(DeviceFamily.FtFamily, " ");

        // A value set for FtFamily is read back through Ft.
        Assert.Equal("1.2.0", info.GetMinConfigurableFirmwareVersion(DeviceFamily.Ft));
        Assert.Null(info.GetMinConfigurableFirmwareVersion(DeviceFamily.FMB));
    }
}
