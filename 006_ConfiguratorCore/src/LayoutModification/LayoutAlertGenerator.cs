/*
 * Builds the warnings shown for a layout. A configuration-support alert is added unless the layout
 * is fully supported; its title depends on the support level and its description names the minimum
 * configurable firmware for the device family. For FmBa00 layouts, and only when a current device
 * is passed, it also registers a monitor on the modem power state and adds a matching
 * no-external-power alert. The support alert, when present, comes first in the list.
 */
using System.Collections.Generic;
using Configurator.Base.Device;
using Configurator.Shared.Configuration;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Device;
using Configurator.Shared.Device.DeviceStatusMonitors;
using Configurator.Shared.Models;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Models.LayoutModel;
using Jalterex.Tms.ProtoMessages;
using Resources = Configurator.StaticResources.Resources;

namespace Configurator.Core.LayoutModification
{
    public static class LayoutAlertGenerator
    {
        public static List<Alert> Generate(
            Layout layout,
            ConfigurationsInfo configurationsInfo,
            CurrentDevice currentDevice = null
        )
        {
            List<Alert> alerts = [];
            CreateConfigurationSupportAlerts(alerts, layout, configurationsInfo);
            CreateNoExternalPowerAlert(alerts, layout, currentDevice);
            return alerts;
        }

        private static void CreateConfigurationSupportAlerts(
            ICollection<Alert> alerts,
            Layout layout,
            ConfigurationsInfo configurationsInfo
        )
        {
            if (layout.IsConfigurationSupported == ConfigurationSupport.FullSupported)
            {
                return;
            }

            // UpdateFirmware and SpecUpToDate get their own titles; any other level except
            // FullSupported falls back to the generic unsupported-configuration title.
            var title = layout.IsConfigurationSupported switch
            {
                ConfigurationSupport.UpdateFirmware => Resources.UpdateFirmwareVersion,
                ConfigurationSupport.SpecUpToDate => Resources.UnsupportedSpecFirmware,
                _ => Resources.UnsupportedConfiguration,
            };

            var minConfigurableFirmwareVersion =
                configurationsInfo.GetMinConfigurableFirmwareVersion(layout.DeviceFamily) ?? "Not found";

            var description = string.Format(
                Resources.UpdateFirmwareToConfigureFormat,
                minConfigurableFirmwareVersion
            );

            // The second argument is the layout's string form, where the power alert passes the
            // name it shares with its monitor; the last argument is true here and false for the
            // power alert.
            alerts.Add(new Alert(
                AlertType.Warning,
                layout.ToString(),
                title,
                description,
                true
            ));
        }

        private static void CreateNoExternalPowerAlert(
            ICollection<Alert> alerts,
            Layout layout,
            CurrentDevice currentDevice
        )
        {
            if (currentDevice is not null && layout.DeviceFamily == DeviceFamily.FmBa00)
            {
                // The first set of states counts as on, meaning external power is missing: power
                // off. Power on counts as off.
                var values = new OnOffValues<STParamModemStatus.Types.ModemPowerState>(
                    [STParamModemStatus.Types.ModemPowerState.PowerOff],
                    [STParamModemStatus.Types.ModemPowerState.PowerOn]);

                // The selector casts CellularInformation to FtCellularStatus, so the monitor
                // expects status of that type. Each call adds another monitor to the device's
                // list.
                currentDevice.DeviceStatusMonitors.Add(new DeviceStatusBinaryAlertMonitor<STParamModemStatus.Types.ModemPowerState>(
                    "NoExternalPower",
                    deviceStatus => ((FtCellularStatus)deviceStatus.CellularInformation).ModemPowerState,
                    values));

                alerts.Add(new Alert(
                    AlertType.Warning,
                    "NoExternalPower",
                    Resources.NoExternalPowerAlertTitle,
                    Resources.NoExternalPowerAlertDescription,
                    false
                ));
            }
        }
    }
}
