/*
 * Base class that gives device managers access to per-electronic-type controller resolvers. Unity
 * injects the context resolver and the portfolio configuration through setter-only properties, so
 * both are null until injection completes. GetController searches the configured electronic types
 * for a controller registered under a given id.
 */
using EvmeVo.Dtos;
using LorsaLix;
using LorsaLix.Device;
using LorsaLix.Device.Exceptions;
using LorsaLix.Dtos;
using CylaTo.Collapsion;
using CylaTo.Logging;
using CylaTo.Sis;
using Unity;
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Timers;
using System.Collections.Generic;
using System.Linq;
using EvmeVo.Holders;
using Timer = System.Timers.Timer;
using CylaTo.Crash;

namespace EvmeVo.Services
{
    public abstract class IoManager
    {
        protected IPlatformContextResolver ContextResolver;
        private IPortfolioConfigurationHolder _portfolioConfigurationHolder;

        [Dependency]
        public IPortfolioConfigurationHolder PortfolioConfigurationHolder
        {
            set => _portfolioConfigurationHolder = value;
        }

        /// <summary>
        /// Only the setter exists; it fills the protected ContextResolver field that subclasses
        /// use.
        /// </summary>
        [Dependency]
        public IPlatformContextResolver ContextResolver1
        {
            set => ContextResolver = value;
        }
        
        protected IEnumerable<ElectronicType> GetAllTypes()
        {
            return _portfolioConfigurationHolder.GetAllElectronicTypes();
        }

        protected IDeviceControllerResolver GetResolver(ElectronicType type)
        {
            return ContextResolver.Resolve<IDeviceControllerResolver>(type);
        }

        protected ISetupControllerResolver GetSetupResolver(ElectronicType type)
        {
            return ContextResolver.Resolve<ISetupControllerResolver>(type);
        }

        /// <summary>
        /// Types are tried in configuration order, and only those whose Type equals a value from
        /// GetConstants for LorsaLixConstants.Electronics. The first non-null controller wins.
        /// Exceptions from one type's resolver are swallowed so the search moves on to the next
        /// type, and null means no type holds the id.
        /// </summary>
        protected IDeviceController GetController(EntityId electronicId)
        {
            foreach (var electronicType in GetAllTypes())
            {
                if (LorsaLixConstants
                    .GetConstants(typeof(LorsaLixConstants.Electronics))
                    .Any(prop => prop.GetValue(null).Equals(electronicType.Type)))
                {
                    try
                    {
                        var specificController = GetResolver(electronicType).Get(electronicId);
                        if (specificController != null)
                        {
                            return specificController;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return null;
        }
    }
}
