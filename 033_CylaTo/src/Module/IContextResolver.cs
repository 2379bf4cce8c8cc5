/*
 * Declares the resolution calls a context offers: by type, with parameter overrides, by string id,
 * or all.
 */
using Unity.Resolution;
using System.Collections.Generic;

namespace CylaTo.Module
{
    public interface IContextResolver
    {
        T Resolve<T>(params ResolverOverride[] parameters);
        T Resolve<T>();
        IList<T> ResolveAll<T>();
        T Resolve<T>(string id);
    }
}
