/*
 * Extension methods that resolve a type from the container only when it is registered, otherwise
 * returning a default or a caller-built value.
 */
using System;

namespace NormeRex.PlugIns;

public static class DependencyContainerExtensions
{
    public static TResolve ResolveOrDefault<TResolve>(this IDependencyContainer container)
    {
        if (container.IsRegistered<TResolve>() == false)
        {
            // This is null for reference types and zero for numeric types, for example 0 for int.
            return default;
        }
        return container.Resolve<TResolve>();
    }
    public static TResolve ResolveOrCreate<TResolve>(this IDependencyContainer container, Func<IDependencyContainer, TResolve> creator)
    {
        // This check runs before the registration lookup, so a null creator throws even when the
        // type is registered.
        if (creator == null)
        {
            throw new ArgumentNullException(nameof(creator));
        }
        if (container.IsRegistered<TResolve>() == false)
        {
            // The created value is returned but not registered, so every call for an unregistered
            // type runs creator again.
            return creator(container);
        }
        return container.Resolve<TResolve>();
    }
}
