/*
 * Lists yes/no flags, one per device status feature or action, saying which ones the device
 * supports. Every flag defaults to false, so a feature counts as unsupported unless something sets
 * it.
 */
namespace Configurator.Shared.Models
{
    public sealed class DeviceStatusWindow
    {
        public bool AccelerometerSupport { get; set; }
        public bool IsNetworkStatusSupported { get; set; }
        public bool IsSocketStatusSupported { get; set; }
        public bool IsRecordsStatusSupported { get; set; }
        public bool IsSmsStatusSupported { get; set; }
        public bool IsDoutSupported { get; set; }
        public bool IsRebootSupported { get; set; }
        public bool IsFormatSupported { get; set; }
        public bool IsDataCountResetSupported { get; set; }
        public bool IsSmsCountResetSupported { get; set; }
        public bool IsCaptureLogSupported { get; set; }
        public bool IsDownloadLogDumpSupported { get; set; }
        /// <summary>
        /// Only says reading records is supported; GeneratedLayout keeps a separate
        /// ReadRecordsEnabled flag next to this window.
        /// </summary>
        public bool IsReadRecordsSupported { get; set; }
    }
}
