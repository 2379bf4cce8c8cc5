/*
 * Finds the module image for an electronic type through the platform resolver; callers get null
 * rather than an exception when there is no type or no image can be resolved.
 */
using GeneralModuleUi.Device;
using EvmeVo.Services;
using LorsaLix.Dtos;
using Unity;
using BelnoVia.Services;

namespace BelnoVia.Redux.Mapper
{
    public class ModuleImageResolverService : IModuleImageResolverService
    {
        /// <summary>
        /// Set by Unity property injection through ContextResolver and null until that injection
        /// runs.
        /// </summary>
        private IPlatformContextResolver _contextResolver;

        [Dependency]
        public IPlatformContextResolver ContextResolver
        {
            set { _contextResolver = value; }
        }

        public IModuleImage? TryResolve(ElectronicType? electronicType)
        {
            if (electronicType is null)
            {
                return null;
            }

            try
            {
                return _contextResolver.Resolve<IModuleImage>(electronicType);
            }
            catch (ResolutionFailedException)
            {
                return null;
            }
        }
    }
}
