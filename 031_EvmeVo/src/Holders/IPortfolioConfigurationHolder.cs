/*
 * Contract that takes a portfolio configuration and answers queries over it: immutable lists of
 * system ids per electronic type or per product type, main and other system ids per product type,
 * and all electronic types.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using EvmeVo.Dtos;
using LorsaLix.Dtos;

namespace EvmeVo.Holders
{
    public interface IPortfolioConfigurationHolder
    {
        void UpdateConfiguration(PortfolioConfigurationDto configuration);
        IImmutableList<long> GetAvailableSystems(ElectronicType id);
        IImmutableList<long> GetAvailableSystems(ProductType id);
        IEnumerable<ElectronicType> GetAllElectronicTypes();
        IImmutableList<long> GetMainSystems(ProductType id);
        IImmutableList<long> GetOtherSystems(ProductType id);
    }
}
