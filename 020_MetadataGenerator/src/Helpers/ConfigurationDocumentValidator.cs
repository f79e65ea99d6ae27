/*
 * Checks that each device family's loaded documents include the required document types, and logs
 * each missing type and each family that fails. The dictionary overload checks every family before
 * it returns, so all problems are logged in one run. Types are compared by exact runtime type, so
 * a subclass does not satisfy a requirement.
 */
using Configurator.Base.Device;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Hardware;
using MetadataGenerator.Metadata;
using NLog;

namespace MetadataGenerator.Helpers;

internal static class ConfigurationDocumentValidator
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// A family must contain at least one document of each of these three types.
    /// </summary>
    private static readonly List<Type> RequiredDocumentTypes =
    [
        typeof(BaseExtensions),
        typeof(LayoutMetadata),
        typeof(HardwareVersionTypes)
    ];

    internal static bool ValidateConfiguration(Dictionary<DeviceFamily, List<object>> documents)
    {
        var validationErrorCount = 0;
        foreach (var family in documents.Keys)
        {
            Logger.Info($"Validating {family}'s documents");
            if (ValidateFamily(documents[family]))
            {
                continue;
            }

            Logger.Error($"{family} does not contain all required documents");
            validationErrorCount++;
        }

        return validationErrorCount == 0;
    }

    internal static bool ValidateConfiguration(DeviceFamily family, List<object> documents)
    {
        Logger.Info($"Validating {family}'s documents");
        if (ValidateFamily(documents))
        {
            return true;
        }

        Logger.Error($"{family} does not contain all required documents");
        return false;
    }

    private static bool ValidateFamily(List<object> documents)
    {
        var validationErrorCount = 0;
        foreach (var requiredDocumentType in RequiredDocumentTypes)
        {
            // The All test is true only when no document has this type; an empty list therefore
            // reports all three types as missing.
            if (!documents.All(document => document.GetType() != requiredDocumentType))
            {
                continue;
            }

            Logger.Error(requiredDocumentType.Name + " document was not found");
            validationErrorCount++;
        }

        return validationErrorCount == 0;
    }
}
