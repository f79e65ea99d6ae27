/*
 * Validates a longitude from -180 to 180 and rewrites it as text with up to seven decimals,
 * returning null for missing, unparseable or out-of-range values.
 */
using Configurator.Shared.DeviceInternalStatuses;
using System;
using System.Globalization;

namespace Configurator.Core.DeviceInternalStatus.DeviceStatusConverters
{
    public class LongitudeConverter : IValueConverter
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

            if (internalStatus.Value == null)
            {
                return null;
            }

            if (double.TryParse(internalStatus.Value.ToString(), out double lon) == false)
            {
                return null;
            }

            if (lon < -180 || lon > 180)
            {
                return null;
            }

            // Both the parse and this formatting use the current culture, and the same status
            // object is mutated and returned rather than copied.
            internalStatus.Value = $"{lon:0.#######}";

            return internalStatus;
        }
    }
}
