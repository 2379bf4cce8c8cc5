using System;
using System.Reflection;

using Extreme.Mathematics;
using Extreme.Providers.InteropServices;

namespace Extreme.Providers
{
    /// <summary>
    /// This is the MKL provider for single-precision (4-byte) numbers.
    /// </summary>
    public abstract class MklProviderOfSingle : CoreProvider<Single>
    {
        #region Static members

        /// <summary>
        /// Creates a new instance of the <see cref="MklProviderOfSingle"/>
        /// class using the managed MKL assemblies.
        /// </summary>
        /// <param name="libraryPath">An optional search path for the native
        /// libraries.</param>
        /// <returns>A new instance of the <see cref="MklProviderOfSingle"/>
        /// class.</returns>
        public static MklProviderOfSingle LoadManaged(string libraryPath = null)
        {
            var provider = new ManagedMklProviderOfSingle(libraryPath);
            ProviderManager.Instance.RegisterProvider(provider);
            return provider;
        }

        /// <summary>
        /// Tries to create a new instance of the <see cref="MklProviderOfSingle"/>
        /// class using the managed MKL assemblies.
        /// </summary>
        /// <param name="provider">The provider object is set to the newly
        /// created instance.</param>
        /// <param name="libraryPath">An optional search path for the native
        /// libraries.</param>
        /// <returns>True if the provider has been successfully set, false
        /// otherwise.</returns>
        public static bool TryLoadManaged(out MklProviderOfSingle provider,
            string libraryPath = null)
        {
            // Guarantees the out parameter is null whenever false is returned.
            provider = null;

            Exception exception;
            var success = RuntimeServices.TryLoadLibrary(
                "Extreme.Numerics.Native.Mkl.SinglePrecision.dll",
                libraryPath,
                out exception);

            // Unlike LoadManaged, this path does not register the provider and does not pass
            // libraryPath to it. On failure the load exception is discarded.
            if (success)
                provider = new ManagedMklProviderOfSingle();

            return success;
        }

        static string _baseName = null;
        static MklProviderOfSingle _provider = null;

        /// <summary>
        /// Creates a new instance of the <see cref="MklProviderOfSingle"/>
        /// class using the mixed-mode assembly.
        /// </summary>
        /// <param name="libraryPath">An optional search path for the assembly.</param>
        /// <param name="baseName">An optional library name.</param>
        /// <returns>A new instance of the <see cref="MklProviderOfSingle"/>
        /// class.</returns>
        /// <remarks>Mixed mode assemblies are only available on Windows
        /// with .NET framework.</remarks>
        public static MklProviderOfSingle LoadMixed(
            string libraryPath = null,
            string baseName = null)
        {
            // Returns null rather than throwing, so callers must check the result before use.
            if (!RuntimeServices.AllowMixedModeAssemblies)
            {
                return null;
            }

            // A null baseName falls back to the default native provider name, so a call without
            // arguments and a call with that exact name share the cache.
            baseName = baseName ?? CoreImplementations<float>.NativeProviderBaseName;

            // Don't load the library twice
            if (_baseName == baseName && _provider != null)
            {
                // The cache is keyed on the base name alone, so a different libraryPath with the
                // same name still returns the provider that was loaded first.
                return _provider;
            }
            else if (_provider == null)
            {
                _baseName = baseName;
            }

            var hAssembly = RuntimeServices.LoadAssembly(
                baseName,
                libraryPath);

            var types = ProviderManager.GetProviderTypes(hAssembly);

            // The first type that can be assigned to this class wins, and later matches are
            // ignored. If none matches, nothing is registered and null is returned.
            foreach (var ty in types)
            {
                if (typeof(MklProviderOfSingle).IsAssignableFrom(ty))
                {
                    _provider = (MklProviderOfSingle)Activator.CreateInstance(ty);
                    ProviderManager.Instance.RegisterProvider(_provider);
                    return _provider;
                }
            }

            return null;
        }
        #endregion

        #region Instance members

        /// <summary>
        /// Gets or sets a value indicating conditional numerical reproducibility.
        /// </summary>
        public abstract ConditionalNumericalReproducibility ConditionalNumericalReproducibility { get; set; }

        /// <summary>
        /// Gets the provider version.
        /// </summary>
        public abstract string MklVersion { get; }

        /// <summary>
        /// Returns a string representing the Core Provider.
        /// </summary>
        /// <returns>A string representing the Core Provider.</returns>
        public override string ToString()
        {
            var version = MklLibrary.GetVersion();
            // The label follows the process bitness, not the operating system's.
            var architecture = RuntimeServices.Is64BitProcess ? "x64" : "x86";

            return "Intel® oneAPI Math Kernel Library " +
                $"({version}) based implementation for {architecture}";
        }
        #endregion
    }
}
