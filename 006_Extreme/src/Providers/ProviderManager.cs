using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Extreme.Mathematics;

namespace Extreme.Providers
{
    /// <summary>
    /// Holds the registered providers of implementations. The managed double- and single-precision providers are there
    /// from the start; native providers are loaded from their assemblies when present.
    /// </summary>
    public sealed class ProviderManager
    {
        static ProviderManager instance;
        // Set once the managed provider is registered: until then other threads wait on the lock, while the thread
        // that builds the managed provider (whose hybrid parts look up native implementations) gets the instance.
        static volatile ProviderManager ready;
        static readonly object sync = new object();
        readonly List<object> providers = new List<object>();
        readonly List<Type> genericProviderTypes = new List<Type>();

        internal static event Action<object> ProviderRegistered;

        public static ProviderManager Instance
        {
            get
            {
                if (ready != null)
                    return ready;
                lock (sync)
                {
                    if (instance == null)
                    {
                        instance = new ProviderManager();
                        instance.RegisterProvider(new ManagedCoreProvider());
                        instance.RegisterSinglePrecisionProvider(native: false);
                        instance.RegisterGenericProvider();
                        ready = instance;
                    }
                    return instance;
                }
            }
        }

        public void RegisterProvider(ImplementationProvider provider)
        {
            if (provider == null)
                return;
            providers.Add(provider);
            ProviderRegistered?.Invoke(provider);
        }

        /// <summary>Registers an open generic provider type; a provider is made from it for each element type asked for.</summary>
        public void RegisterGenericProviderType(Type providerType)
        {
            if (!genericProviderTypes.Contains(providerType))
                genericProviderTypes.Add(providerType);
        }

        /// <summary>Gets the implementations of <typeparamref name="T"/> of the registered providers, in order.</summary>
        public IEnumerable<T> GetImplementations<T>() where T : class
        {
            foreach (object provider in providers.ToArray())
                foreach (T implementation in ImplementationsIn<T>(provider))
                    yield return implementation;
            foreach (object provider in MakeGenericProviders(typeof(T)))
                foreach (T implementation in ImplementationsIn<T>(provider))
                    yield return implementation;
        }

        readonly Dictionary<Type, object> madeProviders = new Dictionary<Type, object>();

        IEnumerable<object> MakeGenericProviders(Type implementedType)
        {
            if (!implementedType.IsGenericType)
                yield break;
            Type elementType = implementedType.GetGenericArguments()[0];
            foreach (Type open in genericProviderTypes)
            {
                Type closed;
                try { closed = open.MakeGenericType(elementType); }
                catch (ArgumentException) { continue; }
                object provider;
                lock (madeProviders)
                    if (!madeProviders.TryGetValue(closed, out provider))
                        madeProviders[closed] = provider = Activator.CreateInstance(closed);
                yield return provider;
            }
        }

        /// <summary>The implementations of <typeparamref name="T"/> a provider holds: those it lists and those its properties expose.</summary>
        internal static IEnumerable<T> ImplementationsIn<T>(object provider) where T : class
        {
            var found = new List<T>();
            if (provider is T self)
                found.Add(self);
            if (provider is ImplementationProvider listing)
                found.AddRange(listing.GetAllImplementations<T>());
            foreach (PropertyInfo property in provider.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length != 0 || !property.CanRead)
                    continue;
                if (!typeof(T).IsAssignableFrom(property.PropertyType) && !property.PropertyType.IsAssignableFrom(typeof(T)))
                    continue;
                if (property.GetValue(provider, null) is T implementation && !found.Contains(implementation))
                    found.Add(implementation);
            }
            return found;
        }

        /// <summary>Gets the public provider types an assembly holds.</summary>
        public static IEnumerable<Type> GetProviderTypes(Assembly assembly)
        {
            if (assembly == null)
                return Enumerable.Empty<Type>();
            return assembly.GetExportedTypes().Where(t => !t.IsAbstract && typeof(ImplementationProvider).IsAssignableFrom(t)
                && t.GetConstructor(Type.EmptyTypes) != null);
        }

        /// <summary>Loads the native provider assemblies that lie beside this library; none is an error.</summary>
        public static void LoadNativeLibraries()
        {
            LoadLibrariesFromDirectory(CoreImplementations<double>.NativeProviderBaseName);
        }

        /// <summary>Loads the provider assembly named by the format (its "{0}" is the processor architecture), if it is there.</summary>
        public static void LoadLibrariesFromDirectory(string nameFormat)
        {
            Instance.O(nameFormat);
        }

        internal void O(string nameFormat)
        {
            if (string.IsNullOrEmpty(nameFormat))
                return;
            string directory = Path.GetDirectoryName(typeof(ProviderManager).Assembly.Location) ?? string.Empty;
            string path = Path.Combine(directory, string.Format(nameFormat, IntPtr.Size == 8 ? "x64" : "x86") + ".dll");
            if (!File.Exists(path))
                return;
            Assembly assembly;
            try { assembly = Assembly.LoadFrom(path); }
            catch (BadImageFormatException) { return; }
            catch (FileLoadException) { return; }
            foreach (Type type in GetProviderTypes(assembly))
                RegisterProvider((ImplementationProvider)Activator.CreateInstance(type));
        }
    }
}
