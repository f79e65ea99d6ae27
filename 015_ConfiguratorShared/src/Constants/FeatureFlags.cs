/*
 * Feature names equal to the last segment of AppSettings' FeatureManagement keys.
 */
namespace Configurator.Shared.Constants
{
    public static class FeatureFlags
    {
        public const string DesktopApplication = "DesktopApplication";
        public const string HaveFeatures = "HaveFeatures";
    }
}
