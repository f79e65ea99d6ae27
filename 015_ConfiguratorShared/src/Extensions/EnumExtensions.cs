using System.ComponentModel;
using System.Reflection;

namespace Configurator.Shared.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// The Description of the member with this value; a member without one gives its name. Of
    /// several names for one value, the one that has a Description wins.
    /// </summary>
    public static string GetEnumDescription(this Enum value)
    {
        var field = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => Equals(f.GetValue(null), value))
            .OrderBy(f => f.GetCustomAttribute<DescriptionAttribute>() == null)
            .FirstOrDefault();

        return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
    }
}
