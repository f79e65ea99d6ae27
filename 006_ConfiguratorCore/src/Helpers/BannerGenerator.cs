using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Configurator.Base.Device;
using Configurator.LayoutModels.Banners;
using Configurator.Core.Services;

namespace Configurator.Core.Helpers
{
    public static class BannerGenerator
    {
        /// <summary>
        /// Parameter id 13003 maps to the same info banner in each of these families.
        /// </summary>
        private static readonly ReadOnlyDictionary<DeviceFamily, IReadOnlyDictionary<int, Banner>> ParameterBanners
            = new Dictionary<DeviceFamily, IReadOnlyDictionary<int, Banner>>
            {
                // FMB920
                {
                    DeviceFamily.FMB920,
                    new Dictionary<int, Banner>
                    {
                        // "Only changes always includes FOTA and web settings."
                        { 13003, new InfoBanner { Description = StaticResources.Resources.Only_changes_always_includes_fota_web_settings } }
                    }.AsReadOnly()
                },
                // FMB140
                {
                    DeviceFamily.FMB140,
                    new Dictionary<int, Banner>
                    {
                        // "Only changes always includes FOTA and web settings."
                        { 13003, new InfoBanner { Description = StaticResources.Resources.Only_changes_always_includes_fota_web_settings } }
                    }.AsReadOnly()
                },
                // TST110
                {
                    DeviceFamily.TST110,
                    new Dictionary<int, Banner>
                    {
                        // "Only changes always includes FOTA and web settings."
                        { 13003, new InfoBanner { Description = StaticResources.Resources.Only_changes_always_includes_fota_web_settings } }
                    }.AsReadOnly()
                }
            }.AsReadOnly();

        /// <summary>
        /// Get all banners that should be displayed on parameter saving dialog.
        /// </summary>
        /// <param name="deviceFamily">The device family to get banners that should be displayed on parameter saving dialog for.</param>
        /// <returns>All banners that should be displayed on parameter saving dialog, otherwise an empty array.</returns>
        public static Banner[] GetParameterSavingBanners(DeviceFamily deviceFamily) =>
        ParameterBanners
            .TryGetValue(deviceFamily, out var banners) &&
        ConfigurationService.RequiredConfigurationParameterIds.TryGetValue(deviceFamily, out var requiredConfigurationIds)
            ? banners.Keys
                .Intersect(requiredConfigurationIds)
                .Select(id => banners[id])
                .ToArray()
            : [];
    }
}
