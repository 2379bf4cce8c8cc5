namespace Extreme.Mathematics
{
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using System;
    using Extreme.Providers;

    /// <summary>
    /// CoreProvider is the class that estalishes the interface between the high-level operations and the
    /// actual implementation of the numerics code.  It maintains articular implementations for each specific
    /// data type and also enables parallelization of the numerics methods.
    /// </summary>
    public class GenericCoreProvider<T> : CoreProvider<T>, IParallelized
    {
        #region Private fields

        LinearAlgebraOperations<T> linearAlgebraOperations;

        private DecompositionOperations<T> decompositionOperations;

        private IVectorFunctions<T> arrayFunctions;

        private IVectorFunctions<Complex<T>> complexArrayFunctions;

        private SparseLinearAlgebraOperations<T> sparseLinearAlgebra;

        private CoreProvider<T> baseProvider;

        #endregion // Private fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of CoreProvider with non-parallelized code.
        /// </summary>
        public GenericCoreProvider()
            : this(-1)
        { }

        internal GenericCoreProvider(int maxDegreeOfParallelism)
        {
            // -1 is the value the public constructor passes, meaning non-parallelized or
            // system-determined concurrency.
            this.MaxDegreeOfParallelism = maxDegreeOfParallelism;
            this.arrayFunctions = new ManagedArrayFunctions<T>(false);
            this.complexArrayFunctions = new ManagedArrayFunctions<Complex<T>>(false);
            // Element types built on Complex<> stop here, so their linear algebra, decomposition
            // and sparse operations stay null; only the two array function sets are available for
            // them.
            if (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(Complex<>))
            {
                return;
            }
            this.linearAlgebraOperations = new GenericLinearAlgebraOperations<T>();
            this.decompositionOperations = new GenericDecompositionOperations<T>(maxDegreeOfParallelism);
            this.sparseLinearAlgebra = new GenericSparseLinearAlgebraOperations<T>();
        }

        /// <summary>
        /// Slot 0 holds the -1 (system-determined) provider and slots 1..ProcessorCount hold
        /// explicit degrees. On an 8-core machine the array has 9 slots, and any request of 8 or
        /// more maps to slot 8.
        /// </summary>
        private static GenericCoreProvider<T>[] providerInstances = new GenericCoreProvider<T>[1 + System.Environment.ProcessorCount];

        /// <summary>
        /// Returns a provider that is the same type as the current one but has the specified MaxDegreeOfParallelism.
        /// </summary>
        /// <param name="maxDegreeOfParallelism">
        /// Maximum number of concurrent operations.  -1 indicates system-determined concurrency; any other value must be positive.
        /// </param>
        /// <returns>
        /// A provider that uses the specified degree of parallelism.
        /// </returns>
        /// <remarks>
        /// No more than one instance will be created for each MaxDegreeOfParallelism value. Values that are
        /// at least the number of slots share a single instance.
        /// </remarks>
        public GenericCoreProvider<T> WithMaxDegreeOfParallelism(int maxDegreeOfParallelism)
        {
            int index = -1;
            if (maxDegreeOfParallelism == -1)
            {
                index = 0;
            }
            else if (maxDegreeOfParallelism >= providerInstances.Length)
            {
                // Every value at or above the last slot shares that slot, so the provider cached
                // there keeps whichever degree first created it.
                index = providerInstances.Length - 1;
            }
            else if (maxDegreeOfParallelism > 0)
            {
                index = maxDegreeOfParallelism;
            }
            // Zero and negative values other than -1 leave index at -1 and are rejected here.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(maxDegreeOfParallelism));
            }
            var res = providerInstances[index];
            if (res == null)
            {
                // Racing callers may each construct a provider, but only the first one stored
                // wins. The slot is then re-read so every caller returns that same shared
                // instance.
                var result = System.Threading.Interlocked.CompareExchange(
                    ref providerInstances[index], new GenericCoreProvider<T>(maxDegreeOfParallelism), null);
                res = providerInstances[index];
            }
            return res;
        }

        internal CoreProvider<T> BaseProvider
        {
            get => this.baseProvider;
            set => this.baseProvider = value;
        }
        #endregion // Constructors

        #region Public properties

        /// <summary>
        /// Gets the object that can perform mathematical operations for the specified element type.
        /// </summary>
        /// <returns>An object of type CoreProvider.</returns>
        public override LinearAlgebraOperations<T> LinearAlgebraOperations => linearAlgebraOperations;

        public override DecompositionOperations<T> DecompositionOperations => decompositionOperations;

        public override SparseLinearAlgebraOperations<T> SparseLinearAlgebra => this.sparseLinearAlgebra;

        /// <summary>
        /// No FFT implementation is supplied for generic element types.
        /// </summary>
        public override Extreme.Mathematics.SignalProcessing.FftOperations<T> Fft => null;

        public override IVectorFunctions<T> ArrayFunctions => this.arrayFunctions;

        public override IVectorFunctions<Complex<T>> ComplexArrayFunctions => this.complexArrayFunctions;

        /// <summary>
        /// Each cached instance carries its own degree of parallelism instead of sharing one.
        /// </summary>
        public override bool HasSharedDegreeOfParallelism => false;

        #endregion // Public properties
    }
}
