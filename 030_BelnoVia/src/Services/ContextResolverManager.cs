/*
 * Projects the Id of every module context that the given resolver returns into a non-generic,
 * lazily evaluated sequence.
 */
using System.Collections;
using System.Linq;
using EvmeVo.Dtos;
using EvmeVo.Services;

namespace BelnoVia.Services;

public class ContextResolverManager : IContextResolverManager
{
    public IEnumerable GetModuleElectronicsTypes(IPlatformContextResolver contextResolver)
    {
        return contextResolver.ResolveAll<ModuleContextDto>().Select(module => module.Id);
    }
}
