/*
 * Decides which reply to expect for a command, and whether the command is available at all, from a
 * fixed table keyed by command id. Each row pairs a reply id with a minimum protocol version and a
 * set of feature flags. A command is available when the device's version reaches that minimum or
 * when the device reports any one of those flags. CommandFactory owns one instance, asks it for
 * the reply id whenever its caller gives none, and turns a null answer into no command.
 */
using System;
using System.Collections.Generic;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Shared.Conventions;

namespace Configurator.Shared.Communication.Commands.AdvancedCommands;

/// <summary>
/// The table is written only in the constructor, and Response only reads it.
/// </summary>
internal sealed class ProtocolCommands
{
    /// <summary>
    /// A table row: the reply, plus the two ways a device can qualify for it.
    /// </summary>
    private readonly struct Command
    {
        /// <summary>
        /// The reply id that Response hands back when either check passes.
        /// </summary>
        public readonly ResponseId Response;
        /// <summary>
        /// The lowest protocol version at which the command is available, whatever the flags.
        /// </summary>
        public readonly Version Version;
        /// <summary>
        /// Flags that unlock the command on a device below that version. For rows with several
        /// flags, such as Maintenance | Mqtt, one of them is enough.
        /// </summary>
        public readonly StatusProtocolFeatures Features;

        public Command(ResponseId response, Version version, StatusProtocolFeatures features)
        {
            Response = response;
            Version = version;
            Features = features;
        }
    }

    /// <summary>
    /// Keyed by command id, so each command has exactly one row. A command missing from the table
    /// always gets null from Response.
    /// </summary>
    private readonly Dictionary<CommandId, Command> _commands;

