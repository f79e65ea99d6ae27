/*
 * Converts a single value into an object for the given target type and culture.
 */
using System.Globalization;

namespace Configurator.Core.DeviceInternalStatus;

public interface IValueConverter
{
    object Convert(object value, Type targetType, object parameter, CultureInfo culture);
}
