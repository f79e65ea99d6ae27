/*
 * Holds a default culture and the list of offered cultures, each built from a culture name.
 */
using System.Globalization;

namespace Configurator.Shared.Configuration;

public class SupportedCultures
{
    /// <summary>
    /// The first argument is the default, so "en" is both the default culture and the first entry
    /// in the list.
    /// </summary>
    public static readonly SupportedCultures Default = new SupportedCultures("en", "en", "es", "ru");

    /// <summary>
    /// Lists the same cultures as Default, as indexed configuration keys.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> DefaultConfigurationDictionary =
        new Dictionary<string, string>{{"SupportedCultures:0", "en"}, {"SupportedCultures:1", "es"}, { "SupportedCultures:2", "ru" }};

    public SupportedCultures(string defaultCultureName, params string[] cultureNames)
    {
        DefaultCulture = new CultureInfo(defaultCultureName);
        Cultures = cultureNames.Select(name => new CultureInfo(name)).ToList();
    }

    public CultureInfo DefaultCulture { get; }

    public IReadOnlyList<CultureInfo> Cultures { get; }
}
