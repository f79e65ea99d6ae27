/*
 * Assigns AVL ids to layout elements by looking up each element's parameter id in one of two
 * embedded JSON maps, picked by firmware type. Both maps are loaded once when the class is first
 * used. If a map fails to load, the error is logged and an empty map is used, so no ids are
 * assigned for that platform.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.RegularExpressions;
using Configurator.Core.EmbeddedResources;
using Configurator.Core.Enums;
using Configurator.LayoutModels;
using EnsureThat;
using NLog;

namespace Configurator.Core.Helpers
{
    public static class AvlIdsHelper
    {
        private static readonly Regex Fmb64FirmwareRegex = new Regex(
            @"^FM[A-Z]6\d\d$",
            RegexOptions.Compiled | RegexOptions.Singleline);

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These fields come after Log because static initializers run in text order, and
        /// ReadAvlIds logs its failures through Log.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, int> FmbXxxAvlIds = ReadAvlIds("AVLIDS-FMBXXX.json");
        private static readonly IReadOnlyDictionary<int, int> Fmb64AvlIds = ReadAvlIds("AVLIDS-FMB64.json");

        public static void SetAvlIDs(string firmwareType, IEnumerable<IWithAvlId> elementsWithAvlIds)
        {
            EnsureArg6.IsNotNullOrWhiteSpace(firmwareType);
            var platform = GetPlatform(firmwareType);
            var avlIdPerParamId = platform switch
            {
                AvlPlatform.FMBXXX => FmbXxxAvlIds,
                AvlPlatform.FMB64 => Fmb64AvlIds,
                _ => throw new NotImplementedException($"Unhandled platform: {platform}")
            };
            foreach (var item in elementsWithAvlIds)
            {
                // Elements with parameter id 0, or with an id the map lacks, keep their current
                // AvlId.
                if (item.ParameterId != 0 && avlIdPerParamId.TryGetValue(item.ParameterId, out var avlId))
                {
                    item.AvlId = avlId;
                }
            }
        }

        public static AvlPlatform GetPlatform(string firmwareType)
        {
            // For example, "FMB640" matches and gives FMB64, while "FMB920" fails at the fourth
            // character and falls back to FMBXXX.
            if (Fmb64FirmwareRegex.IsMatch(firmwareType))
            {
                return AvlPlatform.FMB64;
            }

            return AvlPlatform.FMBXXX;
        }

        private static IReadOnlyDictionary<int, int> ReadAvlIds(string embeddedJsonPath)
        {
            try
            {
                using var stream = EmbeddedResourcesManager.GetStream(embeddedJsonPath);
                return JsonSerializer.Deserialize<Dictionary<int, int>>(stream);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return new Dictionary<int, int>();
            }
        }
    }
}
