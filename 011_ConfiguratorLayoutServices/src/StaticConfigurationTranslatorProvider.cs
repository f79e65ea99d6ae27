/*
 * Holds one process-wide translator. SetTranslator must be called before Provide, which throws
 * otherwise.
 */
using Configurator.Shared.Web;

namespace Configurator.LayoutServices;

public static class StaticConfigurationTranslatorProvider
{
    private static IConfigurationTranslator? _instance;

    public static void SetTranslator(IConfigurationTranslator translator)
    {
        // A later call replaces any translator set earlier.
        _instance = translator;
    }

    public static IConfigurationTranslator Provide()
    {
        return _instance ?? throw new InvalidOperationException(
            "No translator instance has been set. Use SetTranslator to set a translator");
    }
}
