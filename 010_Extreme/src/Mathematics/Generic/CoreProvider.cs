using System;
using System.Threading.Tasks;
using Extreme.Mathematics.Generic.SignalProcessing;
using Extreme.Mathematics.Implementation;

namespace Extreme.Mathematics.Generic {

	/// <summary>
	/// Provides methods to manage the implementation of the core methods for a specific
	/// numeric type.
	/// </summary>
	/// <typeparam name="T">Numeric type for which the implementation is used.</typeparam>
	public static class CoreImplementations<T> {

		static bool autoLoadNativeProviders;
		static string nativeProviderPath;
		static string nativeProviderBaseName;

		/// <summary>
		/// The defaults are set first and the flag is tested right after, so setting
		/// AutoLoadNativeProviders only has an effect if it happens before this constructor runs.
		/// Because the class is generic, this runs once per numeric type T.
		/// </summary>
		static CoreImplementations() {
			autoLoadNativeProviders = true;
			nativeProviderPath = string.Empty;
			nativeProviderBaseName = "Extreme.Numerics.Net40.{0}.Parallel";
			if (autoLoadNativeProviders) {
				ProviderManager.LoadNativeLibraries();
				// The name passed here depends on T; for any T other than double or float it is
				// the empty string.
				ProviderManager.LoadLibrariesFromDirectory(GetDefaultProviderName());
			}
		}

		/// <summary>
		/// Returns the library name pattern for T, where {0} is a placeholder filled in by format;
		/// double and float have their own names.
		/// </summary>
		private static string GetDefaultProviderName() {
			if (typeof(T) == typeof(double))
				return "Extreme.Numerics.Net40.{0}.Parallel";
			if (typeof(T) == typeof(float))
				return "Extreme.Numerics.SinglePrecision.Net40.{0}.Parallel";
			return string.Empty;
		}

		/// <summary>
		/// Gets or sets a value indicating whether native implementation providers are automatically
		/// loaded when this class is initialized the first time.
		/// </summary>
		/// <value><c>true</c> if implementation providers are automatically loaded;
		/// otherwise, <c>false</c>.</value>
		public static bool AutoLoadNativeProviders {
			get { return autoLoadNativeProviders; }
			set { autoLoadNativeProviders = value; }
		}

		/// <summary>
		/// Gets or sets the path used to search for native implementation providers.
		/// </summary>
		/// <value>Path for native implementation providers.</value>
		public static string NativeProviderPath {
			get { return nativeProviderPath; }
			set { nativeProviderPath = value; }
		}

