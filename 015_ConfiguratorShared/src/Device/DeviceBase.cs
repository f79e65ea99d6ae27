/*
 * Stores device identity, firmware, keyword and feature data, reading and writing each field under
 * one shared ReaderWriterLockSlim so many threads can read while a write is exclusive. The lock
 * allows recursion, so a derived class can hold the write lock across several assignments and
 * still use the locked getters and setters inside it. The constructor fills the feature and
 * hardware objects with defaults so they are non-null before any device data arrives. SetPassword
 * routes a key type to the primary or recovery keyword, and two computed properties derive a
 * display firmware string and LVCAN upload support from the stored values.
 */
using System;
using System.Threading;
using Configurator.LayoutModels.Lls;
using Configurator.Shared.Conventions;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.Firmware;
using Configurator.Shared.Hardware;
using Configurator.Shared.Communication;
using Configurator.Base.Device;
using Configurator.Base.Communication;
using Configurator.Shared.Configuration;
using Configurator.Shared.Models.Bluetooth;
using Configurator.Shared.Spec;

namespace Configurator.Shared.Device;

public abstract class DeviceBase
{
    private bool _connected;
    private string _port;
    private string _hardwareVersion;
    private string _fmType;
    private string _imei;
    private Version _configurationVersion;
    private string _firmwareRevision;
    private Version _firmwareVersion;
    private string _blueFirmwareVersion;
    private ConnectionType _connectionType;
    private bool _keywordSupported;
    private string _keyword;
    private bool _recoveryKeywordSupported;
    private bool _hasRecoveryKeyword;
    private string _recoveryKeyword;
    private bool _readRecordsEnabled;
    private bool _lvCanIsPresent;
    private bool _worksFromBatteryOnly;
    private IDeviceFeatures _deviceFeatures;
    private bool _supportXimMinification;
    private int _specId;
    private IOldKey _key;
    private HardwareInformation _hardwareInfo;
    private TetraFeatures _tetraFeatures;
    private FwHwFeatures _fwHwFeatures;

    /// <summary>
    /// Used by all properties here and in derived classes; recursion support is needed because
    /// CurrentDevice.Initialize holds the write lock while Create and the setters enter it again.
    /// </summary>
    protected readonly ReaderWriterLockSlim _readerWriterLock = new(LockRecursionPolicy.SupportsRecursion);

    protected DeviceBase()
    {
        // Every firmware and hardware feature starts enabled until device data replaces this
        // object.
        FwHwFeatures = new FwHwFeatures();
        FwHwFeatures.EnableAll();
        TetraFeatures = new TetraFeatures();
        HardwareInfo = new HardwareInformation();
        // Lls and Bluetooth are created once here and are never replaced, since they have no
        // setters.
        Lls = new LlsInformation();
        Bluetooth = new BluetoothModel();
    }

    #region Base props

    public string Port
    {
        get => ReadWithLock(() => _port);
        set => WriteWithLock(() => _port = value);
    }

    public string HardwareVersion
    {
        get => ReadWithLock(() => _hardwareVersion);
        set => WriteWithLock(() => _hardwareVersion = value);
    }

    public string FmType
    {
        get => ReadWithLock(() => _fmType);
        set => WriteWithLock(() => _fmType = value);
    }

    public string Imei
    {
        get => ReadWithLock(() => _imei);
        set => WriteWithLock(() => _imei = value);
    }

    public Version ConfigurationVersion
    {
        get => ReadWithLock(() => _configurationVersion);
        set => WriteWithLock(() => _configurationVersion = value);
    }

    /// <summary>
    /// Protected, so outside code sees the revision only through FirmwareVersionString.
    /// </summary>
    protected string FirmwareRevision
    {
        get => ReadWithLock(() => _firmwareRevision);
        set => WriteWithLock(() => _firmwareRevision = value);
    }

    public Version FirmwareVersion
    {
        get => ReadWithLock(() => _firmwareVersion);
        set => WriteWithLock(() => _firmwareVersion = value);
    }

    public string BlueFirmwareVersion
    {
        get => ReadWithLock(() => _blueFirmwareVersion);
        set => WriteWithLock(() => _blueFirmwareVersion = value);
    }

    public ConnectionType ConnectionType
    {
        get => ReadWithLock(() => _connectionType);
        set => WriteWithLock(() => _connectionType = value);
    }

    public bool Connected
    {
        get => ReadWithLock(() => _connected);
        set => WriteWithLock(() => _connected = value);
    }

    public bool KeywordSupported
    {
        get => ReadWithLock(() => _keywordSupported);
        set => WriteWithLock(() => _keywordSupported = value);
    }

    public string Keyword
    {
        get => ReadWithLock(() => _keyword);
        set => WriteWithLock(() => _keyword = value);
    }

