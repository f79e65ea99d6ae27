/*
 * Holds the live state of the connected device for threads that read and write it at the same
 * time. Four busy flags are stored as 0/1 integers and switched with Interlocked, while every
 * other property goes through the reader/writer lock inherited from DeviceBase. Initialize takes
 * the write lock and calls Create, which copies a DeviceInfo and a configuration context into the
 * base properties. Create also clears keyword and parameter state when the port or IMEI changes.
 * Initialize then sets protocol defaults and marks the device initialized, and
 * UpdateProtocolVersion later replaces the placeholder 0.0 version with one read from a device
 * response.
 */
using System;
using System.Collections.Generic;
using Configurator.Base.Communication;
using Configurator.Base.Device;
using Configurator.Shared.Conventions;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Configuration;

namespace Configurator.Shared.Device;

using Device;
using DeviceStatusMonitors;
using Configurator.Shared.Models.LayoutModel;

public class CurrentDevice : DeviceBase
{
    #region Bool props with Interlocked for atomic update and check

    /// <summary>
    /// Holds 0 or 1 only; the three flags below use the same pattern.
    /// </summary>
    private int _statusUpdating;

    public bool StatusUpdating
    {
        // Comparing with 1 and writing 1 never changes the field and returns its current value, so
        // this works as an atomic read.
        get => System.Threading.Interlocked.CompareExchange(ref _statusUpdating, 1, 1) == 1;
        set
        {
            // Each branch swaps only from the opposite value, so setting true when already true,
            // or false when already false, changes nothing.
            if (value) System.Threading.Interlocked.CompareExchange(ref _statusUpdating, 1, 0);
            else System.Threading.Interlocked.CompareExchange(ref _statusUpdating, 0, 1);
        }
    }

    private int _dallasUpdating;

    public bool DallasUpdating
    {
        get => System.Threading.Interlocked.CompareExchange(ref _dallasUpdating, 1, 1) == 1;
        set
        {
            if (value) System.Threading.Interlocked.CompareExchange(ref _dallasUpdating, 1, 0);
            else System.Threading.Interlocked.CompareExchange(ref _dallasUpdating, 0, 1);
        }
    }

    private int _llsUpdating;

    public bool LlsUpdating
    {
        get => System.Threading.Interlocked.CompareExchange(ref _llsUpdating, 1, 1) == 1;
        set
        {
            if (value) System.Threading.Interlocked.CompareExchange(ref _llsUpdating, 1, 0);
            else System.Threading.Interlocked.CompareExchange(ref _llsUpdating, 0, 1);
        }
    }

    private int _firmwareUpdateInProgress;

    public bool FirmwareUpdateInProgress
    {
        get => System.Threading.Interlocked.CompareExchange(ref _firmwareUpdateInProgress, 1, 1) == 1;
        set
        {
            if (value) System.Threading.Interlocked.CompareExchange(ref _firmwareUpdateInProgress, 1, 0);
            else System.Threading.Interlocked.CompareExchange(ref _firmwareUpdateInProgress, 0, 1);
        }
    }

    #endregion

    private bool _initialized;
    public bool Initialized
    {
        get => ReadWithLock(() => _initialized);
        set => WriteWithLock(() => _initialized = value);
    }

    private bool _connecting;
    public bool Connecting
    {
        get => ReadWithLock(() => _connecting);
        set => WriteWithLock(() => _connecting = value);
    }

    private Version _protocolVersion;
    public Version ProtocolVersion
    {
        get => ReadWithLock(() => _protocolVersion);
        set => WriteWithLock(() => _protocolVersion = value);
    }

    private CommonDeviceStatus _currentStatuses;
    public CommonDeviceStatus CurrentStatuses
    {
        get => ReadWithLock(() => _currentStatuses);
        set => WriteWithLock(() => _currentStatuses = value);
    }

    /// <summary>
    /// Shared by reference; Create clears it in place rather than replacing it when a different
    /// device is attached.
    /// </summary>
    private Dictionary<string, string> _parameterResponses = new();
    public Dictionary<string, string> ParameterResponses
    {
        get => ReadWithLock(() => _parameterResponses);
        set => WriteWithLock(() => _parameterResponses = value);
    }

    private bool _configurationWasReset;
    public bool ConfigurationWasReset
    {
        get => ReadWithLock(() => _configurationWasReset);
        set => WriteWithLock(() => _configurationWasReset = value);
    }

    private DeviceInfo _currentInfo;
    public DeviceInfo CurrentInfo
    {
        get => ReadWithLock(() => _currentInfo);
        set => WriteWithLock(() => _currentInfo = value);
    }

    private Layout _layout;
    public Layout Layout
    {
        get => ReadWithLock(() => _layout);
        set => WriteWithLock(() => _layout = value);
    }

    private List<DeviceStatusMonitor> _deviceStatusMonitors;
    public List<DeviceStatusMonitor> DeviceStatusMonitors
    {
        get => ReadWithLock(() => _deviceStatusMonitors);
        set => WriteWithLock(() => _deviceStatusMonitors = value);
    }

