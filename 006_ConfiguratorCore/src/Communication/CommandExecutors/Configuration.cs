/*
 * Connects the configuration commands to the active connection manager and to file export. The
 * read, store and reset commands each ask IConnectionManagerUser for an initialized manager. Only
 * if that succeeds do they run the matching device operation, with a token that
 * LinkCancellationToken builds from the caller's token. The export commands fill the given
 * ConfigurationPortation in place with the parameter values sorted by id. They then settle the
 * password items from CurrentDevice and write the result semicolon-separated to a file or a
 * stream.
 */
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Core.Portation;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Communication;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Configurator.Core.Helpers.Converters.TypeConverterToString;

namespace Configurator.Core.Communication.CommandExecutors;

internal class Configuration : IConfigurationCommands
{
    private readonly IConnectionManagerUser _connectionManager;
    private readonly LinkCancellationToken _linkCancellationToken;
    private readonly CurrentDevice _currentDevice;
    private readonly IFileStore _fileStore;
 
    public Configuration(IConnectionManagerUser connectionManager, 
        LinkCancellationToken linkCancellationToken,
        CurrentDevice currentDevice,
        IFileStore fileStore)
    {
        _connectionManager = connectionManager;
        _linkCancellationToken = linkCancellationToken;
        _currentDevice = currentDevice;
        _fileStore = fileStore;
    }

    /// <summary>
    /// Get(true) fails when the device is not initialized or its connection type differs, and that
    /// failed Result is returned without any link operation.
    /// </summary>
    public async Task<Result<List<ResponseValueT<string, string>>>> OnReadConfigurationAsyncCommand(CancellationToken cancellationToken)
    {
        return await _connectionManager.Get(true)
            .OnSuccess(cm => cm.Configuration.ReadConfigurationAsync(_linkCancellationToken.Get(cancellationToken).Token));
    }

    /// <summary>
    /// The changed parameters go to the device together with the current device's features, which
    /// the manager receives on every store.
    /// </summary>
    public async Task<Result> OnStoreConfigurationAsyncCommand(List<ParameterObjectWithType> changedParameters, CancellationToken cancellationToken)
    {
        return await _connectionManager.Get(true)
            .OnSuccess(cm => cm.Configuration.StoreConfigurationAsync(changedParameters, _currentDevice.DeviceFeatures, _linkCancellationToken.Get(cancellationToken).Token));
    }

    public async Task<Result> OnResetToDefaultAsyncCommand(CancellationToken token)
    {
        return await _connectionManager.Get(true)
            .OnSuccess(cm => cm.Configuration.ResetToDefaultAsync(_linkCancellationToken.Get(token).Token));
    }

    /// <summary>
    /// All work here runs synchronously, and the finished Result is wrapped in a completed task.
    /// </summary>
    public Task<Result> OnStoreConfigurationToFileAsync(Dictionary<int, string> currentValues, 
        ConfigurationPortation portation, 
        string filePath, 
        ConfigurationPasswordIds configurationPasswords, 
        CancellationToken cancellationToken)
    {
        CollectValuesToConfigurationPortation(portation, currentValues, configurationPasswords);

        return Task.FromResult(_fileStore.SemiColonSeparated(portation, filePath, true));
    }

    public Task<Result<Stream>> OnStoreConfigurationToStreamAsync(Dictionary<int, string> currentValues,
        ConfigurationPortation portation,
        ConfigurationPasswordIds configurationPasswords)
    {
        CollectValuesToConfigurationPortation(portation, currentValues, configurationPasswords);

        return Task.FromResult(_fileStore.SemiColonSeparated(portation, true));
    }

    /// <summary>
    /// Values must be added before passwords are handled, because the password step looks up,
    /// overwrites or removes items among those values.
    /// </summary>
    private void CollectValuesToConfigurationPortation(ConfigurationPortation configuration, Dictionary<int, string> values, ConfigurationPasswordIds configurationPasswords)
    {
        AddValuesToConfigurationPortation(configuration, values);
        ManagePasswordInConfiguration(configuration, configurationPasswords);
    }

