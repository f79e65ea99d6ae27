/*
 * Turns Bluetooth modal definitions and the current parameter values into a list of
 * BluetoothDevice records, then uses that list to disable the dialog nodes that open those modals.
 * GetAvailableBluetoothDevicesList looks up each modal's SensorConfiguration by name in a shared
 * static table. Depending on the sensor type, it takes devices either from a single-device path
 * (enable flag plus MAC parameter) or from a multi-device path (plain list items, regex-matched
 * list items, or custom table rows). Every path takes its status from a detection-mode parameter
 * through GetStatus. The results are lazy, and the regex path rewrites and removes list items of
 * the modal as it is enumerated.
 */
using System.Collections.Immutable;
using System.Text.RegularExpressions;
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.CustomTable;
using Configurator.LayoutModels.Dialogs;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.List;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Parameters.Bluetooth.Sensors;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.LayoutServices.Bluetooth
{
    /// <summary>
    /// This a place to handle complex tasks where bluetooth sensors and devices are involved.
    /// </summary>
    public static class BluetoothSensorHelper
    {
        /// <summary>
        /// Keyed by modal name, so a modal's Name must equal a key exactly for that modal to
        /// produce any device.
        /// </summary>
        private static readonly ImmutableDictionary<string, SensorConfiguration> SensorsTable = BluetoothSensorsTable.PublicSensorsTable;

        /// <summary>
        /// The list of available bluetooth devices based on modal instances. For a modal instance there is single speciffic modal and a set of parameters' values. Therefore we know for sure the specific available devices. 
        /// </summary>
        /// <param name="parameterContexts">App-level parameter contexts for the specific device configuration, containing the set of available devices</param>
        /// <param name="customModals">BT3 custom modals</param>
        /// <returns> The list of Bluetooth devices </returns>
        public static IEnumerable<BluetoothDevice> GetAvailableBluetoothDevicesList(
            IDictionary<int, ParameterContext> parameterContexts,
            IEnumerable<BluetoothModal> customModals)
        {
            // Modals whose name is not in the table are skipped without any result or error.
            foreach (BluetoothModal modal in customModals.Where(m => SensorsTable.ContainsKey(m.Name)))
            {
                SensorConfiguration? sensorConfig = SensorsTable[modal.Name];
                // The types handled by the single and multi switches do not overlap, so for any
                // one modal only one of the two paths can return devices and the other falls to
                // its default arm.
                var singleDevice = GetSingleDevice(parameterContexts, sensorConfig, modal);

                // A failed result, either no enabled MAC or a type with no single-device handling,
                // is dropped without notice.
                if (singleDevice.IsSuccess)
                {
                    yield return singleDevice.Value;
                }

                IEnumerable<BluetoothDevice>? multiDevice = GetMultiDevice(parameterContexts, sensorConfig, modal);

                foreach (BluetoothDevice device in multiDevice)
                {
                    yield return device;
                }
            }
        }

        private static Result<BluetoothDevice> GetSingleDevice(IDictionary<int, ParameterContext> parameterContexts, SensorConfiguration sensorConfig, BluetoothModal modal)
        {
            // Four types only need an enabled MAC. Bluetooth30Link also resolves a type text and
            // setting name. Every other type fails with NoDevice, which the caller ignores.
            return sensorConfig.Type switch
            {
                BluetoothSensorType.CustomSensor => GetSensorWithMac(parameterContexts, sensorConfig, modal.Name),

                BluetoothSensorType.NblSensor => GetSensorWithMac(parameterContexts, sensorConfig, modal.Name),

                BluetoothSensorType.EyeSensorByMac => GetSensorWithMac(parameterContexts, sensorConfig, modal.Name),

                BluetoothSensorType.TZBTSensor => GetSensorWithMac(parameterContexts, sensorConfig, modal.Name),

                BluetoothSensorType.Bluetooth30Link => GetBt30Device(parameterContexts, sensorConfig, modal),

                _ => Result.Fail<BluetoothDevice>(Resources.NoDevice)
            };
        }

        /// <summary>
        /// Returns lazy sequences. For IBeacon and Eddystone, the list mutation and item removal
        /// happen only while the caller enumerates.
        /// </summary>
        private static IEnumerable<BluetoothDevice> GetMultiDevice(IDictionary<int, ParameterContext> parameterContexts, SensorConfiguration sensorConfig, BluetoothModal modal) =>
            sensorConfig.Type switch
            {
                BluetoothSensorType.EyeSensorByName => GetBluetoothDeviceFromList(parameterContexts, sensorConfig, modal),
                BluetoothSensorType.EyeBeacon => GetBluetoothDeviceFromList(parameterContexts, sensorConfig, modal),

                BluetoothSensorType.IBeacon => GetBluetoothDeviceByRegex(parameterContexts, sensorConfig, modal),

                BluetoothSensorType.Eddystone => GetBluetoothDeviceByRegex(parameterContexts, sensorConfig, modal),

                BluetoothSensorType.Universal => GetBluetoothDeviceByTableRow(parameterContexts, sensorConfig, modal),

                _ => Enumerable.Empty<BluetoothDevice>()
            };

        /// <summary>
        /// This method handles disabled bluetooth modal buttons in specific device configuration contexts. 
        /// It has to operate with the list of available bluetooth devices because a parameter values list may not have entries for all modals under consideration.
        /// We want to disable modal buttons only when there are corresponding modals entries in a dialogs' root simulating a stacked BT3 modal action.
        /// </summary>
        /// <param name="dialog"> Parameter editor dialog </param>
        /// <param name="availableBluetoothDevices"> List of available bluetooth devices for a specific speciffic modal and a set of parameters' values </param>
        public static void UpdateBluetoothDialog(Dialog dialog, IEnumerable<BluetoothDevice> availableBluetoothDevices)
        {
            // Resets every node first, so a node disabled by an earlier call is enabled again when
            // its device is no longer in the list.
            foreach (var node in dialog.FindAllNodes())
            {
                node.IsDisabled = false;
            }

            foreach (var device in availableBluetoothDevices)
            {
                // Only the first matching node is disabled. Nodes bound to a list (non-empty
                // BindToList) are never chosen, even when they open the same modal.
                var nodeToDisable = dialog.FindAllNodes().FirstOrDefault(x => x.GoToModal == device.ModalName && string.IsNullOrEmpty(x.BindToList));

                if (nodeToDisable is not null)
                {
                    nodeToDisable.IsDisabled = true;

                    // Finds the first node whose direct children open the same modal. That parent
                    // is disabled only when it is flagged HiddenParent.
                    var hiddenParent = dialog.FindAllNodes()
                        .FirstOrDefault(x => x.Nodes.Any(y => y.GoToModal == nodeToDisable.GoToModal));

                    if (hiddenParent is not null && hiddenParent.HiddenParent)
                    {
                        hiddenParent.IsDisabled = true;
                    }
                }
            }

            // Runs once, after every node's IsDisabled has been set for all devices.
            dialog.RemoveHiddenRows();
        }

        private static IEnumerable<BluetoothDevice> GetBluetoothDeviceByTableRow(IDictionary<int, ParameterContext> parameterContexts, SensorConfiguration configuration, BluetoothModal modal)
        {
            // Only the first custom table of the modal is read, and a null modal yields nothing.
            var table = modal?.CustomTables.FirstOrDefault();

            if (table is not null)
            {
                // Status depends only on the configuration, so it is computed once and shared by
                // every row.
                var status = GetStatus(parameterContexts, configuration);

                foreach (Row? row in table.Rows)
                {
                    // The component labelled exactly "Name" supplies the parameter id that holds
                    // the device name.
                    var nameComponent = row.Components.FirstOrDefault(x => x.Label == "Name");

                    // A row whose name parameter is missing or still equals its default is treated
                    // as unused and skipped.
                    if (nameComponent is not null
                        && parameterContexts.TryGetValue(nameComponent.ParameterId, out var parameterContext)
                        && parameterContext.ParameterProperties.ParameterValue != parameterContext.ParameterProperties.Default)
                    {
                        // The position is the row's 1-based index in the whole table. The third
                        // row gives 3 even when the rows before it were skipped.
                        yield return BluetoothDevice.CreateSensorFromList(modal!.Name, parameterContext.ParameterProperties.ParameterValue, table.Rows.IndexOf(row) + 1, status);
                    }
                }
            }
        }
        
        private static IEnumerable<BluetoothDevice> GetBluetoothDeviceByRegex(IDictionary<int, ParameterContext> parameterContexts, SensorConfiguration configuration, BluetoothModal modal)
        {
            // Reads the list of the first component in the modal's group box. A missing group box,
            // component or list yields nothing.
            var listConfig = modal?.GroupBox?.Components?.FirstOrDefault()?.ListConfig;

            if (listConfig is not null)
            {
                foreach (var listItem in listConfig.Items)
                {
                    // Empty items are skipped here, but they still count in both position numbers
                    // computed below.
                    if (string.IsNullOrEmpty(listItem.Value))
                    {
                        continue;
                    }

                    // The regex is expected to have named groups (uuid, major, minor or
                    // namespaceid, instanceid). A group that did not match gives an empty string.
                    var match = configuration.ValidationRegex.Match(listItem.Value);

                    if (!match.Success)
                    {
                        continue;
                    }

                    var status = GetStatus(parameterContexts, configuration);

                    if (configuration.Type == BluetoothSensorType.IBeacon)
                    {
                        string uuid = match.Groups["uuid"].Value;
                        string minor = match.Groups["minor"].Value;
                        string major = match.Groups["major"].Value;

                        // Marks the matched item as Other so that RemoveInterferingListItems keeps
                        // it.
                        listItem.ListFeature = ListFeature.Other;
                        // The 1-based position among items currently marked Other or empty. For
                        // items [empty, A matched, B unmarked], A gets i = 2 here and also
                        // full-list position 2.
                        var i = listConfig.Items.Where(x => x.ListFeature == ListFeature.Other || string.IsNullOrEmpty(x.Value)).ToList().IndexOf(listItem) + 1;

                        yield return BluetoothDevice.CreateIBeacon(modal!.Name, i, uuid, major, minor, listConfig.Items.IndexOf(listItem) + 1, status);
                    }

                    // A separate check rather than an else. Because the type is either IBeacon or
                    // Eddystone, at most one branch runs for an item.
                    if (configuration.Type == BluetoothSensorType.Eddystone)
                    {
                        string namespaceId = match.Groups["namespaceid"].Value;
                        string instanceId = match.Groups["instanceid"].Value;

                        // Eddystone items are marked BluetoothSensor instead of Other, and the
                        // same marker drives both the position count and the later removal.
                        listItem.ListFeature = ListFeature.BluetoothSensor;
                        var i = listConfig.Items.Where(x => x.ListFeature == ListFeature.BluetoothSensor || string.IsNullOrEmpty(x.Value)).ToList().IndexOf(listItem) + 1;

                        yield return BluetoothDevice.CreateEddystone(modal!.Name, i, namespaceId, instanceId, listConfig.Items.IndexOf(listItem) + 1, status);
                    }
                }

                // Remove the custom Other sequences in case the status is changed from the workbench
                RemoveInterferingListItems(listConfig, configuration);
            }
        }

        /// <summary>
        /// Called only after the item loop completes, so it runs only when the caller enumerates to
        /// the end. It removes every non-empty item not carrying the type's marker, such as values
        /// that failed the regex. Empty items are always kept.
        /// </summary>
        private static void RemoveInterferingListItems(ListConfiguration listConfig, SensorConfiguration configuration)
        {
            if (configuration.Type == BluetoothSensorType.IBeacon)
            {
                listConfig.Items.RemoveAll(x => x.ListFeature != ListFeature.Other && !string.IsNullOrEmpty(x.Value));
            }

            if (configuration.Type == BluetoothSensorType.Eddystone)
            {
                listConfig.Items.RemoveAll(x => x.ListFeature != ListFeature.BluetoothSensor && !string.IsNullOrEmpty(x.Value));
            }
        }

        /// <summary>
        /// Each non-empty list value becomes one device. Its position is the 1-based index in the
        /// full list, so empty items before it still count.
        /// </summary>
        private static IEnumerable<BluetoothDevice> GetBluetoothDeviceFromList(
            IDictionary<int, ParameterContext> parameterContexts,
            SensorConfiguration configuration,
            BluetoothModal customModal)
        {
            var listConfig = customModal?.GroupBox?.Components?.FirstOrDefault()?.ListConfig;

            if (listConfig is not null)
            {
                foreach (var listItem in listConfig.Items)
                {
                    if (string.IsNullOrEmpty(listItem.Value))
                    {
                        continue;
                    }

                    var status = GetStatus(parameterContexts, configuration);

                    yield return BluetoothDevice.CreateSensorFromList(customModal!.Name, listItem.Value, listConfig.Items.IndexOf(listItem) + 1, status);
                }
            }
        }

        /// <summary>
        /// Succeeds only when GetMac returns a value. The device carries just the modal name and
        /// that MAC.
        /// </summary>
        private static Result<BluetoothDevice> GetSensorWithMac(
            IDictionary<int, ParameterContext> parameterContexts,
            SensorConfiguration configuration,
            string modalName)
        {
            var mac = GetMac(parameterContexts, configuration);

            return mac is not null ? Result.Ok(BluetoothDevice.CreateCustomSensor(modalName, mac)) : Result.Fail<BluetoothDevice>(Resources.NoSensorWasFound);
        }
        private static Result<BluetoothDevice> GetBt30Device(
            IDictionary<int, ParameterContext> parameterContexts,
            SensorConfiguration configuration,
            BluetoothModal modal)
        {
            // Stays empty when the modal has no matching collection or the enable value does not
            // parse as an integer.
            var type = string.Empty;
            var mac = GetMac(parameterContexts, configuration);
            // The raw value of the enable parameter serves both as the enabled flag and as the
            // index into the collection items.
            var isEnable = parameterContexts.TryGetValue(configuration.EnabledConfiguration.Id, out var ed) ? ed.ParameterProperties.ParameterValue : null;
            // Uses the first component in the modal that has a CollectionConfig and is bound to
            // the enable parameter id.
            var collection = modal.FindAllComponents().FirstOrDefault(x => x.CollectionConfig is not null && x.ParameterId == configuration.EnabledConfiguration.Id)?.CollectionConfig;

            if (collection is not null && int.TryParse(isEnable, out int index))
            {
                // For enable value "2", the third item's Text is used. An index past the end gives
                // null through ElementAtOrDefault.
                type = collection.CollectionItems.ElementAtOrDefault(index)?.Text;
            }

            // A missing name parameter passes null as the setting name.
            var bluetoothSettingName = parameterContexts.TryGetValue(configuration.NameId, out var bs) ? bs.ParameterProperties.ParameterValue : null;

            // As with GetSensorWithMac, the result depends only on the MAC being present; type and
            // name may be empty or null.
            return mac is not null ? Result.Ok(BluetoothDevice.CreateBT3ConfiguredDevice(modal.Name, type, bluetoothSettingName, mac)) : Result.Fail<BluetoothDevice>(Resources.NoSensorWasFound);
        }

        /// <summary>
        /// Returns null when the enable parameter is missing, when its value is not accepted by
        /// EnabledConfiguration.Contains, or when the MAC parameter is missing.
        /// </summary>
        private static string? GetMac(IDictionary<int, ParameterContext> parameterContexts, SensorConfiguration configuration)
        {
            if (parameterContexts.TryGetValue(configuration.EnabledConfiguration.Id, out var enableContext)
                && configuration.EnabledConfiguration.Contains(enableContext.ParameterProperties.ParameterValue))
            {
                if (!parameterContexts.TryGetValue(configuration.MacId, out var macContext))
                {
                    return null;
                }

                return macContext.ParameterProperties.ParameterValue;
            }

            return null;
        }

        private static BluetoothDeviceStatus GetStatus(IDictionary<int, ParameterContext> parameterContexts, SensorConfiguration configuration)
        {
            // An id of 0 means the sensor has no detection-mode parameter, so it always counts as
            // configured.
            if (configuration.DetectionModeId == 0)
            {
                return BluetoothDeviceStatus.Configured;
            }

            if (!parameterContexts.TryGetValue(configuration.DetectionModeId, out var context))
            {
                return BluetoothDeviceStatus.Configured;
            }
            
            // Guarded arms come first, so EyeBeacon maps "0" to EyeDisabled and "1" to EyeIgnored,
            // while other types get Disabled and Ignored. Any other value, including null, is
            // Configured.
            return context.ParameterProperties.ParameterValue switch
            {
                "0" when configuration.Type is not BluetoothSensorType.EyeBeacon => BluetoothDeviceStatus.Disabled,
                "0" => BluetoothDeviceStatus.EyeDisabled,
                "1" when configuration.Type is BluetoothSensorType.EyeBeacon => BluetoothDeviceStatus.EyeIgnored,
                "1" => BluetoothDeviceStatus.Ignored,
                _ => BluetoothDeviceStatus.Configured,
            };
        }
    }
}
