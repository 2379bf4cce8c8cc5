/*
 * Holds the process-wide choice of numerical back ends for element type T, one static state per
 * closed generic type, so settings for double and Single are separate. Each property reads or
 * writes the current implementation kept by ImplementationManager for one operation family.
 * UseManaged, UseHybrid and UseNative switch all families at once. UseProvider and UseFromAssembly
 * install the members of a CoreProvider<T>. The three native-provider settings are plain static
 * fields that the static constructor initializes before any member of the closed type is first
 * used.
 */
using System;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Providers;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using System.Reflection;

namespace Extreme.Mathematics
{
    public static partial class CoreImplementations<T>
    {
        /// <summary>
        /// Runs once per closed type CoreImplementations&lt;T&gt;, so each element type gets its
        /// own defaults: auto-loading on, an empty path and a base name picked by
        /// GetDefaultProvider.
        /// </summary>
        static CoreImplementations()
        {
            autoLoadNativeProviders = true;
            nativeProviderPath = string.Empty;
            // For T other than double or Single this leaves the base name as the empty string.
            NativeProviderBaseName = GetDefaultProvider();
        }

        /// <summary>
        /// Picks a provider base-name template by comparing T exactly, so only double and Single
        /// get a non-empty result. Each template contains a {0} placeholder that is left for the
        /// caller to fill.
        /// </summary>
        private static string GetDefaultProvider()
        {
            if (typeof(T) == typeof(double))
                return "Extreme.Numerics.Net40.{0}.Parallel";
            else if (typeof(T) == typeof(Single))
                return "Extreme.Numerics.SinglePrecision.Net40.{0}.Parallel";

            // Any other element type, including Complex<T> or decimal, has no default native
            // provider name.
            return string.Empty;
        }

        /// <summary>
        /// Gets or sets a value indicating whether native providers
        /// should be automatically loaded when needed.
        /// </summary>
        /// <value>
        /// <para>Set this property to <see langword="true"/> to automatically load
        /// native providers that match the current execution environment. The default
        /// is <see langword="true"/>.</para>
        /// <para>Set this property to <see langword="false"/> to disable automatic loading of native providers.
        /// </para>
        /// </value>
        public static bool AutoLoadNativeProviders
        {
            get { return autoLoadNativeProviders; }
            set { autoLoadNativeProviders = value; }
        }
        /// <summary>
        /// Backing field for AutoLoadNativeProviders; it is set to true by the static constructor
        /// rather than by an initializer.
        /// </summary>
        private static bool autoLoadNativeProviders;

        /// <summary>
        /// Gets or sets the full path to the native (managed C++) provider assemblies.
        /// </summary>
        public static string NativeProviderPath
        {
            get { return nativeProviderPath; }
            set { nativeProviderPath = value; }
        }
        private static string nativeProviderPath;

        /// <summary>
        /// Gets or sets a <see cref="String"/> that forms the basis of the names of native (managed C++)
        /// provider assemblies.
        /// </summary>
        public static string NativeProviderBaseName
        {
            get { return nativeProviderBaseName; }
            set { nativeProviderBaseName = value; }
        }
        private static string nativeProviderBaseName;

        /// <summary>
        /// Overloaded on the out parameter's type so the compiler picks the dense or sparse lookup.
        /// Both overloads pass the result of TryGetCurrent straight through.
        /// </summary>
        internal static bool O(out ILinearAlgebraOperations<T> provider)
        {
            return ImplementationManager<ILinearAlgebraOperations<T>>.TryGetCurrent(out provider);
        }

        internal static bool O(out ISparseLinearAlgebraOperations<T> provider)
        {
            return ImplementationManager<ISparseLinearAlgebraOperations<T>>.TryGetCurrent(out provider);
        }

        /// <summary>
        /// Gets or sets the dense implementation through the interface-typed manager, which is a
        /// separate registration from the LinearAlgebra property below.
        /// </summary>
        public static ILinearAlgebraOperations<T> RawLinearAlgebra
        {
            get
            {
                return ImplementationManager<ILinearAlgebraOperations<T>>.Current;
            }
            set
            {
                ImplementationManager<ILinearAlgebraOperations<T>>.Current = value;
            }
        }

