/*
 * Combines two device readings, a battery level and a charging flag, into one InternalStatus named
 * "InternalBatteryStatus" whose value reads like "Charging 80%". Convert returns null unless
 * exactly two non-null InternalStatus values arrive, and returns an empty InternalStatus when
 * either inner value is null.
 */
using Configurator.Shared.DeviceInternalStatuses;
using System;
using System.Globalization;
using Resources = Configurator.StaticResources.Resources;

namespace Configurator.Core.DeviceInternalStatus.DeviceStatusConverters
{
    public class BatteryChargeStatusConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values is null || values.Length != 2)
            {
                return null;
            }

            if (values[0] is null || values[1] is null)
            {
                return null;
            }

            if (values[0] is not InternalStatus level || values[1] is not InternalStatus status)
            {
                return null;
            }

            if (level.Value is null || status.Value is null)
            {
                return new InternalStatus();
            }

            string chargingStatus = Resources.NotCharging;

            // Only a status of exactly 1 reads as charging; any other number, or text that is not
            // a byte, keeps the not-charging label.
            if (byte.TryParse(status.Value.ToString(), out byte statusValue))
            {
                switch (statusValue)
                {
                    case 1:
                        chargingStatus = Resources.Charging;
                        break;
                }
            }

            if (byte.TryParse(level.Value.ToString(), out byte levelValue) == false)
            {
                // TryParse leaves levelValue at 0 when it fails, so unreadable level text still
                // yields a "0%" label.
                return new InternalStatus("InternalBatteryStatus", $"{chargingStatus} {levelValue}%");
            }

            if (levelValue == 255)
            {
                levelValue = 0;
            }

            return new InternalStatus("InternalBatteryStatus", $"{chargingStatus} {levelValue}%");
        }
    }
}