    public ProtocolCommands()
    {
        // 0.0 is the lowest value a Version can hold: its parts can't be negative, and unset build
        // and revision parts count as below zero. Rows with this minimum therefore pass the
        // version check for any non-null device version.
        var zeroVersion = new Version(0, 0);
        // Holds 0.1 as the minimum for the newer rows. A device at 0.0 fails the version check for
        // those rows and must report one of the listed flags instead.
        var version10 = new Version(0, 1);

        // The collection initializer calls Add for each row. Listing a command id twice therefore
        // throws ArgumentException when the table is built, and that happens every time a
        // CommandFactory is created.
        _commands = new()
        {
            { CommandId.HistoryReadRequest, new(ResponseId.HistoryReadReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.HistoryDeleteRequest, new(ResponseId.HistoryDeleteReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetMobileNetworkInfo, new(ResponseId.GetMobileNetworkInfoReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetMobileSignalLevel, new(ResponseId.GetMobileSignalLevelReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetSessionLogFile, new(ResponseId.GetSessionLogFileReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetCurrentStatus, new(ResponseId.GetCurrentStatusReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.ReadBluetoothVersion, new(ResponseId.ReadBluetoothVersionReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.ReadAssetModeData, new(ResponseId.ReadAssetModeDataReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.ReadMobileNetworkType, new(ResponseId.ReadMobileNetworkTypeReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.ReadTmsHostSocket, new(ResponseId.ReadTmsHostSocketReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetTmsHostSocketStatus, new(ResponseId.GetTmsHostSocketStatusReply, zeroVersion, StatusProtocolFeatures.CheckTsmConnectionEnabled) },
            { CommandId.GetFtFirmwareInfo, new(ResponseId.GetFtFirmwareInfoReply, version10, StatusProtocolFeatures.StatusProtocol10Commands) },
            { CommandId.GetFtTaCount, new(ResponseId.GetFtTaCountReply, version10, StatusProtocolFeatures.StatusProtocol10Commands) },
            { CommandId.GetFtTdTa, new(ResponseId.GetFtTdTaReply, version10, StatusProtocolFeatures.StatusProtocol10Commands) },
            { CommandId.GetFtTaBuildDate, new(ResponseId.GetFtTaBuildDateReply, version10, StatusProtocolFeatures.StatusProtocol10Commands) },
            { CommandId.GetFtTaPartNumber, new(ResponseId.GetFtTaPartNumberReply, version10, StatusProtocolFeatures.StatusProtocol10Commands) },
            { CommandId.GetFtTaRevision, new(ResponseId.GetFtTaRevisionReply, version10, StatusProtocolFeatures.StatusProtocol10Commands) },
            { CommandId.GetFtBluetoothTestBd, new(ResponseId.GetFtBluetoothTestBdReply, version10, StatusProtocolFeatures.BleScanEnabled) },
            { CommandId.GetFtBluetoothTestHist, new(ResponseId.GetFtBluetoothTestHistReply, version10, StatusProtocolFeatures.BleScanEnabled) },
            { CommandId.GetFtAutoTestBd, new(ResponseId.GetFtAutoTestBdReply, version10, StatusProtocolFeatures.Maintenance) },
            { CommandId.GetFtAutoTestHist, new(ResponseId.GetFtAutoTestHistReply, version10, StatusProtocolFeatures.Maintenance) },
            { CommandId.GetFtAutoTestBluetooth, new(ResponseId.GetFtAutoTestBluetoothReply, version10, StatusProtocolFeatures.Maintenance) },
            { CommandId.GetFtAutoTestWifi, new(ResponseId.GetFtAutoTestWifiReply, version10, StatusProtocolFeatures.Maintenance) },
            { CommandId.GetFtVibrationTestBd, new(ResponseId.GetFtVibrationTestBdReply, version10, StatusProtocolFeatures.Maintenance | StatusProtocolFeatures.Mqtt) },
            { CommandId.GetFtVibrationTestHist, new(ResponseId.GetFtVibrationTestHistReply, version10, StatusProtocolFeatures.Maintenance | StatusProtocolFeatures.Mqtt) },
            { CommandId.GetFtVibrationTestMqttTopic, new(ResponseId.GetFtVibrationTestMqttTopicReply, version10, StatusProtocolFeatures.Maintenance | StatusProtocolFeatures.Mqtt) },
            { CommandId.GetFtTemperatureInfo, new(ResponseId.GetFtTemperatureInfoReply, version10, StatusProtocolFeatures.DallasTemperatureSensors) },
            { CommandId.GetFmsLogSummary, new(ResponseId.GetFmsLogSummaryReply, version10, StatusProtocolFeatures.LogInList) },
            { CommandId.GetFmsStatus, new(ResponseId.GetFmsStatusReply, version10, StatusProtocolFeatures.FmsCommands) },
            { CommandId.GetFmsReference, new(ResponseId.GetFmsReferenceReply, version10, StatusProtocolFeatures.FmsCommands) },
            { CommandId.GetFmsAssignment, new(ResponseId.GetFmsAssignmentReply, version10, StatusProtocolFeatures.FmsCommands) },
            { CommandId.GetCurrentExtendedStatus, new(ResponseId.GetCurrentExtendedStatusReply, version10, StatusProtocolFeatures.ExtendedStatusData) },
            { CommandId.GetTst100Autoscan, new(ResponseId.GetTst100AutoscanReply, version10, StatusProtocolFeatures.CanAutoScanEnabled) },
            { CommandId.GetIOLockTemperatures, new(ResponseId.GetIOLockTemperaturesReply, version10, StatusProtocolFeatures.Tst100LockFunctionality) },
            { CommandId.SetTst100LockUnlock, new(ResponseId.SetTst100LockUnlockReply, version10, StatusProtocolFeatures.Tst100LockFunctionality) },
            { CommandId.SetIOTemperatures, new(ResponseId.SetIOTemperaturesReply, version10, StatusProtocolFeatures.Tst100LockFunctionality) },
            { CommandId.GetIOTemperatures, new(ResponseId.GetIOTemperaturesReply, version10, StatusProtocolFeatures.Tst100LockFunctionality) },
            { CommandId.ResetSpecId, new(ResponseId.ResetSpecIdReply, version10, StatusProtocolFeatures.ResetSpecId) },
            { CommandId.GetIccidBinding, new(ResponseId.GetIccidBindingReply, zeroVersion, StatusProtocolFeatures.IccidBindingSupported) },
            { CommandId.SetIccidBinding, new(ResponseId.SetIccidBindingReply, zeroVersion, StatusProtocolFeatures.IccidBindingSupported) },
            { CommandId.GetIccidBindingStatus, new(ResponseId.GetIccidBindingStatusReply, zeroVersion, StatusProtocolFeatures.IccidBindingSupported) },
            { CommandId.EnterIOManualTestMode, new(ResponseId.EnterIOManualTestModeReply, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetDoutForTestMode, new(ResponseId.GetDoutForTestModeReply, zeroVersion, StatusProtocolFeatures.ExtendedStatusData) },
            // Commands the FMB managers send, each with the reply their callers read.
            { CommandId.GetStatusInfo, new(ResponseId.StatusInfoShort, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.FMB_INTERNAL_STATUS_DATA, new(ResponseId.FMB_INTERNAL_STATUS_DATA, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.FMB_EXT_STATUS_DATA, new(ResponseId.FMB_EXT_STATUS_DATA, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.IO_DATA, new(ResponseId.IO_DATA, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.OBD_DATA, new(ResponseId.OBD_DATA, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.LVCAN_DATA, new(ResponseId.LVCAN_DATA, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.TCP_SENT, new(ResponseId.TCP_SENT, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.TCP_RECEIVED, new(ResponseId.TCP_RECEIVED, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.SMS_SENT, new(ResponseId.SMS_SENT, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.SMS_RECEIVED, new(ResponseId.SMS_RECEIVED, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.Advanced, new(ResponseId.DataSend, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.SendFileManagement, new(ResponseId.SendFileManagementAck, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.WriteFileData, new(ResponseId.WriteFileData, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.StartAdvanced, new(ResponseId.StartAdvanced, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.StopAdvanced, new(ResponseId.StopAdvanced, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetAccData, new(ResponseId.GetAccData, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetRecordsCount, new(ResponseId.GetRecordsCount, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetRecords, new(ResponseId.GetRecords, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.RemoveRecords, new(ResponseId.RemoveRecords, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.BluetoothLowEnergyDiscoveryRead, new(ResponseId.BluetoothLowEnergyDiscoveryRead, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.BluetoothLowEnergyServicesRead, new(ResponseId.BluetoothLowEnergyServicesRead, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.SetDigitalOutput, new(ResponseId.SetDigitalOutput, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.FmsInformation, new(ResponseId.FmsInformation, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.LcsInformation, new(ResponseId.LcsInformation, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.FormatSdCard, new(ResponseId.FormatSdCard, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetTsmState, new(ResponseId.GetTsmState, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.RequestLoginListIds, new(ResponseId.LoginListIds, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.LvCanProgramNumber, new(ResponseId.LvCanProgramNumber, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetParam, new(ResponseId.GetParam, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.GetActivationCodeState, new(ResponseId.GetActivationCodeState, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.BindIccidId, new(ResponseId.BindIccidId, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.UnLockIccid, new(ResponseId.UnLockIccid, zeroVersion, StatusProtocolFeatures.None) },
            { CommandId.ResetEgn, new(ResponseId.ResetEgn, zeroVersion, StatusProtocolFeatures.None) },
        };
    }

    /// <summary>
    /// Returns the reply id for a command, or null when the command is unknown or the device
    /// qualifies neither by version nor by flag. Example: with version 0.0 and features
    /// BleScanEnabled, GetFtBluetoothTestBd fails the version check against 0.1 but shares the
    /// BleScanEnabled flag, so GetFtBluetoothTestBdReply comes back. GetFtTaCount gets null under
    /// the same inputs.
    /// </summary>
    public ResponseId? Response(CommandId id, Version version, StatusProtocolFeatures features)
    {
        // When the id is missing, TryGetValue leaves command at its default, but command is read
        // only inside this branch.
        if (_commands.TryGetValue(id, out var command))
        {
            // Version's <= treats a null right-hand side as lower than any version. With no
            // version set, this check fails for every row, and only the flag check below can
            // succeed.
            if (command.Version <= version)
            {
                // A device at or above the row's version gets the reply, whatever flags it
                // reports.
                return command.Response;
            }

            // The bitwise AND keeps only the flags both sides have. Any one shared flag is enough,
            // so the device need not report all of a row's flags.
            if ((command.Features & features) != StatusProtocolFeatures.None)
            {
                return command.Response;
            }
        }

        // Reached for unknown commands and for rows the device does not qualify for;
        // CommandFactory turns this into Nothing.
        return null;
    }
}
