using NormeRex.Internal;
using NormeRex.PlugIns;

namespace NormeRex
{
	/// <summary>
	/// Each property returns a new adapter around a new Unity manager, so a value obtained from
	/// here is never shared between registrations. Read the property again for each registration.
	/// </summary>
	public static class FactoryLifetimes
	{
		/// <summary>
		/// Specifies the lifetime of a factory created instance equal to that of the container.
		/// </summary>
		public static IFactoryLifetime Container => new LifetimeAdapter<Unity.Lifetime.IFactoryLifetimeManager>(new Unity.Lifetime.ContainerControlledLifetimeManager());

		/// <summary>
		/// Specifies the lifetime of a factory created instance within a hierarchy of containers.
		/// </summary>
		public static IFactoryLifetime Hierarchy => new LifetimeAdapter<Unity.Lifetime.IFactoryLifetimeManager>(new Unity.Lifetime.HierarchicalLifetimeManager());

		/// <summary>
		/// Specifies the lifetime a factory created instance as a transient.
		/// </summary>
		public static IFactoryLifetime Transient => new LifetimeAdapter<Unity.Lifetime.IFactoryLifetimeManager>(new Unity.Lifetime.TransientLifetimeManager());

		/// <summary>
		/// Specifies the lifetime of a factory created instance as a singleton.
		/// </summary>
		public static IFactoryLifetime Singleton => new LifetimeAdapter<Unity.Lifetime.IFactoryLifetimeManager>(new Unity.Lifetime.SingletonLifetimeManager());

		/// <summary>
		/// Specifies the lifetime of a factory created instance per resolve call.
		/// </summary>
		public static IFactoryLifetime PerResolve => new LifetimeAdapter<Unity.Lifetime.IFactoryLifetimeManager>(new Unity.Lifetime.PerResolveLifetimeManager());
	}
}
