/*
 * Maps a numeric GPRS flag to localized text, returning a new InternalStatus built from only the
 * input's name and that text. A missing or non-InternalStatus input gives null, and a null value
 * gives a null-valued status.
 */
using Configurator.Shared.DeviceInternalStatuses;
using System;
using System.Globalization;
using Resources = Configurator.StaticResources.Resources;

namespace Configurator.Core.DeviceInternalStatus.DeviceStatusConverters
{
    public class GprsStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is null)
            {
                return null;
            }

            if(value is not InternalStatus internalStatus)
            {
                return null;
            }

            if(internalStatus.Value is null)
            {
                return new InternalStatus(internalStatus.Name, null);
            }

            string gprsStatus = Resources.Unknown;
            byte val = 0;
            // Text that is not a byte in 0–255 returns the unknown label at once and skips the
            // switch.
            if(!byte.TryParse(internalStatus.Value.ToString(), out val))
            {
                return new InternalStatus(internalStatus.Name, gprsStatus);
            }

            // 0 and 1 pick deactivated and activated; any other byte keeps the unknown label, so 2
            // shows as unknown.
            switch(val)
            {
                case 0:
                    gprsStatus = Resources.Deactivated;
                    break;
                case 1:
                    gprsStatus = Resources.Activated;
                    break;
            }

            return new InternalStatus(internalStatus.Name, gprsStatus);
        }
    }
}
