/*
 * Holds a Unity lifetime manager behind the plug-in lifetime interfaces; DependencyContainer casts
 * back to this type and reads Manager.
 */
using System;
using NormeRex.PlugIns;

namespace NormeRex.Internal
{
	internal class LifetimeAdapter<T> : ITypeLifetime, ILifetime, IFactoryLifetime, IInstanceLifetime
	{
		private readonly T _lifetimeManager;

		public LifetimeAdapter(T lifetimeManager)
		{
			if (lifetimeManager == null)
			{
				throw new ArgumentNullException(nameof(lifetimeManager));
			}

			_lifetimeManager = lifetimeManager;
		}

		public T Manager => _lifetimeManager;
	}
}
