using System;
using NormeRex.PlugIns;

namespace NormeRex
{
	/// <summary>
	/// MarshalByRefObject lets instances cross AppDomain boundaries by reference instead of being
	/// serialized.
	/// </summary>
	public abstract class DependencyContainerBase : MarshalByRefObject, IDependencyContainer
	{
		/// <summary>
		/// Gets a flag indicating if the specified type is registered.
		/// </summary>
		/// <typeparam name="T">The type to check.</typeparam>
		public abstract bool IsRegistered<T>();

		/// <summary>
		/// Gets a flag indicating if the specified type is registered under the given name.
		/// </summary>
		/// <param name="name">The registration name.</param>
		/// <typeparam name="T">The type to check.</typeparam>
		public abstract bool IsRegistered<T>(string name);

		public abstract TResolve Resolve<TResolve>(string name);

		/// <summary>
		/// A null name selects the default, unnamed registration.
		/// </summary>
		public TResolve Resolve<TResolve>()
		{
			return Resolve<TResolve>(null);
		}

		/// <summary>
		/// Registers a concrete type.
		/// </summary>
		/// <typeparam name="T">The concrete type.</typeparam>
		/// <seealso cref="RegisterType{TInterface,TImplementation}()"/>
		public void RegisterType<T>()
		{
			// Registering with no lifetime always means transient, so each resolve gives a new
			// instance.
			RegisterType<T>(TypeLifetimes.Transient);
		}

		/// <summary>
		/// Registers a concrete type.
		/// </summary>
		/// <typeparam name="T">The concrete type.</typeparam>
		/// <param name="lifetime">The lifetime to use.</param>
		/// <seealso cref="RegisterType{TInterface,TImplementation}()"/>
		public void RegisterType<T>(ITypeLifetime lifetime)
		{
			// Registering a concrete type maps it to itself, so RegisterType<Foo>() is the same as
			// RegisterType<Foo, Foo>(null, lifetime).
			RegisterType<T, T>(null, lifetime);
		}

		/// <summary>
		/// Registers a concrete type.
		/// </summary>
		/// <typeparam name="T">The concrete type.</typeparam>
		/// <param name="name">The registration name.</param>
		/// <param name="lifetime">The lifetime to use.</param>
		/// <seealso cref="RegisterType{TInterface,TImplementation}()"/>
		public void RegisterType<T>(string name, ITypeLifetime lifetime)
		{
			RegisterType<T, T>(name, lifetime);
		}

		/// <summary>
		/// Registers the interface and concrete type.
		/// </summary>
		/// <typeparam name="TInterface">The interface.</typeparam>
		/// <typeparam name="TImplementation">The concrete type.</typeparam>
		/// <seealso cref="TypeLifetimes.Transient"/>
		public void RegisterType<TInterface, TImplementation>()
			where TImplementation : TInterface
		{
			RegisterType<TInterface, TImplementation>(TypeLifetimes.Transient);
		}

		/// <summary>
		/// Registers the interface and concrete type.
		/// </summary>
		/// <typeparam name="TInterface">The interface.</typeparam>
		/// <typeparam name="TImplementation">The concrete type.</typeparam>
		/// <param name="lifetime">The lifetime to use.</param>
		public void RegisterType<TInterface, TImplementation>(ITypeLifetime lifetime)
			where TImplementation : TInterface
		{
			RegisterType<TInterface, TImplementation>(null, lifetime);
		}

		/// <summary>
		/// Registers the interface and concrete type.
		/// </summary>
		/// <typeparam name="TInterface">The interface.</typeparam>
		/// <typeparam name="TImplementation">The concrete type.</typeparam>
		/// <param name="name">The registration name.</param>
		/// <param name="lifetime">The lifetime to use.</param>
		public abstract void RegisterType<TInterface, TImplementation>(string name, ITypeLifetime lifetime)
			where TImplementation : TInterface;

		public abstract void RegisterInstance(Type type, object instance);

		public abstract void RegisterInstance<T>(T instance);

		public void RegisterSingleton<T>()
		{
			// Maps the type to itself under the default, unnamed registration.
			RegisterSingleton<T, T>();
		}

		public void RegisterSingleton<T>(string name)
		{
			RegisterSingleton<T, T>(name);
		}

		public void RegisterSingleton<TInterface, TImplementation>()
			where TImplementation : TInterface
		{
			RegisterSingleton<TInterface, TImplementation>(null);
		}

		public abstract void RegisterSingleton<TInterface, TImplementation>(string name)
			where TImplementation : TInterface;

		public void RegisterFactory<T>(Func<IDependencyContainer, object> factory)
		{
			// Factories registered without a lifetime default to container lifetime, so the
			// factory result is kept per container.
			RegisterFactory<T>(factory, FactoryLifetimes.Container);
		}

		public void RegisterFactory<T, TFactory>(Func<TFactory, object> factory)
		{
			RegisterFactory<T, TFactory>(factory, FactoryLifetimes.Container);
		}

		public void RegisterFactory<T, TFactory>(Func<TFactory, object> factory,
		                                         IFactoryLifetime lifetime)
		{
			// TFactory is resolved from the container handed to the factory on every call, not
			// once at registration. For DependencyContainer that container is the wrapper the
			// factory was registered on.
			RegisterFactory<T>(c => factory(c.Resolve<TFactory>()), lifetime);
		}

		public abstract void RegisterFactory<T>(Func<IDependencyContainer, object> factory, IFactoryLifetime lifetime);

		public abstract IDependencyContainer CreateChildContainer();

		public abstract void Dispose();

		/// <summary>
		/// Returns null so the remoting lease never expires while the container is in use.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
