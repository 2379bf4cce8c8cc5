using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Implementation;
using Extreme.Mathematics.Generic.LinearAlgebra.Implementation;
using Extreme.Mathematics.Generic.SignalProcessing;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Provides implementations for primitive functions on numeric types by
    /// calling corresponding functions in managed code.
    /// </summary>
    /// <seealso cref="BlasProvider"/>
    public class ManagedCoreProvider<T> : 
        CoreProvider<T>, IParallelized
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedCoreProvider"/> class.
        /// </summary>
        public ManagedCoreProvider()
            : this(-1)
        {
        }

        /// <summary>
        /// Any value is stored unchecked here; range checking is done only by
        /// WithMaxDegreeOfParallelism, which passes either -1 or a value from 1 to the processor
        /// count.
        /// </summary>
        internal ManagedCoreProvider(int maxDegreeOfParallelism)
        {
             // This value is fixed for the life of the instance, because the
             // MaxDegreeOfParallelism setter always throws. The lapack instance below also
             // receives it.
             this.maxDegreeOfParallelism = maxDegreeOfParallelism;

            // Create the implementations
            arrayFunctions = new ManagedArrayFunctions<T>(/*isSharedDegreeOfParallelism*/ false);

            // No support for arbitrary precision.
            if (typeof(T).IsGenericType &&
                typeof(T).GetGenericTypeDefinition() == typeof(Complex<>))
                return; 

            // These are reached only when T is not Complex<>. For Complex<> element types, blas,
            // lapack and sparseBlas stay null, so the matching properties return null and
            // GetImplementationsOf yields nothing for them.
            blas = new GenericBlas<T>();
            lapack = new GenericLapack<T>(maxDegreeOfParallelism);
            sparseBlas = new GenericSparseLinearAlgebraOperations<T>();
        }

        #region Aggregation implementations
        /// <summary>
        /// Slot 0 holds the "auto" provider (-1), and slot k holds the provider limited to k cores.
        /// On an 8-core machine the array has 9 slots, so requests of 9 or more share slot 0.
        /// </summary>
        private static ManagedCoreProvider<T>[] parallelProviderCache =
            new ManagedCoreProvider<T>[1 + Environment.ProcessorCount];

        /// <summary>
        /// Returns the core provider with the given <see cref="MaxDegreeOfParallelism"/>.
        /// </summary>
        /// <param name="maxDegreeOfParallelism">The desired degree of parallelism.</param>
        /// <returns>
        /// A core provider with the given <see cref="MaxDegreeOfParallelism"/>.
        /// </returns>
        public ManagedCoreProvider<T> WithMaxDegreeOfParallelism(int maxDegreeOfParallelism)
        {
            // Figure out index into cache. Subtlety: -1 processor is taken by 'auto',
            // anything beyond the number of processors is also -1.
            int index = -1;
            // -1 and anything at or above the array length both map to slot 0. The second case
            // also rewrites the value to -1, so the cached instance reports -1 rather than the
            // oversized request.
            if (maxDegreeOfParallelism == -1)
                index = 0;
            else if (maxDegreeOfParallelism >= parallelProviderCache.Length)
            {
                index = 0;
                maxDegreeOfParallelism = -1;
            }
            else if (maxDegreeOfParallelism > 0)
                index = maxDegreeOfParallelism;

            // Zero, and negative values other than -1, leave index at -1 and are rejected here.
            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(maxDegreeOfParallelism));

            // This lazy fill can run on several threads at once. CompareExchange stores only the
            // first instance; any losing thread's new provider is dropped, and every caller reads
            // back the stored one.
            ManagedCoreProvider<T> provider = parallelProviderCache[index];
            if (provider == null)
            {
                Interlocked.CompareExchange(ref parallelProviderCache[index],
                    new ManagedCoreProvider<T>(maxDegreeOfParallelism), null);
                // The slot is read again instead of using the local new instance, so that all
                // threads return the same cached object.
                provider = parallelProviderCache[index];
            }
            return provider;
        }
        #endregion

        /// <summary>
        /// The getter and setter only store and return this value. The Debug.Assert rejects null
        /// only in debug builds; release builds accept null.
        /// </summary>
        private CoreProvider<T> successor;
        /// <summary>
        /// Gets or sets the provider that follows 
        /// this one if all else fails.
        /// </summary>
        internal CoreProvider<T> Successor
        {
            get { return successor; }
            set
            {
                System.Diagnostics.Debug.Assert(!object.ReferenceEquals(value, null));
                successor = value;
            }
        }

        #region Implementation of existing functions
        #region IBlas properties and methods
        private GenericBlas<T> blas;
        /// <summary>
        /// Gets the set of Basic Linear Algebra Operations
        /// for the type <typeparamref name="T"/>.
        /// </summary>
        /// <value>An object that implements the 
        /// <see cref="ILinearAlgebraOperations{T}"/> interface.</value>
        /// <seealso href="index.html?!:Extreme.Mathematics.Generic.CoreProvider.LinAlgContrib.html">How to: Contribute a linear algebra provider</seealso>
        public override LinearAlgebraOperations<T, Complex<T>> LinearAlgebraOperations
        {
            get { return blas; }
        }

        private GenericLapack<T> lapack;
        /// <summary>
        /// Gets the matrix decomposition algorithm provider
        /// for the type <typeparamref name="T"/>.
        /// </summary>
        /// <value>An object that implements the 
        /// <see cref="IDecompositionAlgorithmProvider{T}"/> interface.</value>
        /// <seealso href="index.html?!:Extreme.Mathematics.Generic.CoreProvider.LinAlgContrib.html">How to: Contribute a linear algebra provider</seealso>
        public override DecompositionOperations<T, Complex<T>> DecompositionOperations
        {
            get { return lapack; }
        }

        private SparseLinearAlgebraOperations<T, Complex<T>> sparseBlas;
        /// <summary>
        /// Returns an implementation of <see cref="ISparseLinearAlgebraOperations{T}"/>
        /// for the type <typeparamref name="T"/>.
        /// </summary>
        public override SparseLinearAlgebraOperations<T, Complex<T>> SparseBlas
        {
            get { return sparseBlas; }
        }

        /// <summary>
        /// Gets the FFT provider for the type <typeparamref name="T"/>.
        /// </summary>
        /// <value>An object that implements the 
        /// <see cref="IFftProvider{T}"/> interface.</value>
        /// <remarks>
        /// <para>No single provider currently handles both Fft and BLAS.
        /// </para>
        /// </remarks>
        public override FftProvider<T> Fft
        {
            // There is no FFT support in this provider, so callers must handle a null result.
            get { return null; }
        }

        #region IArray functions
        private IVectorFunctions<T> arrayFunctions;
        /// <summary>
        /// Gets the Array Functions provider
        /// for the type <typeparamref name="T"/>.
        /// </summary>
        /// <value>An object that implements the 
        /// <see cref="IArrayFunctions{T}"/> interface.</value>
        /// <seealso href="index.html?!:Extreme.Mathematics.Generic.CoreProvider.LinAlgContrib.html">How to: Contribute a linear algebra provider</seealso>
        public override IVectorFunctions<T> ArrayFunctions
        {
            get { return arrayFunctions; }
        }
        #endregion
        #endregion

        #region IParallelized Members
        /// <summary>
        /// This may hold -1, meaning the automatic setting, and never 0. It is set only in the
        /// constructor.
        /// </summary>
        private int maxDegreeOfParallelism;
        /// <summary>
        /// Gets or sets the maximum number of cores to use for 
        /// the operations for this type.
        /// </summary>
        /// <value>
        /// This provider ignores this setting. All functions execute on a single thread.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// Attempt to change the value of the <see 
        /// cref="ManagedDoubleProvider.MaxDegreeOfParallelism"/> property.
        /// </exception>
        public int MaxDegreeOfParallelism
        {
            get { return maxDegreeOfParallelism; }
            // The value is fixed when the instance is created. A different setting is obtained
            // through WithMaxDegreeOfParallelism, which returns a separate cached instance.
            set { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Indicates whether this provider uses a setting
        /// shared by all others.
        /// </summary>
        /// <value>If <c>true</c>, the maximum degree of parallelism
        /// is shared by other providers, and cannot be changed.
        /// If <c>false</c>, the maximum degree of parallelism is specific to
        /// this provider. This provider cannot be changed.</value>
        public override bool HasSharedDegreeOfParallelism
        {
            get { return false; }
        }
        #endregion
        #endregion // Implementation of existing functions

        #region Implementation of contracts
        /// <summary>
        /// Returns an enumerable collection of all implementations of
        /// the contract <typeparamref name="TContract"/>.
        /// </summary>
        /// <typeparam name="TContract">The Contract you are looking for.</typeparam>
        /// <returns>An enumerable collection of objects that implement the
        /// Contract <typeparamref name="TContract"/>.</returns>
        /// <seealso href="index.html?!:Extreme.Mathematics.Generic.CoreProvider.Contracts.html">How to: Contribute functionality on core types</seealso>
        public IEnumerable<TContract> GetImplementationsOf<TContract>()
        {
            // For each of these items, 
            // we can just return the implementation as is.
            if (blas != null && blas.GetType().IsSubclassOf(typeof(TContract)))
                yield return (TContract)(object)blas;
            // IsSubclassOf above matches base classes only, never interfaces. The
            // ILinearAlgebraOperations interfaces are therefore tested by exact type here.
            if (typeof(TContract) == typeof(ILinearAlgebraOperations<T>) && blas != null)
                yield return (TContract)(object)blas;
            if (typeof(TContract) == typeof(ILinearAlgebraOperations<Complex<T>>) && blas != null)
                yield return (TContract)(object)blas;
            // lapack is matched by base class only, so asking for an interface it implements
            // yields nothing here.
            if (lapack != null && lapack.GetType().IsSubclassOf(typeof(TContract)))
                yield return (TContract)(object)lapack;
            // arrayFunctions is matched against its interfaces only, unlike the base-class tests
            // used for blas and lapack.
            if (this.arrayFunctions != null &&
                this.arrayFunctions.GetType().GetInterfaces().Contains(typeof(TContract)))
                yield return (TContract)(object)this.arrayFunctions;
            // sparseBlas is offered only for these two exact interface types, never by base class.
            if (typeof(TContract) == typeof(ISparseLinearAlgebraOperations<T>) && sparseBlas != null)
                yield return (TContract)(object)sparseBlas;
            if (typeof(TContract) == typeof(ISparseLinearAlgebraOperations<Complex<T>>) && sparseBlas != null)
                yield return (TContract)(object)sparseBlas;
        }
        #endregion
    }
}
