/*
 * Portfolio configuration: a version number plus two lookups, from electronic type and from
 * product type, to their main and other system ids.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using LorsaLix.Dtos;

namespace EvmeVo.Dtos
{
    public class PortfolioConfigurationDto
    {
        public int Version { get; private set; }
        public ImmutableDictionary<ElectronicType, PortfolioConfigurationSystemsDto> ElectronicsConfiguration { get; private set; }

        public ImmutableDictionary<ProductType, PortfolioConfigurationSystemsDto> ProductConfiguration { get; private set; }

        public PortfolioConfigurationDto(int version, IDictionary<ElectronicType, PortfolioConfigurationSystemsDto> electronicsConfiguration, IDictionary<ProductType, PortfolioConfigurationSystemsDto> productConfiguration)
        {
            Version = version;
            // ToImmutableDictionary copies the entries, so later changes to the caller's
            // dictionaries are not seen; a null argument throws.
            ElectronicsConfiguration = electronicsConfiguration.ToImmutableDictionary();
            ProductConfiguration = productConfiguration.ToImmutableDictionary();
        }
    }
}
