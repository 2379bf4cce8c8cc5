/*
 * Extends IContextResolver with generic lookups keyed by electronic type, optionally narrowed by a
 * string id, or returning all matches.
 */
using LorsaLix.Dtos;
using CylaTo.Module;
using System.Collections.Generic;

namespace EvmeVo.Services
{
    public interface IPlatformContextResolver : IContextResolver
    {
        T Resolve<T>(ElectronicType electronicType);

        T Resolve<T>(ElectronicType electronicType, string id);
        IList<T> ResolveAll<T>(ElectronicType deviceId);
    }
}
