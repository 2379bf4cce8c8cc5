/*
 * Looks up UI systems for devices and for the platform. Device systems are resolved for an
 * electronics type, then filtered to the ids that the configuration holder allows for the product
 * or the electronics type, and sorted by id. Platform and device lookups by id return the single
 * matching system or null. Both collaborators are injected by Unity through setter-only
 * properties, so they stay null until the container builds the object.
 */
using System.Collections.Generic;
using System.Linq;
using Unity;
using Unity.Resolution;
using GeneralModuleUi.Device;
using BelnoVia.Systems.UiDeviceSystems;
using EvmeVo.ModuleInjection;
using EvmeVo.Holders;
using EvmeVo.Services.DeviceUi;
using LorsaLix.Dtos;

namespace BelnoVia.Services
{
    public class SystemsManager : ISystemsManager
    {
        private IPortfolioConfigurationHolder _configurationHolder;
        private ISystemUiResolverService _systemUiResolverService;

        [Dependency]
        public IPortfolioConfigurationHolder DeviceConfigurationHolder
        {
            set => _configurationHolder = value;
        }
        
        [Dependency]
        public ISystemUiResolverService SystemUiResolverService
        {
            set => _systemUiResolverService = value;
        }

        /// <summary>
        /// Returns all systems for the DockControl property grids.
        /// </summary>
        /// <returns></returns>
        public IList<IUiDeviceSystem> GetAvailableSystemsList(ElectronicType electronicsId, ProductType productId)
        {
            // A null electronics type gives an empty list, but a null list from the resolver gives
            // null, so callers must handle both.
            if (electronicsId == null)
                return new List<IUiDeviceSystem>();
            
            var deviceSystems = ResolveAllSystems(electronicsId);
            var systemIdsForProduct = _configurationHolder.GetAvailableSystems(productId) ?? System.Collections.Immutable.ImmutableList<long>.Empty;
            var systemIdsForElectronics = _configurationHolder.GetAvailableSystems(electronicsId) ?? System.Collections.Immutable.ImmutableList<long>.Empty;
            // Union merges both lists without duplicates, e.g. product {1,3} and electronics {3,5}
            // give {1,3,5}; a null list from the holder counts as empty.
            var systemIds = systemIdsForProduct.Union(systemIdsForElectronics);
        
            return deviceSystems?.Where(system => systemIds.Contains(system.Id)).OrderBy(sys => sys.Id).ToList();
        }

        private IList<IUiDeviceSystem> ResolveAllSystems(ElectronicType electronicsId)
        {
            return _systemUiResolverService.ResolveDeviceSystems(electronicsId);
        }

        public IUiDeviceSystem GetSystemUi(ElectronicType id, long systemId)
        {
            var deviceSystems = ResolveAllSystems(id);
            // Null when no system has the id or the resolver returns no list; SingleOrDefault
            // throws if two systems share the id.
            return deviceSystems?.SingleOrDefault(systemL => systemL.Id == systemId);
        }

        /// <summary>
        /// Get the Ui of the platform system based on the given id.
        /// </summary>
        /// <param name="systemId"></param>
        /// <returns> Null if there is no such system.</returns>
        public IUiPlatformSystem GetPlatformSystemUi(long systemId)
        {
            var platformSystems = ResolveAllPlatformSystems();
            // Same rule as GetSystemUi: null when nothing matches, an exception on duplicate ids.
            return platformSystems?.SingleOrDefault(systemL => systemL.Id == systemId);
        }

        private IList<IUiPlatformSystem> ResolveAllPlatformSystems()
        {
            return _systemUiResolverService.ResolvePlatformSystems();
        }
    }
}