    public bool RecoveryKeywordSupported
    {
        get => ReadWithLock(() => _recoveryKeywordSupported);
        set => WriteWithLock(() => _recoveryKeywordSupported = value);
    }

    public bool HasRecoveryKeyword
    {
        get => ReadWithLock(() => _hasRecoveryKeyword);
        set => WriteWithLock(() => _hasRecoveryKeyword = value);
    }

    public string RecoveryKeyword
    {
        get => ReadWithLock(() => _recoveryKeyword);
        set => WriteWithLock(() => _recoveryKeyword = value);
    }

    public bool ReadRecordsEnabled
    {
        get => ReadWithLock(() => _readRecordsEnabled);
        set => WriteWithLock(() => _readRecordsEnabled = value);
    }

    public FwHwFeatures FwHwFeatures
    {
        get => ReadWithLock(() => _fwHwFeatures);
        set => WriteWithLock(() => _fwHwFeatures = value);
    }

    public TetraFeatures TetraFeatures
    {
        get => ReadWithLock(() => _tetraFeatures);
        set => WriteWithLock(() => _tetraFeatures = value);
    }

    public HardwareInformation HardwareInfo
    {
        get => ReadWithLock(() => _hardwareInfo);
        set => WriteWithLock(() => _hardwareInfo = value);
    }

    public IOldKey Key
    {
        get => ReadWithLock(() => _key);
        set => WriteWithLock(() => _key = value);
    }

    public int SpecId
    {
        get => ReadWithLock(() => _specId);
        set => WriteWithLock(() => _specId = value);
    }

    public bool SupportXimMinification
    {
        get => ReadWithLock(() => _supportXimMinification);
        set => WriteWithLock(() => _supportXimMinification = value);
    }

    public IDeviceFeatures DeviceFeatures
    {
        get { return ReadWithLock(() => _deviceFeatures); }
        set { WriteWithLock(() => _deviceFeatures = value); }
    }

    public bool WorksFromBatteryOnly
    {
        get { return ReadWithLock(() => _worksFromBatteryOnly); }
        set { WriteWithLock(() => _worksFromBatteryOnly = value); }
    }

    public string FirmwareVersionString =>
        DeviceInfo.FormatFirmwareVersionString(FirmwareVersion, FirmwareRevision, HardwareVersion);

    /// <summary>
    /// True only when LVCAN is present and the Tetra feature bits include vehicle make/model/year
    /// support.
    /// </summary>
    public bool SupportsLvcanFileUpload => LvcanIsPresent && TetraFeatures.HasFeature(TetraFeatureBits.SupportsVehicleMakeModelYear);

    #endregion
    
    #region Hardware features

    protected bool LvcanIsPresent
    {
        get => ReadWithLock(() => _lvCanIsPresent);
        set => WriteWithLock(() => _lvCanIsPresent = value);
    }

    #endregion
    
    #region Password backup props

    private void SetPrimaryPassword(string password) => Keyword = password;

    /// <summary>
    /// Holds the write lock so the flag and the keyword change together; a null or empty password
    /// clears the flag but is still stored.
    /// </summary>
    private void SetRecoveryPassword(string password)
    {
        _readerWriterLock.EnterWriteLock();
        HasRecoveryKeyword = !string.IsNullOrEmpty(password);
        RecoveryKeyword = password;
        _readerWriterLock.ExitWriteLock();
    }
    
    /// <summary>
    /// Any key type other than Primary or Recovery throws NotSupportedException.
    /// </summary>
    public void SetPassword(ConfigurationKeyType passwordType, string password)
    {
        switch (passwordType)
        {
            case ConfigurationKeyType.Primary:
                SetPrimaryPassword(password);
                break;
            case ConfigurationKeyType.Recovery:
                SetRecoveryPassword(password);
                break;
            default:
                throw new NotSupportedException($"{nameof(CurrentDevice)} class does not support setting password for type `{passwordType}`");
        }
    }
    #endregion
    
    #region Reader/Writer methods

    /// <summary>
    /// Runs the getter under the read lock, so it can run alongside other readers but waits for any
    /// writer.
    /// </summary>
    protected T ReadWithLock<T>(Func<T> getter)
    {
        _readerWriterLock.EnterReadLock();
        var result = getter();
        _readerWriterLock.ExitReadLock();

        return result;
    }

    /// <summary>
    /// Runs the setter under the exclusive write lock, waiting until no reader or other writer
    /// holds it.
    /// </summary>
    protected void WriteWithLock(Action setter)
    {
        _readerWriterLock.EnterWriteLock();
        setter();
        _readerWriterLock.ExitWriteLock();
    }
    #endregion

    public LlsInformation Lls { get; }

    public BluetoothModel Bluetooth { get; }
}