		/// <summary>
		/// Gets or sets the base name pattern for implementation provider libraries.
		/// </summary>
		/// <value>Base name pattern for native implementation providers.</value>
		public static string NativeProviderBaseName {
			get { return nativeProviderBaseName; }
			set { nativeProviderBaseName = value; }
		}
		/// <summary>
		/// Gets or sets the <see cref="LinearAlgebraOperations&lt;T,TComplex&gt;"/> for the selected data type.
		/// </summary>
		/// <value>The current provider for linear algebra operations.</value>
		public static LinearAlgebraOperations<T, Complex<T>> Blas {
			get { return ImplementationManager<LinearAlgebraOperations<T, Complex<T>>>.Current; }
			set { ImplementationManager<LinearAlgebraOperations<T, Complex<T>>>.Current = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="ILinearAlgebraOperations&lt;T&gt;"/> implementation
		/// for the selected type.
		/// </summary>
		/// <value>The current linear algebra operations provider.</value>
		public static ILinearAlgebraOperations<T> LinearAlgebra {
			get { return ImplementationManager<ILinearAlgebraOperations<T>>.Current; }
			set { ImplementationManager<ILinearAlgebraOperations<T>>.Current = value; }
		}

		/// <summary>
		/// Gets or sets the current matrix decomposition provider for the selected type.
		/// </summary>
		/// <value>The current decomposition provider.</value>
		public static DecompositionOperations<T, Complex<T>> Decompositions {
			get { return ImplementationManager<DecompositionOperations<T, Complex<T>>>.Current; }
			set { ImplementationManager<DecompositionOperations<T, Complex<T>>>.Current = value; }
		}

		/// <summary>
		/// Gets or sets the sparse matrix operations provider implementation for the selected type.
		/// </summary>
		/// <remarks>
		/// This provider is used for sparse matrix operations such as multiplication,
		/// addition, and subtraction.
		/// </remarks>
		/// <value>The current sparse linear operations provider.</value>
		public static ISparseLinearAlgebraOperations<T> SparseBlas {
			get { return ImplementationManager<ISparseLinearAlgebraOperations<T>>.Current; }
			set { ImplementationManager<ISparseLinearAlgebraOperations<T>>.Current = value; }
		}

		/// <summary>
		/// Gets or sets the current FFT implementation provider for the selected type.
		/// </summary>
		/// <value>The current FFT provider.</value>
		public static FftProvider<T> Fft {
			get { return ImplementationManager<FftProvider<T>>.Current; }
			set { ImplementationManager<FftProvider<T>>.Current = value; }
		}

		/// <summary>
		/// Provides access to the current <see cref="IVectorFunctions&lt;T&gt;"/> implementation,
		/// which handles unary and binary array operations.
		/// </summary>
		/// <value>The current array functions provider.</value>
		public static IVectorFunctions<T> VectorFunctions {
			get { return ImplementationManager<IVectorFunctions<T>>.Current; }
			set { ImplementationManager<IVectorFunctions<T>>.Current = value; }
		}

		/// <summary>
		/// Sets all providers to the managed implementation.
		/// </summary>
		public static void UseManaged() {
			// The managed switch covers the slots behind each of the provider properties.
			ImplementationManager<LinearAlgebraOperations<T, Complex<T>>>.UseManaged();
			ImplementationManager<ILinearAlgebraOperations<T>>.UseManaged();
			ImplementationManager<DecompositionOperations<T, Complex<T>>>.UseManaged();
			ImplementationManager<ISparseLinearAlgebraOperations<T>>.UseManaged();
			ImplementationManager<FftProvider<T>>.UseManaged();
			ImplementationManager<IVectorFunctions<T>>.UseManaged();
		}

		/// <summary>
		/// Sets all providers to the specified implementation.
		/// </summary>
		/// <param name="provider">The implementation provider for the current numeric type.</param>
		public static void UseProvider(CoreProvider<T> provider) {
			// Each slot is replaced only when the provider supplies a non-null part, so a partial
			// provider keeps the current implementation for the parts it leaves null. A null
			// provider itself throws.
			var lao = provider.LinearAlgebraOperations;
			Blas = lao ?? Blas;
			LinearAlgebra = (lao as ILinearAlgebraOperations<T>) ?? LinearAlgebra;
			Decompositions = provider.DecompositionOperations ?? Decompositions;
			// The sparse slot is set through the SparseBlas property; the provider's implementations
			// also implement the interfaces behind LinearAlgebra and SparseBlas.
			SparseBlas = (provider.SparseBlas as ISparseLinearAlgebraOperations<T>) ?? SparseBlas;
			Fft = provider.Fft ?? Fft;
			VectorFunctions = provider.ArrayFunctions ?? VectorFunctions;
		}

		/// <summary>
		/// Sets all providers to the native implementation.
		/// </summary>
		public static void UseNative() {
			ImplementationManager<LinearAlgebraOperations<T, Complex<T>>>.UseNative();
			ImplementationManager<ILinearAlgebraOperations<T>>.UseNative();
			ImplementationManager<DecompositionOperations<T, Complex<T>>>.UseNative();
			ImplementationManager<ISparseLinearAlgebraOperations<T>>.UseNative();
			ImplementationManager<FftProvider<T>>.UseNative();
			ImplementationManager<IVectorFunctions<T>>.UseNative();
		}

		/// <summary>
		/// Sets the provider by searching for a provider in an assembly.
		/// </summary>
		/// <param name="assembly">The assembly to search.</param>
		public static void UseFromAssembly(System.Reflection.Assembly assembly) {
			CoreProvider<T> provider = null;
			var types = assembly.GetExportedTypes();
			// Every exported subclass of CoreProvider<T> is instantiated, and the last one found
			// wins. Each needs a public parameterless constructor, and if none is found a null
			// provider reaches UseProvider.
			foreach (var type in types) {
				if (type.IsSubclassOf(typeof(CoreProvider<T>)))
					provider = (CoreProvider<T>)type.GetConstructor(Type.EmptyTypes).Invoke(null);
			}
			UseProvider(provider);
		}
	}

	/// <summary>
	/// A base class for provider implementations. An implementation must implement
	/// all abstract methods but may override virtual and non-virtual methods as needed.
	/// </summary>
	/// <typeparam name="T">The type of the implementation's domain, usually a
	/// <see cref="double"/> or <see cref="float"/>.</typeparam>
	public abstract class CoreProvider<T> : ImplementationProvider, IParallelized {

		int degreeOfParallelism;

		private bool hasSharedDegreeOfParallelism;
		
		private ParallelOptions parallelOptions;

		/// <summary>
		/// Gets the <see cref="LinearAlgebraOperations&lt;T,TComplex&gt;"/> provider implementation.
		/// </summary>
		/// <value>The provider for linear algebra scalar operations.</value>
		public abstract LinearAlgebraOperations<T, Complex<T>> LinearAlgebraOperations { get; }

		/// <summary>
		/// Gets the <see cref="DecompositionOperations&lt;T,TComplex&gt;"/> provider implementation.
		/// </summary>
		/// <value>The decomposition provider.</value>
		public abstract DecompositionOperations<T, Complex<T>> DecompositionOperations { get; }

		/// <summary>
		/// Gets the <see cref="SparseLinearAlgebraOperations&lt;T,TComplex&gt;"/> provider implementation.
		/// </summary>
		/// <value>The provider for sparse linear algebra scalar operations.</value>
		public abstract SparseLinearAlgebraOperations<T, Complex<T>> SparseBlas { get; }

		/// <summary>
		/// Gets the <see cref="FftProvider&lt;T&gt;"/> provider implementation.
		/// </summary>
		/// <value>The provider for for FFT operations.</value>
		public abstract FftProvider<T> Fft { get; }

		/// <summary>
		/// Gets the <see cref="IVectorFunctions&lt;T&gt;"/> implementation, to perform 
		/// linear algebra operations on vectors.
		/// </summary>
		/// <value>The vector functions provider.</value>
		public abstract IVectorFunctions<T> ArrayFunctions { get; }

		protected CoreProvider() {
			// Each instance has its own ParallelOptions, so MaxDegreeOfParallelism set on one
			// provider does not change another; the options default to no limit, a value of -1.
			parallelOptions = new ParallelOptions();
		}

		/// <summary>
		/// Gets or sets the maximum degree of parallelism that this instance should use in
		/// parallelized calculations.
		/// </summary>
		public int MaxDegreeOfParallelism {
			get {
				return parallelOptions.MaxDegreeOfParallelism;
			}
			set {
				// ParallelOptions rejects 0 and any value below -1 with an
				// ArgumentOutOfRangeException.
				parallelOptions.MaxDegreeOfParallelism = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the degree of parallelism is shared among instances.
		/// </summary>
		public virtual bool HasSharedDegreeOfParallelism {
			// The base always reports true, whatever is stored in the per-instance options.
			get {
				return true;
			}
		}

		/// <summary>
		/// Gets the <see cref="ParallelOptions"/> object that specifies how parallelized
		/// operations should be performed.
		/// </summary>
		protected ParallelOptions ParallelOptions {
			get { return parallelOptions; }
		}
	}
}
