using System.Collections.Concurrent;
using Configurator.Base.Device;
using Configurator.Shared.Models.RegexValidations;
using MetadataGenerator.Helpers;

namespace Configurator.Core.RegexValidations;

/// <summary>
/// The named validations of each family's metadata, read once per family. A family without a
/// validations document has none.
/// </summary>
public class ValidationProvider : IValidationProvider
{
    private readonly IMetadataDocumentsCollector _metadataDocumentsCollector;
    private readonly ConcurrentDictionary<DeviceFamily, IDictionary<string, Validation>> _validations = new();

    public ValidationProvider(IMetadataDocumentsCollector metadataDocumentsCollector)
    {
        _metadataDocumentsCollector = metadataDocumentsCollector;
    }

    public IDictionary<string, Validation> GetValidationModels(DeviceFamily deviceFamily) =>
        _validations.GetOrAdd(deviceFamily, family =>
            _metadataDocumentsCollector.GetAllValidationModels().TryGetValue(family, out var model)
                ? model.Validations.DistinctBy(v => v.Name).ToDictionary(v => v.Name)
                : new Dictionary<string, Validation>());
}