        /// <summary>
        /// Uses the manager keyed on the class type LinearAlgebraOperations&lt;T&gt;, not the
        /// interface, so setting this does not by itself change RawLinearAlgebra.
        /// </summary>
        public static LinearAlgebraOperations<T> LinearAlgebra
        {
            get
            {
                return ImplementationManager<LinearAlgebraOperations<T>>.Current;
            }
            set
            {
                ImplementationManager<LinearAlgebraOperations<T>>.Current = value;
            }
        }

        public static DecompositionOperations<T, Complex<T>> Decompositions
        {
            get
            {
                return ImplementationManager<DecompositionOperations<T, Complex<T>>>.Current;
            }
            set
            {
                ImplementationManager<DecompositionOperations<T, Complex<T>>>.Current = value;
            }
        }

        public static ISparseLinearAlgebraOperations<T> SparseLinearAlgebraOperations
        {
            get
            {
                return ImplementationManager<ISparseLinearAlgebraOperations<T>>.Current;
            }
            set
            {
                ImplementationManager<ISparseLinearAlgebraOperations<T>>.Current = value;
            }
        }

        public static FftOperations<T> Fft
        {
            get
            {
                return ImplementationManager<FftOperations<T>>.Current;
            }
            set
            {
                ImplementationManager<FftOperations<T>>.Current = value;
            }
        }

        public static IVectorFunctions<T> VectorFunctions
        {
            get
            {
                return ImplementationManager<IVectorFunctions<T>>.Current;
            }
            set
            {
                ImplementationManager<IVectorFunctions<T>>.Current = value;
            }
        }

        /// <summary>
        /// Switches every operation family, including the Complex&lt;T&gt; variants of the dense,
        /// sparse and vector-function interfaces, to managed code. Ten managers are updated in
        /// turn.
        /// </summary>
        public static void UseManaged()
        {
            ImplementationManager<LinearAlgebraOperations<T>>.UseManaged();
            ImplementationManager<ILinearAlgebraOperations<T>>.UseManaged();
            ImplementationManager<ILinearAlgebraOperations<Complex<T>>>.UseManaged();

            ImplementationManager<DecompositionOperations<T, Complex<T>>>.UseManaged();

            ImplementationManager<SparseLinearAlgebraOperations<T>>.UseManaged();
            ImplementationManager<ISparseLinearAlgebraOperations<T>>.UseManaged();
            ImplementationManager<ISparseLinearAlgebraOperations<Complex<T>>>.UseManaged();

            ImplementationManager<FftOperations<T>>.UseManaged();

            ImplementationManager<IVectorFunctions<T>>.UseManaged();
            ImplementationManager<IVectorFunctions<Complex<T>>>.UseManaged();
        }

        /// <summary>
        /// Same set of ten managers as UseManaged, each asked to use its hybrid mode.
        /// </summary>
        public static void UseHybrid()
        {
            ImplementationManager<LinearAlgebraOperations<T>>.UseHybrid();
            ImplementationManager<ILinearAlgebraOperations<T>>.UseHybrid();
            ImplementationManager<ILinearAlgebraOperations<Complex<T>>>.UseHybrid();

            ImplementationManager<DecompositionOperations<T, Complex<T>>>.UseHybrid();

            ImplementationManager<SparseLinearAlgebraOperations<T>>.UseHybrid();
            ImplementationManager<ISparseLinearAlgebraOperations<T>>.UseHybrid();
            ImplementationManager<ISparseLinearAlgebraOperations<Complex<T>>>.UseHybrid();

            ImplementationManager<FftOperations<T>>.UseHybrid();

            ImplementationManager<IVectorFunctions<T>>.UseHybrid();
            ImplementationManager<IVectorFunctions<Complex<T>>>.UseHybrid();
        }