    private static void AddValuesToConfigurationPortation(ConfigurationPortation configuration, Dictionary<int, string> values)
    {
        // Items are appended in ascending id order: keys {12, 3, 7} become items 3, 7, 12, placed
        // after any items the portation already holds. Each value passes through ConvertValue
        // first.
        foreach (var value in values.OrderBy(x => x.Key))
        {
            var item = new ConfigurationPortationItem
            {
                Id = value.Key,
                Value = ConvertValue(value.Value),
            };

            configuration.ConfigurationPortationItems.Add(item);
        }
    }

    /// <summary>
    /// An id of zero or below means that password kind is not configured, so it is skipped
    /// entirely.
    /// </summary>
    internal void ManagePasswordInConfiguration(ConfigurationPortation configuration, ConfigurationPasswordIds configurationPasswords)
    {
        if (configurationPasswords.PasswordId > 0)
        {
            EnsureCorrectPasswordState(configuration, configurationPasswords.PasswordId);
        }

        if (configurationPasswords.RecoveryPasswordId > 0)
        {
            EnsureCorrectPasswordState(configuration, configurationPasswords.RecoveryPasswordId);
        }
    }

    /// <summary>
    /// Once the value is settled, a password item whose value is null or empty is dropped, so no
    /// blank password is exported.
    /// </summary>
    private void EnsureCorrectPasswordState(ConfigurationPortation configuration, int passwordId)
    {
        var currentPasswordValue = EnsureCorrectPasswordValue(configuration, passwordId);
        
        if (currentPasswordValue != null && string.IsNullOrEmpty(currentPasswordValue.Value))
        {
            configuration.ConfigurationPortationItems.Remove(currentPasswordValue);
        }
    }

    /// <summary>
    /// Only a connected device that supports the given password kind lets the item be created or
    /// overwritten. Otherwise the item found among the values, or null, is returned untouched. Ids
    /// other than the two keyword ids count as unsupported.
    /// </summary>
    private ConfigurationPortationItem? EnsureCorrectPasswordValue(ConfigurationPortation configuration, int passwordId)
    {
        var deviceSupportsPassword = passwordId switch
        {
            (int)Keywords.SaveKeyWord => _currentDevice.KeywordSupported,
            (int)Keywords.RecoveryKeyWord => _currentDevice.RecoveryKeywordSupported,
            _ => false
        };

        var currentPassword = configuration.ConfigurationPortationItems.FirstOrDefault(prmtr => prmtr.Id == passwordId);

        if (!_currentDevice.Connected || !deviceSupportsPassword)
        {
            return currentPassword;
        }

        var currentPasswordValue = currentPassword?.Value;

        // A missing value or the literal "*" means the real value is read from CurrentDevice. For
        // example, an item with "*" for the save keyword gets the device's Keyword.
        var shouldGetPasswordFromDevice = currentPasswordValue is null or "*";
        if (shouldGetPasswordFromDevice)
        {
            currentPasswordValue = GetPasswordFromDevice(passwordId);
        }

        if (currentPassword is not null)
        {
            currentPassword.Value = currentPasswordValue;
        }
        else
        {
            // If no item existed, one is added here. When the device value is also null,
            // EnsureCorrectPasswordState removes the new item again.
            currentPassword = new ConfigurationPortationItem()
            {
                Id = passwordId,
                Value = currentPasswordValue
            };

            configuration.ConfigurationPortationItems.Add(currentPassword);
        }

        return currentPassword;
    }

    private string? GetPasswordFromDevice(int passwordId)
    {
        if (!_currentDevice.Connected)
        {
            return null;
        }

        var passwordValue = passwordId switch
        {
            (int)Keywords.SaveKeyWord => _currentDevice.Keyword,
            (int)Keywords.RecoveryKeyWord => _currentDevice.RecoveryKeyword,
            _ => throw new NotSupportedException($"Password with Id {passwordId} is not supported.")
        };

        return passwordValue;
    }
}
