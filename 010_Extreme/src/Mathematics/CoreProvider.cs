using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.SignalProcessing;
using System.Threading.Tasks;

namespace Extreme.Mathematics
{
    /// <summary>
    ///	Serves as the base class for providers of T-typed math and linear algebra implementations.
    /// </summary>
    /// <typeparam name="T">The element type supported by this implementation.</typeparam>
    /// <remarks>
    /// <para>Use the <see cref="MaxDegreeOfParallelism"/>
    /// property to change the degree of parallelism used by a specific provider instance.
    /// </para>
    /// </remarks>
    public abstract class CoreProvider<T> : ImplementationProvider, IParallelized
    {
        int maxDegreeOfParallelism;
        bool options;
        ParallelOptions parallelOptions;

        #region Public abstract properties

        /// <summary>
        /// Gets the linear algebra operations provider.
        /// </summary>
        /// <value>The linear algebra operations provider.</value>
        public abstract LinearAlgebraOperations<T> LinearAlgebraOperations
        {
            get;
        }

        /// <summary>
        /// Gets the decomposition operations provider.
        /// </summary>
        /// <value>The matrix and vector decomposition operations provider.</value>
        public abstract DecompositionOperations<T> DecompositionOperations
        {
            get;
        }

        /// <summary>
        /// Gets the sparse linear algebra operations provider.
        /// </summary>
        /// <value>The sparse linear algebra operations provider.</value>
        public abstract SparseLinearAlgebraOperations<T> SparseLinearAlgebra
        {
            get;
        }

        /// <summary>
        /// Gets the FFT algorithm implementation provider.
        /// </summary>
        /// <value>The FFT algorithm provider.</value>
        public abstract FftProvider<T> Fft
        {
            get;
        }

        /// <summary>
        /// Gets the vector function provider.
        /// </summary>
        /// <value>The vector function provider.</value>
        public abstract IVectorFunctions<T> ArrayFunctions
        {
            get;
        }

        /// <summary>
        /// Gets the complex vector function provider.
        /// </summary>
        /// <value>The complex array functions.</value>
        public abstract IVectorFunctions<Complex<T>> ComplexArrayFunctions
        {
            get;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the provider.
        /// </summary>
        protected CoreProvider()
        {
            // This is created once per instance so that MaxDegreeOfParallelism and the
            // ParallelOptions property can read it without a null check.
            parallelOptions = new ParallelOptions();
        }
        #endregion

        #region Public properties
        /// <inheritdoc />
        public int MaxDegreeOfParallelism
        {
            get
            {
                // The default is -1, which places no limit on the number of concurrent operations.
                return parallelOptions.MaxDegreeOfParallelism;
            }
            set
            {
                // ParallelOptions throws ArgumentOutOfRangeException for zero or any value below
                // -1. A value of -1 removes the limit.
                parallelOptions.MaxDegreeOfParallelism = value;
            }
        }

        /// <inheritdoc />
        public virtual bool HasSharedDegreeOfParallelism
        {
            get
            {
                // Derived providers may override this when their degree of parallelism is not
                // shared.
                return true;
            }
        }

        /// <summary>
        /// Gets the parallel options used by this provider.
        /// </summary>
        protected ParallelOptions ParallelOptions
        {
            get
            {
                // The same instance is returned every time, so a later change to
                // MaxDegreeOfParallelism also applies to any loop that is handed this object.
                return parallelOptions;
            }
        }
        #endregion
    }
}
