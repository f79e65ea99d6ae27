/*
 * Renders a 32-bit version number as the hyphen-separated hex of its three lowest bytes, highest
 * first, keeping the status name and group; text that is not a uint gives null.
 */
using Configurator.Shared.DeviceInternalStatuses;
using System;
using System.Globalization;
using System.Linq;

namespace Configurator.Core.DeviceInternalStatus.DeviceStatusConverters
{
    public class LvCanSwVersionConverter : IValueConverter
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

            if (uint.TryParse(internalStatus.Value.ToString(), out uint buildVersion))
            {
                // BitConverter follows machine byte order: on a little-endian machine, 197121
                // (0x00030201) gives bytes 01-02-03-00, Take(3) drops the top byte, and reversing
                // yields "03-02-01".
                byte[] bytesBuildVersion = BitConverter.GetBytes(buildVersion);
                return new InternalStatus(internalStatus.Name, BitConverter.ToString(bytesBuildVersion.Take(3).Reverse().ToArray()), internalStatus.Group);
            }
            return null;
        }
    }
}
