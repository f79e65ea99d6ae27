/*
 * Reads hardware info from the metadata documents collector and uses AutoMapper to convert that
 * MetadataGenerator type into the Shared.Hardware.HardwareInfo type returned to callers.
 */
using AutoMapper;
using MetadataGenerator.Helpers;
using MetadataGenerator.Hardware;

namespace Configurator.Core.Providers
{
    public class HardwareVersionTypeProvider : IHardwareVersionTypeProvider
    {
        private readonly IMapper _mapper;
        private readonly IMetadataDocumentsCollector _metadataDocumentsCollector;

        public HardwareVersionTypeProvider(IMapper mapper, IMetadataDocumentsCollector metadataDocumentsCollector)
        {
            _mapper = mapper;
            _metadataDocumentsCollector = metadataDocumentsCollector;
        }

        public Shared.Hardware.HardwareInfo GetHardwareInfo()
        {
            // The collector is asked on every call; nothing is kept here.
            HardwareInfo hardwareInfo = _metadataDocumentsCollector.GetHardwareInfo();
            return _mapper.Map<Shared.Hardware.HardwareInfo>(hardwareInfo);
        }
    }
}
