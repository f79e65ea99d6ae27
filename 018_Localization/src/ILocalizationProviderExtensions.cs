/*
 * Creates a CurrentCultureScope from the provider's current culture, read at the moment of the
 * call.
 */
namespace Localization
{
    public static class ILocalizationProviderExtensions
    {
        public static CurrentCultureScope SetCurrentCultureScope(this ILocalizationProvider localizationProvider)
        {
            return new CurrentCultureScope(localizationProvider.CurrentCulture);
        }
    }
}
