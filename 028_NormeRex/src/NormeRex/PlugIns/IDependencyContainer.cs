using System;

namespace NormeRex.PlugIns;

/// <summary>
/// Contract plug-ins use to register and look up services; owners dispose it through IDisposable.
/// </summary>
public interface IDependencyContainer : IDisposable
{
    bool IsRegistered<T>();

    /// <summary>
    /// Overloads taking a name test or resolve the registration made under that name.
    /// </summary>
    bool IsRegistered<T>(string name);

    TResolve Resolve<TResolve>();

    TResolve Resolve<TResolve>(string name);

    /// <summary>
    /// Registers a type with itself.
    /// </summary>
    /// <typeparam name="T">The registered type.</typeparam>
    void RegisterType<T>();

    /// <summary>
    /// Registers a type with itself that starts with a fresh lifetime informed by the given <paramref name="lifetime"/>.
    /// </summary>
    /// <typeparam name="T">The registered type.</typeparam>
    /// <param name="lifetime">A custom lifetime to be used for this registration.</param>
    void RegisterType<T>(ITypeLifetime lifetime);

    /// <summary>
    /// Registers a type with itself that starts with a fresh lifetime informed by the given <paramref name="lifetime"/>.
    /// </summary>
    /// <typeparam name="T">The registered type.</typeparam>
    /// <param name="name">The registration name.</param>
    /// <param name="lifetime">A custom lifetime to be used for this registration.</param>
    void RegisterType<T>(string name, ITypeLifetime lifetime);

    /// <summary>
    /// Maps the interface to the implementation; the constraint ensures the implementation is
    /// assignable to the interface at compile time.
    /// </summary>
    void RegisterType<TInterface, TImplementation>() where TImplementation : TInterface;

    void RegisterType<TInterface, TImplementation>(ITypeLifetime lifetime) where TImplementation : TInterface;

    void RegisterType<TInterface, TImplementation>(string name, ITypeLifetime lifetime) where TImplementation : TInterface;

    /// <summary>
    /// Non-generic form for when the service type is only known at run time.
    /// </summary>
    void RegisterInstance(Type type, object instance);

    void RegisterInstance<T>(T instance);

    void RegisterSingleton<T>();

    void RegisterSingleton<T>(string name);

    /// <summary>
    /// Singleton overloads take no lifetime argument, unlike RegisterType.
    /// </summary>
    void RegisterSingleton<TInterface, TImplementation>() where TImplementation : TInterface;

    void RegisterSingleton<TInterface, TImplementation>(string name) where TImplementation : TInterface;

    /// <summary>
    /// Registers a type with a factory using a fresh lifetime.
    /// </summary>
    /// <typeparam name="T">The registered type.</typeparam>
    /// <param name="factory">The factory method.</param>
    void RegisterFactory<T>(Func<IDependencyContainer, object> factory);

    /// <summary>
    /// Registers a type with a factory using a fresh lifetime informed by the given <paramref name="lifetime"/>.
    /// </summary>
    /// <typeparam name="T">The registered type.</typeparam>
    /// <param name="factory">The factory method.</param>
    /// <param name="lifetime">A custom lifetime to be used for this registration.</param>
    void RegisterFactory<T>(Func<IDependencyContainer, object> factory, IFactoryLifetime lifetime);

    /// <summary>
    /// Registers a type with a factory using a fresh lifetime.
    /// </summary>
    /// <typeparam name="T">The registered type.</typeparam>
    /// <typeparam name="TFactory">The type of the factory's argument.</typeparam>
    /// <param name="factory">The factory method.</param>
    void RegisterFactory<T, TFactory>(Func<TFactory, object> factory);

    /// <summary>
    /// Registers a type with a factory using a fresh lifetime informed by the given <paramref name="lifetime"/>.
    /// </summary>
    /// <typeparam name="T">The registered type.</typeparam>
    /// <typeparam name="TFactory">The type of the factory's argument.</typeparam>
    /// <param name="factory">The factory method.</param>
    /// <param name="lifetime">A custom lifetime to be used for this registration.</param>
    void RegisterFactory<T, TFactory>(Func<TFactory, object> factory, IFactoryLifetime lifetime);

    /// <summary>
    /// Returns a separate container that is itself disposable, so callers own and should dispose
    /// it.
    /// </summary>
    IDependencyContainer CreateChildContainer();
}

/// <summary>
/// Implemented by objects exposing the container they use.
/// </summary>
public interface IHasContainer
{
    IDependencyContainer Container { get; }
}

/// <summary>
/// Implemented by objects that take their container after construction, through
/// InitializeContainer.
/// </summary>
public interface IRequiresContainer
{
    void InitializeContainer(IDependencyContainer container);
}
