using System;
using System.Linq;

namespace Extreme.Providers
{
    /// <summary>
    /// Keeps, for one operations type <typeparamref name="T"/>, the implementation in use. The implementations come
    /// from the providers registered with <see cref="ProviderManager"/>; with no choice made, the first managed one is used.
    /// </summary>
    public static class ImplementationManager<T> where T : class, IImplementation
    {
        static T current;

        static ImplementationManager()
        {
            ProviderManager.ProviderRegistered += OnProviderRegistered;
        }

        /// <summary>Occurs when a provider brings a new implementation of <typeparamref name="T"/>.</summary>
        public static event ImplementationEventHandler<T> AddedImplementation;

        static void OnProviderRegistered(object provider)
        {
            foreach (T implementation in ProviderManager.ImplementationsIn<T>(provider))
                AddedImplementation?.Invoke(null, new ImplementationEventArgs<T>(implementation));
        }

        static T Find(Platform platform)
        {
            return ProviderManager.Instance.GetImplementations<T>().FirstOrDefault(i => i.Platform == platform);
        }

        /// <summary>Gets or sets the implementation in use.</summary>
        public static T Current
        {
            get
            {
                if (current == null)
                    current = Find(Platform.Managed) ?? ProviderManager.Instance.GetImplementations<T>().FirstOrDefault();
                return current;
            }
            set { current = value; }
        }

        /// <summary>
        /// Gets the implementation in use when it is not the managed one, so that callers with a managed path of their
        /// own run it unless a native or hybrid implementation has been chosen.
        /// </summary>
        public static bool TryGetCurrent(out T implementation)
        {
            implementation = current;
            return implementation != null && implementation.Platform != Platform.Managed;
        }

        /// <summary>Gets the native implementation, if a native provider has been registered.</summary>
        public static T NativeImplementation => Find(Platform.Native);

        public static bool HasNativeImplementation => NativeImplementation != null;
        public static bool IsNativeImplementation => HasNativeImplementation;
        public static bool HasNativeProviders => HasNativeImplementation;
        public static bool IsImplemented => HasNativeImplementation;
        internal static bool O => HasNativeImplementation;

        /// <summary>Gets whether an implementation has been chosen.</summary>
        public static bool IsInitialized => current != null;

        public static void UseManaged() { Use(Platform.Managed); }
        public static void UseNative() { Use(Platform.Native); }
        public static void UseHybrid() { Use(Platform.Hybrid); }

        // An implementation for the platform replaces the current one; without one (no native library here) the current one stays.
        static void Use(Platform platform)
        {
            T implementation = Find(platform);
            if (implementation != null)
                current = implementation;
        }
    }
}
