/*
 * Lists firmware update outcomes, each carrying a System.ComponentModel Description string that
 * reflection can read and that can differ from the member name. Values run from Ok = 0 to
 * FailedToReconnectToDevice = 28 in declared order, so inserting or reordering members renumbers
 * every later outcome.
 */
using System.ComponentModel;

namespace Configurator.Shared.Firmware.FirmwareUpdate
{
    public enum FirmwareUpdateResultType
    {
        /// <summary>
        /// Ok is 0, so a default-initialized result reads as success.
        /// </summary>
        [Description("FirmwareSuccessfulyUpdated")]
        Ok,
        [Description("FirmwareUpdateCanceled")]
        Canceled,
        [Description("CantReadWrite")]
        CantReadWrite,
        [Description("InvalidFirmware")]
        InvalidFw,
        [Description("InvalidImei")]
        InvalidImei,
        [Description("FirmwareDoNotMatch")]
        FwNotMatch,
        [Description("FirmwareUpdateNotAllowed")]
        FwUpdateNotAllowed,
        /// <summary>
        /// Members 7 to 15 share the NotAccepted prefix, and their Descriptions drop it:
        /// NotAcceptedFseek carries "FSeek".
        /// </summary>
        [Description("FSeek")]
        NotAcceptedFseek,
        [Description("FRead")]
        NotAcceptedFRead,
        [Description("InvalidHeader")]
        NotAcceptedInvalidHeader,
        [Description("HeaderPointerNull")]
        NotAcceptedHeadPtrNull,
        [Description("DevIdMismatch")]
        NotAcceptedDevIdMismatch,
        [Description("UpdateNotAllowed")]
        NotAcceptedNotAllowed,
        [Description("InvalidParam")]
        NotAcceptedInvalidParam,
        [Description("InvalidSpecId")]
        NotAcceptedInvalidSpecId,
        [Description("UnknownError")]
        NotAcceptedUnknown,
        /// <summary>
        /// Members 16 to 19 share the Uart prefix, and their Descriptions drop it as well:
        /// UartNoSdCard carries "NoSdCard".
        /// </summary>
        [Description("FotaRunning")]
        UartFotaRunning,
        [Description("NoSdCard")]
        UartNoSdCard,
        [Description("UpdaterAlreadyRunning")]
        UartAnotherPortRunning,
        [Description("NotEnoughSpace")]
        UartNoFreeSpace,
        [Description("FailedUartMode")]
        UpdatedFailedEnterUart,
        [Description("FailedBuildPackets")]
        UpdatedFailedBuildPackets,
        [Description("FailedToUpdate")]
        UpdatedFailed,
        [Description("TwoStagesRequired")]
        TwoStages,
        [Description("UpdateMustBeExtended")]
        FwUpdateMustBeExtended,
        [Description("FailedToOpenLinkToDevice")]
        FailedToOpenLinkToDevice,
        [Description("FailedToEnterBootMode")]
        FailedToEnterBootMode,
        [Description("FailedToTransmitFirmwareImage")]
        FailedToTransmitFirmwareImage,
        [Description("FailedToReconnectToDevice")]
        FailedToReconnectToDevice,

        // The names other parts read for the same results.
        Success = Ok,
        Successful = Ok,
        FwUpdateError = UpdatedFailed,
        FwUpdateInvalidIMEICheck = InvalidImei,
        DeviceError = FailedToOpenLinkToDevice,
        DeviceIsNotInBootMode = FailedToEnterBootMode,
        PacketTransmissionError = FailedToTransmitFirmwareImage,
        DeviceRestartError = FailedToReconnectToDevice
    }
}
