/*
 * Translates a numeric module state into localized text in a new InternalStatus with the original
 * name, with the deep-sleep label as the default. A missing or non-InternalStatus input gives
 * null.
 */
using Configurator.Shared.DeviceInternalStatuses;
using System;
using System.Globalization;
using Resources = Configurator.StaticResources.Resources;

namespace Configurator.Core.DeviceInternalStatus.DeviceStatusConverters
{
    public class ModuleStatusConverter : IValueConverter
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

            string moduleStatus = Resources.DeepSleep;
            byte val = 0;
            // Because the default is deep sleep rather than unknown, text that is not a byte is
            // also reported as deep sleep.
            if (!byte.TryParse(internalStatus.Value.ToString(), out val))
            {
                return new InternalStatus(internalStatus.Name, moduleStatus);
            }

            // 0 means on and 1 means GPS sleep; every other byte, such as 2, falls through to deep
            // sleep.
            switch (val)
            {
                case 0:
                    moduleStatus = Resources.On;
                    break;
                case 1:
                    moduleStatus = Resources.GpsSleep;
                    break;
            }
            return new InternalStatus(internalStatus.Name, moduleStatus);
        }
    }
}
