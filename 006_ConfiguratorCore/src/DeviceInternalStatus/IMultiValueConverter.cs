/*
 * Converts several input values into one object for the given target type and culture.
 */
using System.Globalization;

namespace Configurator.Core.DeviceInternalStatus;

public interface IMultiValueConverter
{
    object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);
}
