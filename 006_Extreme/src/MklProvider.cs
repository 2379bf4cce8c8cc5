namespace Extreme {
	using System;
	using Extreme.Mathematics;
	using Extreme.Mathematics.LinearAlgebra.Implementation;
	using Extreme.Mathematics.SignalProcessing;
	using Extreme.Providers.InteropServices;
	using Extreme.Providers;
	using Extreme.Providers.Mkl;

    /// <summary>
    /// Provides numerical operations based on the Intel Math Kernel Library.
    /// </summary>
    internal class MklProvider : Extreme.Providers.MklProvider {

        /// <summary>
        /// The linear algebra operations based on the Intel Math Kernel Library.
        /// </summary>
        private readonly LinearAlgebraOperations<double> mOperations =
            new MklLinearAlgebraOperations();

        /// <summary>
        /// The decomposition operations based on the Intel Math Kernel Library.
        /// </summary>
        private readonly DecompositionOperations<double> mDecompositionOperations =
            new MklDecompositionOperations();

        /// <summary>
        /// The sparse linear algebra operations based on the Intel Math Kernel Library.
        /// </summary>
        private readonly SparseLinearAlgebraOperations<double> mSparseLinearAlgebraOperations =
            new MklSparseLinearAlgebraOperations();

        /// <summary>
        /// The FFT operations based on the Intel Math Kernel Library.
        /// </summary>
        private readonly FftOperations<double> mFftOperations = new MklFftOperations();

        /// <summary>
        /// The real array functions based on the Intel Math Kernel Library.
        /// </summary>
        private readonly IVectorFunctions<double> mArrayFunctions = new MklArrayFunctions();

        /// <summary>
        /// The complex array functions based on the Intel Math Kernel Library.
        /// </summary>
        private readonly IVectorFunctions<Complex<double>> mComplexArrayFunctions = new MklComplexArrayFunctions();

		/// <summary>
		/// Initializes a new instance of the <see cref="MklProvider"/> class which uses the MKL
		/// libraries found in the path environment variable.
		/// </summary>
		public MklProvider() : base() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MklProvider"/> class using the specified parameter
		/// as the path to the MKL libraries.
		/// </summary>
		/// <param name="mklPath">
		/// The file path of the folder that contains the MKL libraries.
		/// </param>
		public MklProvider(string mklPath) : base() {
			// Only this constructor loads the native wrapper, from the given folder. The
			// parameterless constructor leaves the library to be found on the search path when it
			// is first called.
			RuntimeServices.LoadLibrary("Extreme.Numerics.Native.Mkl.dll", mklPath);
		}

        /// <summary>
        /// Implements the <see cref="ILinearAlgebraProvider{T}.LinearAlgebraOperations"/> property.
        /// </summary>
        /// <remarks>
        /// Uses an optimized set of operations based on the Intel Math Kernel Library.
        /// </remarks>
        public override Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> LinearAlgebraOperations {
            // The same instance is returned on every call. Each provider creates its own set of
            // operation objects once, in its field initializers.
            get { return mOperations; }
        }
        /// <summary>
        /// Implements the <see cref="ILinearAlgebraProvider{T}.DecompositionOperations"/> property.
        /// </summary>
        /// <remarks>
        /// Uses an optimized set of operations based on the Intel Math Kernel Library.
        /// </remarks>
        public override DecompositionOperations<double> DecompositionOperations {
            // Returns the instance created with this provider, so repeated calls share one object.
            get { return mDecompositionOperations; }
        }
        /// <summary>
        /// Implements the <see cref="ILinearAlgebraProvider{T}.SparseLinearAlgebra"/> property.
        /// </summary>
        /// <remarks>
        /// Uses an optimized set of operations based on the Intel Math Kernel Library.
        /// </remarks>
        public override SparseLinearAlgebraOperations<double> SparseLinearAlgebra {
            // Returns the instance created with this provider, so repeated calls share one object.
            get { return mSparseLinearAlgebraOperations; }
        }

        /// <summary>
        /// Implements the <see cref="ISignalProcessingProvider{T}.Fft"/> property.
        /// </summary>
        /// <remarks>
        /// Uses an optimized set of operations based on the Intel Math Kernel Library.
        /// </remarks>
        public override FftOperations<double> Fft {
            // Returns the instance created with this provider, so repeated calls share one object.
            get { return mFftOperations; }
        }

        /// <summary>
        /// Implements the
        /// <see cref="IStandardMathVectorProvider&lt;T>.ArrayFunctions">
        /// ArrayFunctions property</see>.
        /// </summary>
        /// <returns>An instance of the <see cref="MklArrayFunctions"/> class.</returns>
        public override IVectorFunctions<double> ArrayFunctions {
            // Returns the instance created with this provider, so repeated calls share one object.
            get { return mArrayFunctions; }
        }

        /// <summary>
        /// Implements the
        /// <see cref="IStandardMathVectorProvider&lt;T>.ComplexArrayFunctions">
        /// ComplexArrayFunctions property</see>.
        /// </summary>
        /// <returns>
        /// An instance of the <see cref="MklComplexArrayFunctions"/> class.
        /// </returns>
        public override IVectorFunctions<Complex<double>> ComplexArrayFunctions {
            // Returns the instance created with this provider, so repeated calls share one object.
            get { return mComplexArrayFunctions; }
        }

		/// <summary>
		/// Returns a name by which this provider can be identified.
		/// </summary>
		/// <returns>
		/// A string containing the result of calling <see cref="MklRuntime.GetMklVersionStringManaged"/>.
		/// </returns>
		public override string ToString() {
			// The provider name comes straight from the native runtime. The operation classes
			// return the same string for their Name, so all of them report one identity.
			return MklRuntime.GetMklVersionStringManaged();
		}

		/// <summary>
		/// Gets the version of the Intel Math Kernel Library.
		/// </summary>
		/// <value>
		/// A <see cref="string"/> containing the result of calling <see cref="MklRuntime.GetMklVersion"/>.
		/// </value>
		public override string MklVersion {
			// This is read from the native runtime on each access and is not cached.
			get { return MklRuntime.GetMklVersion(); }
		}

		/// <summary>
		/// Gets or sets the provider's reproducibility behavior.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This property determines whether the provider guarantees numerical reproducibility.
		/// There are two kinds of reproducibility that pertain to MKL:
		/// </para>
		/// <list type="number">
		/// <item>The MKL provider can guarantee the reproducibility of results across different runs on the same
		/// machine and Intel processor combination. This kind of reproducibility must be enabled,
		/// and results in reduced performance, especially on large memory thread systems.
		/// </item>
		/// <item>
		/// The provider can guarantee the reproducibility of results on different machines.
		/// This kind of reproducibility is undermined by the use of the streaming SIMD instructions (SSE)
		/// that are used on the newest processors. This kind of reproducibility is guaranteed by default, but it
		/// can be forcibly turned off.
		/// </item>
		/// </list>
		/// </remarks>
		public override ConditionalNumericalReproducibility ConditionalNumericalReproducibility {
			get {
				// The setting lives on the static MklRuntime and is not per instance. Every
				// provider and operation object that goes through MklRuntime sees the same value.
				return MklRuntime.ConditionalNumericalReproducibility;
			}
			set {
				// Changing this affects every user of MklRuntime in the process, not only this
				// provider.
				MklRuntime.ConditionalNumericalReproducibility = value;
			}
		}
	}
}
