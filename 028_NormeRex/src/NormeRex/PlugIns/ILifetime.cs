namespace NormeRex.PlugIns;

/// <summary>
/// Lifetime handed to the container's registrations; the container supplies the implementation.
/// </summary>
public interface ILifetime
{
}

/// <summary>
/// Lifetime of a registered type (RegisterType).
/// </summary>
public interface ITypeLifetime : ILifetime
{
}

/// <summary>
/// Lifetime of a factory created instance (RegisterFactory).
/// </summary>
public interface IFactoryLifetime : ILifetime
{
}

/// <summary>
/// Lifetime of a registered instance.
/// </summary>
public interface IInstanceLifetime : ILifetime
{
}
