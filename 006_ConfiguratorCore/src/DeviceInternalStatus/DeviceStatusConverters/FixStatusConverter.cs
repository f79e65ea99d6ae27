/*
 * Turns a raw fix flag into a status whose value is the localized fix or no-fix text, keeping the
 * input's name; a missing or non-InternalStatus input gives null.
 */
using Configurator.Shared.DeviceInternalStatuses;
using System;
using System.Globalization;
using Resources = Configurator.StaticResources.Resources;

namespace Configurator.Core.DeviceInternalStatus.DeviceStatusConverters
{
    public class FixStatusConverter : IValueConverter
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
            // A null value is passed on as a new status with the same name and a null value,
            // rather than as null.
            if (internalStatus.Value is null)
            {
                return new InternalStatus(internalStatus.Name, null);
            }

            string fix = Resources.NoFix;

            // Only 1 gives the fix text; 0, any other number and unparseable text all end as no
            // fix.
            if (byte.TryParse(internalStatus.Value.ToString(), out byte status))
            {
                switch (status)
                {
                    case 0:
                        fix = Resources.NoFix;
                        break;
                    case 1:
                        fix = Resources.Fix;
                        break;
                }
            }

            return new InternalStatus(internalStatus.Name, fix);
        }
    }
}
