using System;
using NormeRex.PlugIns;

namespace NormeRex
{
	/// <summary>
	/// Proxies plug-in calls to the container.
	/// </summary>
	/// <remarks>
	/// Complex objects such as the container are too difficult to marshal across
	/// the AppDomain boundry.
	/// </remarks>
	public class ContainerProxy : DependencyContainerBase
	{
		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		/// <param name="container">The container to proxy.</param>
		public ContainerProxy(IDependencyContainer container)
		{
			// The proxied container is required because every member forwards to it and none
			// checks for null.
			if (container == null)
			{
				throw new ArgumentNullException(nameof(container));
			}

			Container = container;
		}

		/// <summary>
		/// Gets the proxied container.
		/// </summary>
		protected IDependencyContainer Container { get; }

		/// <summary>
		/// The base class derives from MarshalByRefObject, so plug-ins in another AppDomain call
		/// these members by reference and each call runs here.
		/// </summary>
		public override TResolve Resolve<TResolve>(string name)
		{
			return Container.Resolve<TResolve>(name);
		}

		public override bool IsRegistered<T>()
		{
			return Container.IsRegistered<T>();
		}

		public override bool IsRegistered<T>(string name)
		{
			return Container.IsRegistered<T>(name);
		}

		public override void RegisterType<TInterface, TImplementation>(string name, ITypeLifetime lifetime)
		{
			Container.RegisterType<TInterface, TImplementation>(name, lifetime);
		}

		public override void RegisterInstance(Type type, object instance)
		{
			Container.RegisterInstance(type, instance);
		}

		public override void RegisterInstance<T>(T instance)
		{
			Container.RegisterInstance(instance);
		}

		public override void RegisterSingleton<TInterface, TImplementation>(string name)
		{
			Container.RegisterSingleton<TInterface, TImplementation>(name);
		}

		public override void RegisterFactory<T>(Func<IDependencyContainer, object> factory,
		                                        IFactoryLifetime lifetime)
		{
			Container.RegisterFactory<T>(factory, lifetime);
		}

		/// <summary>
		/// The child container is returned as it is, not wrapped in a new proxy.
		/// </summary>
		public override IDependencyContainer CreateChildContainer()
		{
			return Container.CreateChildContainer();
		}

		/// <summary>
		/// Disposing the proxy also disposes the proxied container, so the proxy owns it.
		/// </summary>
		public override void Dispose()
		{
			Container.Dispose();
		}
	}
}
