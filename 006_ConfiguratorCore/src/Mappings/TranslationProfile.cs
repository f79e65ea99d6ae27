/*
 * Maps translations from the localization models into the configurator's shared translation model.
 */
using AutoMapper;
using ConfiguratorTranslation = Configurator.Shared.Models.Translation;
using LocalizationTranslation = Localization.Models.Translation;

namespace Configurator.Core.Mappings
{
    public class TranslationProfile : Profile
    {
        public TranslationProfile()
        {
            CreateMap<LocalizationTranslation, ConfiguratorTranslation>();
        }
    }
}
