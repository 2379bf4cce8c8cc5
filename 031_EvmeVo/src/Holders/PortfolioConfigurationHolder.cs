/*
 * Holds the latest portfolio configuration and answers which system ids are available for an
 * electronic type or a product type. UpdateConfiguration must store a configuration before any
 * getter other than GetAllElectronicTypes runs, or that getter throws ActivationException. A null
 * or unknown type gives an empty list rather than an error.
 */
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using EvmeVo.Dtos;
using System.Collections.Immutable;
using LorsaLix.Dtos;

namespace EvmeVo.Holders
{
    public class PortfolioConfigurationHolder : IPortfolioConfigurationHolder
    {
        #region private fields

        private PortfolioConfigurationDto _configuration;

        #endregion

        #region public methods

        public void UpdateConfiguration(PortfolioConfigurationDto configuration)
        {
            _configuration = configuration;
        }

        public IImmutableList<long> GetAvailableSystems(ElectronicType id)
        {
            AssertInitialization();
            if (id == null)
                return ImmutableList<long>.Empty;

            // A type with a SubType is looked up by a new ElectronicType built from that SubType
            // alone. For example, an id whose SubType is B finds the entry keyed by
            // ElectronicType(B, null), which works only if ElectronicType compares by value.
            var key = id.SubType != null ? new ElectronicType(id.SubType, null) : id;
            if (!_configuration.ElectronicsConfiguration.ContainsKey(key))
                return ImmutableList<long>.Empty;

            // Union keeps first-seen order and drops duplicates, so main [1, 2] and other [2, 3]
            // give [1, 2, 3].
            return _configuration.ElectronicsConfiguration[key].MainSystems
                .Union(_configuration.ElectronicsConfiguration[key].OtherSystems)
                .ToImmutableList();
        }

        #endregion

        #region private methods

        private void AssertInitialization()
        {
            if (_configuration == null)
                throw new ActivationException("Device's configurations are not available!");
        }

        #endregion

        public IImmutableList<long> GetAvailableSystems(ProductType id)
        {
            // Each half runs its own initialization check, and a null or unknown type makes both
            // halves empty, giving an empty list.
            return GetMainSystems(id).Union(GetOtherSystems(id)).ToImmutableList();
        }

        public IImmutableList<long> GetMainSystems(ProductType id)
        {
            AssertInitialization();
            if (id == null || !_configuration.ProductConfiguration.ContainsKey(id))
                return ImmutableList<long>.Empty;

            return _configuration.ProductConfiguration[id].MainSystems;
        }

        public IImmutableList<long> GetOtherSystems(ProductType id)
        {
            AssertInitialization();
            if (id == null || !_configuration.ProductConfiguration.ContainsKey(id))
                return ImmutableList<long>.Empty;

            return _configuration.ProductConfiguration[id].OtherSystems;
        }

        public IEnumerable<ElectronicType> GetAllElectronicTypes()
        {
            // There is no AssertInitialization here, so this must follow an UpdateConfiguration
            // call that stored a non-null configuration.
            return _configuration.ElectronicsConfiguration.Keys;
        }
    }
}
