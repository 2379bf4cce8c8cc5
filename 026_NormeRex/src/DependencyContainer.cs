/*
 * Wraps a Unity container behind the plug-in container interface and forwards registration,
 * resolution, child creation and disposal to it. Lifetime arguments are adapter objects, and their
 * Unity manager is unwrapped before each call is forwarded. Unity resolution failures are turned
 * into MissingDependencyException.
 */
using System;
using NormeRex.Internal;
using NormeRex.PlugIns;

namespace NormeRex
{
	// ReSharper disable once ClassNeverInstantiated.Global
	public class DependencyContainer : DependencyContainerBase
	{
		public DependencyContainer() : this(new Unity.UnityContainer())
		{
		}

		private DependencyContainer(Unity.IUnityContainer container)
		{
			if (container == null)
			{
				throw new ArgumentNullException(nameof(container));
			}

			Container = container;

			// Registers this wrapper as IDependencyContainer inside the Unity container, so
			// resolving that interface yields the wrapper for this level, including in each child
			// created below.
			RegisterInstance<IDependencyContainer>(this);
		}

		private Unity.IUnityContainer Container { get; }

		/// <inheritdoc />
		public override TResolve Resolve<TResolve>(string name)
		{
			try
			{
				return Container.Resolve<TResolve>(name);
			}
			catch (Unity.ResolutionFailedException ex)
			{
				// Only the inner exception of Unity's failure is kept as the cause, and the
				// message names the requested type and registration name.
				throw new MissingDependencyException($"Failed to resolve {typeof(TResolve)} ({name}).", ex.InnerException);
			}
		}

		/// <inheritdoc/>
		public sealed override bool IsRegistered<T>()
		{
			return Container.IsRegistered<T>();
		}

		public override bool IsRegistered<T>(string name)
		{
			return Container.IsRegistered<T>(name);
		}

		/// <inheritdoc />
		public sealed override void RegisterType<TInterface, TImplementation>(string name,
		                                                                      ITypeLifetime lifetime)
		{
			// A lifetime that is not an adapter over a Unity type lifetime manager becomes null
			// here and is passed on to Unity as null.
			Container.RegisterType<TInterface, TImplementation>(name, (lifetime as LifetimeAdapter<Unity.Lifetime.ITypeLifetimeManager>)?.Manager);
		}

		/// <inheritdoc/>
		public sealed override void RegisterInstance(Type type, object instance)
		{
			Container.RegisterInstance(type, instance);
		}

		/// <inheritdoc cref="IDependencyContainer" />
		public sealed override void RegisterInstance<T>(T instance)
		{
			Container.RegisterInstance(instance);
		}

		/// <inheritdoc cref="IDependencyContainer" />
		public sealed override void RegisterSingleton<TFrom, TTo>(string name)
		{
			Container.RegisterSingleton<TFrom, TTo>(name);
		}

		public sealed override void RegisterFactory<T>(Func<IDependencyContainer, object> factory,
		                                               IFactoryLifetime lifetime)
		{
			// The factory receives this wrapper instead of Unity's container argument. A null or
			// foreign lifetime falls back to a container-controlled manager.
			Container.RegisterFactory<T>(c => factory(this), (lifetime as LifetimeAdapter<Unity.Lifetime.IFactoryLifetimeManager>)?.Manager ??
			                                                  new Unity.Lifetime.ContainerControlledLifetimeManager());
		}

		public override IDependencyContainer CreateChildContainer()
		{
			return new DependencyContainer(Container.CreateChildContainer());
		}

		public override void Dispose()
		{
			Container.Dispose();
		}
	}
}
