/*
 * Records where one device family's configuration comes from: embedded, cloud, or an external
 * path. For embedded and cloud sources it also records the publish time, the commit details and,
 * for the cloud, the version, all looked up through helper classes.
 */
using System;
using System.Linq;
using Configurator.Base.Device;
using Configurator.Shared.Helpers;

namespace Configurator.Shared.Configuration.ConfigurationInfo
{
    public class ConfigurationInfo
    {
        public ConfigurationSourceType SourceType { get; private set; }

        public DateTime? PublishTime { get; private set; }

        public string CloudVersion { get; private set; }

        public string ExternalPath { get; private set; }

        public CommitInfo Details { get; private set; }

        public void SetAsEmbedded(DeviceFamily deviceFamily)
        {
            var embeddedConfigurationPublishTime = ConfigurationHelper.GetEmbeddedConfigurationPublishTime();
            // Details become null when no embedded entry matches the device family.
            var commitInfo = ConfigurationHelper.GetEmbeddedConfigurationDetails()
                .Configurations.FirstOrDefault(commitInfo => commitInfo.Platform == deviceFamily);

            SourceType = ConfigurationSourceType.Embedded;
            PublishTime = embeddedConfigurationPublishTime;
            Details = commitInfo;
        }

        public void SetAsCloud(DeviceFamily deviceFamily, string pathToCurrentCloudConfigurations)
        {
            var cloudConfigurationPublishTime = CloudConfigurationHelper.GetConfigurationPublishTime(pathToCurrentCloudConfigurations, deviceFamily);
            var cloudVersion = CloudConfigurationHelper.GetConfigurationVersion(pathToCurrentCloudConfigurations, deviceFamily);
            var commitInfo = CloudConfigurationHelper.GetPlatformConfigurationDetails(pathToCurrentCloudConfigurations, deviceFamily);
            
            SourceType = ConfigurationSourceType.Cloud;
            PublishTime = cloudConfigurationPublishTime;
            CloudVersion = cloudVersion;
            Details = commitInfo;
        }

        /// <summary>
        /// Only SourceType and ExternalPath change; PublishTime, CloudVersion and Details from an
        /// earlier call stay as they were.
        /// </summary>
        public void SetAsExternal(string externalPath)
        {
            SourceType = ConfigurationSourceType.External;
            ExternalPath = externalPath;
        }
    }
}
