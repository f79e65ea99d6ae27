/*
 * Describes what a device family supports, for code that branches on the device: capability flags,
 * timeout tables keyed by link type, a default status protocol feature set and device file paths.
 * DeviceFileType has one value, and every alias equals CanConfigFile, so GetFilePath cannot tell
 * those names apart.
 */
using System.Collections.Generic;
using Configurator.Base.Communication;
using Configurator.Base.Device;
using Configurator.Shared.Conventions;

namespace Configurator.Shared.Device
{
    public enum DeviceFileType
    {
        CanConfigFile,

        // The names other parts read for the same file.
        CanFileType1 = CanConfigFile,
        Lvcan = CanConfigFile,
    }

    public interface IDeviceFeatures
    {
        DeviceFamily Family { get; }

        bool HasStatuses { get; }

        bool SupportsUartBootMode { get; }

        IReadOnlyDictionary<LinkType, int> StoreConfigurationTimeouts { get; }

        IReadOnlyDictionary<LinkType, int> FormatSdCardTimeouts { get; }

        StatusProtocolFeatures GetDefaultStatusProtocolFeatures();

        string GetFilePath(DeviceFileType fileType);
    }
}
