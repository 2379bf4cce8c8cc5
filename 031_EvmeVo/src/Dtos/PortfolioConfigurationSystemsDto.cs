/*
 * Main and other system ids for one configuration entry, stored as passed in and settable only
 * inside the class.
 */
using System.Collections.Immutable;

namespace EvmeVo.Dtos
{
    public class PortfolioConfigurationSystemsDto
    {
        public PortfolioConfigurationSystemsDto(IImmutableList<long> mainSystems, IImmutableList<long> otherSystems)
        {
            MainSystems = mainSystems;
            OtherSystems = otherSystems;
        }

        public IImmutableList<long> MainSystems { get; private set; }

        public IImmutableList<long> OtherSystems { get; private set; }
    }
}
