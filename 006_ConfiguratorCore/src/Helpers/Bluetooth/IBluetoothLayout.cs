/*
 * Declares Bluetooth layout calls keyed by configuration id: listing presets for a device family,
 * fetching a table by preset and table name, fetching a modal by name with an edit flag, saving
 * parameter values as a preset, and returning the view and the device list. Every call is
 * asynchronous and returns Result.
 */
using Configurator.Base.Device;
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.CustomTable;
using Configurator.Shared.Web;

namespace Configurator.Core.Helpers.Bluetooth;

public interface IBluetoothLayout
{
    Task<Result<List<string>>> GetPresetList(DeviceFamily deviceFamily);

    Task<Result<CustomTable>> GetBluetoothTableByPresetNameAsync(
        int configurationId,
        string presetName,
        string tableName);

    Task<Result<BluetoothModal>> GetBluetoothModalByName(int configurationId, string modalName, bool edit);

    /// <summary>
    /// Saves parameter values under presetName for the given table and configuration, using the
    /// same names that GetBluetoothTableByPresetNameAsync reads.
    /// </summary>
    Task<Result> SavePreset(
        List<ParameterObject> parametersWithValues,
        int configurationId,
        string presetName,
        string tableName);
        
    Task<Result<BluetoothView>> GetBluetoothView(int configurationId);
    Task<Result<List<BluetoothDevice>>> GetBluetoothDevices(int configurationId);
}
