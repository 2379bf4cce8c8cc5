using NormeRex.Internal;
using NormeRex.PlugIns;

namespace NormeRex
{
	/// <summary>
	/// Each property builds a new adapter and a new manager on every access, so a single instance
	/// is not reused across registrations.
	/// </summary>
	public static class TypeLifetimes
	{
		/// <summary>
		/// Specifies the lifetime of a type equal to that of the container.
		/// </summary>
		public static ITypeLifetime Container => new LifetimeAdapter<Unity.Lifetime.ITypeLifetimeManager>(new Unity.Lifetime.ContainerControlledLifetimeManager());

		/// <summary>
		/// Specifies the lifetime of a type within a hierarchy of containers.
		/// </summary>
		public static ITypeLifetime Hierarchy => new LifetimeAdapter<Unity.Lifetime.ITypeLifetimeManager>(new Unity.Lifetime.HierarchicalLifetimeManager());

		/// <summary>
		/// Specifies the lifetime a type as a transient.
		/// </summary>
		public static ITypeLifetime Transient => new LifetimeAdapter<Unity.Lifetime.ITypeLifetimeManager>(new Unity.Lifetime.TransientLifetimeManager());

		/// <summary>
		/// Specifies the lifetime of a type as a singleton.
		/// </summary>
		public static ITypeLifetime Singleton => new LifetimeAdapter<Unity.Lifetime.ITypeLifetimeManager>(new Unity.Lifetime.SingletonLifetimeManager());

		/// <summary>
		/// Specifies the lifetime of a type per resolve call.
		/// </summary>
		public static ITypeLifetime PerResolve => new LifetimeAdapter<Unity.Lifetime.ITypeLifetimeManager>(new Unity.Lifetime.PerResolveLifetimeManager());
	}
}
