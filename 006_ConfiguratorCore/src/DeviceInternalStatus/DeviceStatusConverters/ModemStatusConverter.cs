/*
 * Translates a numeric modem state into localized text in a new InternalStatus carrying the
 * original name. A missing or non-InternalStatus input gives null, and a null value passes through
 * as a null-valued status.
 */
using Configurator.Shared.DeviceInternalStatuses;
using System;
using System.Globalization;
using Resources = Configurator.StaticResources.Resources;

namespace Configurator.Core.DeviceInternalStatus.DeviceStatusConverters
{
    public class ModemStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is null)
            {
                return null;
            }

            if (value is not InternalStatus internalStatus)
            {
                return null;
            }

            if (internalStatus.Value is null)
            {
                return new InternalStatus(internalStatus.Name, null);
            }

            string modemStatus = Resources.Unknown;
            byte val = 0;
            // Text that is not a byte stops here with the unknown label.
            if (!byte.TryParse(internalStatus.Value.ToString(), out val))
            {
                return new InternalStatus(internalStatus.Name, modemStatus);
            }

            // Only 1 and 4 are named, as on and deep sleep; 0, 2, 3 and every other byte stay
            // unknown.
            switch (val)
            {
                case 1:
                    modemStatus = Resources.On;
                    break;
                case 4:
                    modemStatus = Resources.DeepSleep;
                    break;
            }
            return new InternalStatus(internalStatus.Name, modemStatus);
        }
    }
}