        /// <summary>
        /// Installs the members of provider, but only for the T-typed managers; the
        /// Complex&lt;T&gt; managers keep their current implementations.
        /// </summary>
        public static void UseProvider(CoreProvider<T> provider)
        {
            // The ?? fallback keeps the existing implementation when the provider leaves a member
            // null, so a provider can replace only some families. For example, a provider with a
            // null Fft leaves FftOperations<T> unchanged.
            ImplementationManager<LinearAlgebraOperations<T>>.Current = provider.LinearAlgebraOperations ?? ImplementationManager<LinearAlgebraOperations<T>>.Current;
            ImplementationManager<ILinearAlgebraOperations<T>>.Current = provider.LinearAlgebraOperations ?? ImplementationManager<ILinearAlgebraOperations<T>>.Current;

            ImplementationManager<LinearAlgebraOperations<T>>.Current = provider.LinearAlgebraOperations ?? ImplementationManager<LinearAlgebraOperations<T>>.Current;

            // Decompositions are keyed on the pair T and Complex<T>, matching the Decompositions
            // property.
            ImplementationManager<DecompositionOperations<T, Complex<T>>>.Current = provider.DecompositionOperations ?? ImplementationManager<DecompositionOperations<T, Complex<T>>>.Current;

            // The provider's SparseLinearAlgebra value is stored under both the class-keyed and
            // the interface-keyed sparse managers.
            ImplementationManager<SparseLinearAlgebraOperations<T>>.Current = provider.SparseLinearAlgebra ?? ImplementationManager<SparseLinearAlgebraOperations<T>>.Current;
            ImplementationManager<ISparseLinearAlgebraOperations<T>>.Current = provider.SparseLinearAlgebra ?? ImplementationManager<ISparseLinearAlgebraOperations<T>>.Current;

            ImplementationManager<FftOperations<T>>.Current = provider.Fft ?? ImplementationManager<FftOperations<T>>.Current;

            // The provider's ArrayFunctions member feeds the IVectorFunctions<T> slot read by the
            // VectorFunctions property.
            ImplementationManager<IVectorFunctions<T>>.Current = provider.ArrayFunctions ?? ImplementationManager<IVectorFunctions<T>>.Current;
        }

        /// <summary>
        /// Same set of ten managers as UseManaged, each asked to use its native mode.
        /// </summary>
        public static void UseNative()
        {
            ImplementationManager<LinearAlgebraOperations<T>>.UseNative();
            ImplementationManager<ILinearAlgebraOperations<T>>.UseNative();
            ImplementationManager<ILinearAlgebraOperations<Complex<T>>>.UseNative();

            ImplementationManager<DecompositionOperations<T, Complex<T>>>.UseNative();

            ImplementationManager<SparseLinearAlgebraOperations<T>>.UseNative();
            ImplementationManager<ISparseLinearAlgebraOperations<T>>.UseNative();
            ImplementationManager<ISparseLinearAlgebraOperations<Complex<T>>>.UseNative();

            ImplementationManager<FftOperations<T>>.UseNative();

            ImplementationManager<IVectorFunctions<T>>.UseNative();
            ImplementationManager<IVectorFunctions<Complex<T>>>.UseNative();
        }

        /// <summary>
        /// Finds a CoreProvider&lt;T&gt; subclass among the assembly's public types, creates it
        /// with its parameterless constructor, and installs it with UseProvider.
        /// </summary>
        public static void UseFromAssembly(Assembly assembly)
        {
            CoreProvider<T> provider = null;

            // Only exported (public) types are scanned, and every match is instantiated. If
            // several subclasses exist, the one enumerated last overwrites the earlier ones.
            foreach (Type t in assembly.GetExportedTypes())
            {
                // IsSubclassOf tests the closed type CoreProvider<T>, so a provider built for
                // another element type does not match.
                if (t.IsSubclassOf(typeof(CoreProvider<T>)))
                {
                    provider = (CoreProvider<T>)t.GetConstructor(Type.EmptyTypes).Invoke(null);
                }
            }

            UseProvider(provider);
        }

    }
}
