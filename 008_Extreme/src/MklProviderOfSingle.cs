using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Providers;
using Extreme.Providers.InteropServices;
using Extreme.Providers.Mkl;

namespace Extreme
{
    /// <summary>
    /// Provides a wrapper for the Intel Math Kernel Library (MKL).
    /// </summary>
    internal class MklProviderOfSingle : Providers.MklProviderOfSingle
    {
        /// <summary>
        /// The linear algebra operations that include the BLAS routines.
        /// </summary>
        readonly LinearAlgebraOperations<float> linearAlgebraOperations = new MultithreadedLinearAlgebraOperationsOfSingle();

        /// <summary>
        /// The matrix decomposition operations.
        /// </summary>
        readonly DecompositionOperations<float> decompositionOperations = new MklDecompositionOperationsOfSingle();

        /// <summary>
        /// The operations that apply to sparse linear systems.
        /// </summary>
        readonly SparseLinearAlgebraOperations<float> sparseOperations = new MklSparseLinearAlgebraOperationsOfSingle();

        /// <summary>
        /// The class that implements fourier transforms.
        /// </summary>
        readonly FftOperations<float> fft = new MklFourierOperationsOfSingle();

        /// <summary>
        /// The class that provides array methods.
        /// </summary>
        readonly IVectorFunctions<float> arrayFunctions = new MklArrayFunctionsOfSingle();

        /// <summary>
        /// The class that provides array methods.
        /// </summary>
        readonly IVectorFunctions<Complex<float>> complexArrayFunctions = new MklComplexArrayFunctionsOfSingle();

        /// <summary>
        /// Initializes a new instance of the <see cref="MklProviderOfSingle"/> class.
        /// </summary>
        public MklProviderOfSingle()
        {
        }

        /// <summary>
        /// Initializes the <see cref="MklProviderOfSingle"/> class.
        /// </summary>
        /// <param name="mklPath">
        /// The path to the directory that contains the MKL runtime.
        /// </param>
        public MklProviderOfSingle(String mklPath)
        {
            // Loads the native wrapper library from the given directory. Only this constructor
            // loads it, so the parameterless one relies on the library being loadable from the
            // default search path.
            RuntimeServices.LoadLibrary("Extreme.Numerics.Native.Mkl.dll", mklPath);
        }

        /// <summary>
        /// Gets a string representation of the class instance.
        /// </summary>
        public override string ToString()
        {
            // The display name comes from the native library rather than from a constant. The
            // library must therefore be loadable before this instance is printed.
            return Mkl.GetName();
        }

        /// <summary>
        /// Gets the version of the Intel Math Kernel Library (MKL) that is being used.
        /// </summary>
        public override String MklVersion
        {
            get
            {
                // The version is queried from the native runtime on every access and is not
                // cached.
                return Mkl.GetVersion();
            }
        }

        /// <summary>
        /// Enables or disables the concept of conditional numerical reproducibility.
        /// </summary>
        public override ConditionalNumericalReproducibility ConditionalNumericalReproducibility
        {
            get
            {
                // This setting is process-wide in the native library rather than per provider
                // instance. Reading it reflects changes made through any instance.
                return Mkl.ConditionalNumericalReproducibility;
            }
            set
            {
                // Setting this affects every caller of the native library in the process. It
                // should be set before numerical work starts so that results stay consistent
                // across a run.
                Mkl.ConditionalNumericalReproducibility = value;
            }
        }

        /// <summary>
        /// Gets the interface for linear algebra operations.
        /// </summary>
        /// <remarks>
        /// This property may return null if the provider does not implement linear algebra 
        /// operations.
        /// </remarks>
        public override LinearAlgebraOperations<float> LinearAlgebraOperations
        {
            get
            {
                // The field is always non-null here, even though the remarks allow a null return.
                return linearAlgebraOperations;
            }
        }
        /// <summary>
        /// Gets the interface for matrix decomposition operations.
        /// </summary>
        public override DecompositionOperations<float> DecompositionOperations
        {
            get
            {
                return decompositionOperations;
            }
        }

        /// <summary>
        /// Gets the interface for sparse linear algebra operations.
        /// </summary>
        public override SparseLinearAlgebraOperations<float> SparseLinearAlgebra
        {
            get
            {
                return sparseOperations;
            }
        }

        /// <summary>
        /// Gets the interface for Fourier transform operations.
        /// </summary>
        public override Extreme.Mathematics.SignalProcessing.FftOperations<float> Fft
        {
            get
            {
                return fft;
            }
        }

        /// <summary>
        /// Gets the interface for array operations.
        /// </summary>
        public override IVectorFunctions<float> ArrayFunctions
        {
            get
            {
                return arrayFunctions;
            }
        }

        /// <summary>
        /// Gets the interface for array operations.
        /// </summary>
        public override IVectorFunctions<Complex<float>> ComplexArrayFunctions
        {
            get
            {
                return complexArrayFunctions;
            }
        }

        /// <summary>
        /// Returns the mathematical operations of the specified type
        /// provided by this numerical provider.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<T>
            GetEnumerator<T>()
        {
            // Matching is by exact type equality, not assignability. A request for a base or
            // derived interface that is not listed here yields an empty sequence.
            if (
                typeof(T) ==
                typeof(Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float>) ||
                typeof(T) ==
                typeof(ILinearAlgebraOperations<float>) ||
                typeof(T) ==
                typeof(ILinearAlgebraOperations<Complex<float>>))
            {
                // The same single-precision instance is returned for both the real and the complex
                // linear algebra interfaces. It must implement both, or the cast throws
                // InvalidCastException when the iterator is enumerated.
                yield return (T)(object)linearAlgebraOperations;
            }
            else if (typeof(T) ==
                typeof(DecompositionOperations<float, Complex<float>>))
            {
                // Only the two-argument generic form of the decomposition interface is matched.
                // Asking for DecompositionOperations<float> alone returns nothing, although the
                // property of that type exists.
                yield return (T)(object)decompositionOperations;
            }
            else if (
                typeof(T) ==
                typeof(SparseLinearAlgebraOperations<float>) ||
                typeof(T) == typeof(ISparseLinearAlgebraOperations<float>) ||
                typeof(T) == typeof(ISparseLinearAlgebraOperations<Complex<float>>))
            {
                // As with linear algebra, one instance serves both the real and the complex sparse
                // interfaces.
                yield return (T)(object)sparseOperations;
            }
            else if (typeof(T) == typeof(IVectorFunctions<float>))
            {
                yield return (T)(object)arrayFunctions;
            }
            else if (typeof(T) == typeof(IVectorFunctions<Complex<float>>))
            {
                yield return (T)(object)complexArrayFunctions;
            }
            else if (typeof(T) == typeof(FftOperations<float>))
            {
                // Any type not matched above produces an empty sequence, never null and never an
                // exception.
                yield return (T)(object)fft;
            }
        }
    }
}