    private StatusProtocolFeatures _statusProtocolFeatures;
    public StatusProtocolFeatures StatusProtocolFeatures
    {
        get => ReadWithLock(() => _statusProtocolFeatures);
        set => WriteWithLock(() => _statusProtocolFeatures = value);
    }

    private DeviceFamily _deviceFamily;
    public DeviceFamily DeviceFamily
    {
        get => ReadWithLock(() => _deviceFamily);
        private set => WriteWithLock(() => _deviceFamily = value);
    }

    /// <summary>
    ///     If the device is connecting or updating firmware, then it is busy.
    /// </summary>
    /// <returns>true - device is busy, false otherwise</returns>
    public bool IsDeviceBusy() => Connecting || FirmwareUpdateInProgress;

    public void Initialize(string portName, ConnectionType connectionType, DeviceInfo deviceInfo,
        CurrentConfigurationContext supportedConfiguration)
    {
        // Holding the write lock across the whole update keeps other threads from seeing a
        // half-filled device; the lock allows recursion, so Create and the property setters can
        // enter it again on this thread.
        _readerWriterLock.EnterWriteLock();
        try
        {
            Create(portName, connectionType, deviceInfo, supportedConfiguration);

            // doing this to avoid unnecessary configuration resetting and request for Parameters after "C" command
            // will be set after "c" device command response in Commander.SetCurrentDeviceInfo()
            ProtocolVersion = new Version(0, 0);
            StatusProtocolFeatures = DeviceFeatures.GetDefaultStatusProtocolFeatures();
            // Every initialization starts with an empty monitor list.
            DeviceStatusMonitors = [];

            // Set last, after all device data is in place.
            Initialized = true;
        }
        finally
        {
            _readerWriterLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Reads the first byte as major and the second as minor, so {3, 1} gives 3.1; a null array or
    /// one shorter than two bytes throws, is caught, and falls back to 0.0.
    /// </summary>
    public void UpdateProtocolVersion(byte[] bytes)
    {
        try
        {
            ProtocolVersion = new Version(bytes[0], bytes[1]);
        }
        catch
        {
            ProtocolVersion = new Version(0, 0);
        }
    }

    /// <summary>
    /// deviceInfo must not be null because its fields are read unconditionally; a null
    /// supportedConfiguration gives an empty FmType, an Unknown family and a null Key.
    /// </summary>
    private void Create(string portName, ConnectionType connectionType, DeviceInfo deviceInfo,
        CurrentConfigurationContext supportedConfiguration)
    {
        _readerWriterLock.EnterWriteLock();
        try
        {
            // A new port or a new IMEI drops the keywords, cached parameter responses and reset
            // flag of the previous device; reconnecting the same device on the same port keeps
            // them.
            if (Port != portName || Imei != deviceInfo.Imei)
            {
                ConfigurationWasReset = false;
                ParameterResponses.Clear();
                Keyword = null;

                RecoveryKeyword = null;
                HasRecoveryKeyword = false;
            }

            Port = portName;
            CurrentInfo = deviceInfo;
            Imei = deviceInfo.Imei;
            HardwareVersion = deviceInfo.HwVersion;
            FirmwareVersion = deviceInfo.FirmwareVersion;
            FirmwareRevision = deviceInfo.FirmwareRevision;
            ConfigurationVersion = deviceInfo.ConfigurationVersion;
            FmType = supportedConfiguration != null ? supportedConfiguration.FmType : string.Empty;
            DeviceFamily = supportedConfiguration?.DeviceFamily ?? DeviceFamily.Unknown;
            ConnectionType = connectionType;
            KeywordSupported = deviceInfo.KeywordSupported;
            // Recovery keywords apply only to the Ft family, and only when the device reports
            // keyword support.
            RecoveryKeywordSupported = KeywordSupported && DeviceFamily == DeviceFamily.Ft;
            ReadRecordsEnabled = deviceInfo.ReadRecordsEnabled;
            FwHwFeatures = deviceInfo.FwHwFeatures;
            TetraFeatures = deviceInfo.TetraFeatures;
            HardwareInfo = deviceInfo.HardwareInformation;
            Key = supportedConfiguration?.Key;
            SpecId = deviceInfo.SpecId;
            SupportXimMinification = deviceInfo.SupportXimMinification;
            DeviceFeatures = Configurator.Shared.Device.DeviceFeatures.DeviceFeaturesFactory.Create(deviceInfo);
            BlueFirmwareVersion = deviceInfo.BlueFirmwareVersion;
            LvcanIsPresent = deviceInfo.LvcanIsPresent;

            // A newly created device has no firmware update running, so IsDeviceBusy then depends
            // only on Connecting.
            FirmwareUpdateInProgress = false;
        }
        finally
        {
            _readerWriterLock.ExitWriteLock();
        }
    }
}
