/*
 * Declares a lookup that returns module electronics types from a platform context resolver as an
 * untyped enumerable.
 */
using EvmeVo.Services;
using System.Collections;


namespace BelnoVia.Services
{
    public interface IContextResolverManager
    {
        IEnumerable GetModuleElectronicsTypes(IPlatformContextResolver contextResolver);
    }
}
