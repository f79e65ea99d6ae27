/*
 * Checks that a status value parses as a latitude from -90 to 90 and rewrites it as text with at
 * most seven decimals; a missing, unparseable or out-of-range value gives null.
 */
using Configurator.Shared.DeviceInternalStatuses;
using System;
using System.Globalization;

namespace Configurator.Core.DeviceInternalStatus.DeviceStatusConverters
{
    public class LatitudeConverter : IValueConverter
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

            double lat = 0;

            if (double.TryParse(internalStatus.Value.ToString(), out lat) == false)
            {
                return null;
            }

            if (lat < -90 || lat > 90)
            {
                return null;
            }

            // The input object is changed in place and returned, so the caller's status now holds
            // the text: 54.68719634 becomes "54.6871963", and 12.5 stays "12.5".
            internalStatus.Value = $"{lat:0.#######}";

            return internalStatus;
        }
    }
}
