/*
 * Supplies managed single-precision implementations of linear algebra, decompositions, sparse
 * operations, FFT and real and complex vector functions through the CoreProvider<float> interface.
 * The constructor builds one object of each kind, plus a second linear-algebra object for
 * non-parallel use, and the overriding properties hand them out. Setting ReferenceCoreProvider
 * passes another provider's parts into several of these objects. GetAllImplementations lists the
 * objects that match a requested type, and WithMaxDegreeOfParallelism returns ManagedCoreProvider
 * instances cached per degree in a static array.
 */
using System.Collections.Generic;
using System.Threading;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Providers;
using ComplexSingle = Extreme.Mathematics.Complex<float>;

namespace Extreme.Mathematics
{
	/// <summary>
	///  Provides the basic mathematical operations in the single precision
	///  domain.
	/// </summary>
	public class ManagedCoreProviderOfSingle : CoreProvider<float>, IParallelized
	{
		/// <summary>
		/// The parallel linear-algebra object; this is the one the LinearAlgebraOperations property
		/// returns.
		/// </summary>
		private ManagedLinearAlgebraOperationsOfSingle linearAlgebraOperations;
		private ManagedLinearAlgebraOperationsOfSingle nonparallelLinearAlgebraOperations;
		private ManagedLapackOfSingle lapackOperations;
		private ManagedSparseLinearAlgebraOperationsOfSingle sparseLinearAlgebraOperations;
		private ManagedFftProviderOfSingle fftOperations;
        private ManagedArrayFunctionsOfSingle arrayFunctions;
        private ManagedArrayFunctions<ComplexSingle> complexArrayFunctions;
		/// <summary>
		/// Null until ReferenceCoreProvider is assigned.
		/// </summary>
		private CoreProvider<float> referenceCoreProvider;

		/// <summary>
		/// The public constructor passes -1; of the operation objects, only the LAPACK one receives
		/// this value.
		/// </summary>
		private int maxDegreeOfParallelism;

		public ManagedCoreProviderOfSingle()
			: this(-1)
		{
		}

		internal ManagedCoreProviderOfSingle(int maxDegreeOfParallelism)
		{
			this.maxDegreeOfParallelism = maxDegreeOfParallelism;
			// The flag passed to the parallel instance is false and the one passed to the
			// non-parallel instance is true; both are handed out by GetAllImplementations.
			linearAlgebraOperations = new ManagedLinearAlgebraOperationsOfSingle(false);
			nonparallelLinearAlgebraOperations = new ManagedLinearAlgebraOperationsOfSingle(true);
			lapackOperations = new ManagedLapackOfSingle(maxDegreeOfParallelism);
			sparseLinearAlgebraOperations = new ManagedSparseLinearAlgebraOperationsOfSingle();
			fftOperations = new ManagedFftProviderOfSingle(true);
			arrayFunctions = new ManagedArrayFunctionsOfSingle(true);
			complexArrayFunctions = new ManagedArrayFunctions<ComplexSingle>(true);
		}

		/// <summary>
		/// Shared by all instances. Slot 0 caches the -1 request, and slots 1 through
		/// ProcessorCount cache explicit degrees; slots are filled lazily.
		/// </summary>
		private static ManagedCoreProvider[] maxDegreeOfParallelisms = new ManagedCoreProvider[1 + ParallelHelper.ProcessorCount];

        /// <summary>
		///  Returns a version of the provider that uses the specified maximum degree of parallelism.
		/// </summary>
		/// <param name="maxDegreeOfParallelism">The number of tasks to initiate for parallel computations.</param>
		public ManagedCoreProvider WithMaxDegreeOfParallelism(int maxDegreeOfParallelism)
		{
			// Mapping: -1 goes to slot 0, values at or above the array length go to the last slot,
			// and other positive values go to their own slot. Zero and other negatives keep index
			// -1 and throw. With 4 processors (length 5), a request of 8 uses slot 4 and a request
			// of 3 uses slot 3.
			int index = -1;
			if (maxDegreeOfParallelism == -1)
				index = 0;
			else if (maxDegreeOfParallelism >= maxDegreeOfParallelisms.Length)
				index = maxDegreeOfParallelisms.Length - 1;
			else if (maxDegreeOfParallelism > 0)
                index = maxDegreeOfParallelism;

			if (index < 0)
				throw new System.ArgumentOutOfRangeException("maxDegreeOfParallelism");

			ManagedCoreProvider provider = maxDegreeOfParallelisms[index];
			if (provider == null)
			{
				// CompareExchange stores the new provider only if the slot is still null, so
				// racing callers all read back the one instance that won. The cached instance
				// keeps the degree of the request that created it, for example 8 in a capped slot.
				Interlocked.CompareExchange(ref maxDegreeOfParallelisms[index],
					new ManagedCoreProvider(maxDegreeOfParallelism), null);
				provider = maxDegreeOfParallelisms[index];
			}
			return provider;
		}

		internal CoreProvider<float> ReferenceCoreProvider
		{
            get { return referenceCoreProvider; }
            set
            {
                // The value is stored before the null check, so assigning null clears the
                // reference without calling into the operation objects.
                referenceCoreProvider = value;
                if (value == null)
                    return;
				// Each managed operation object receives the matching part of the reference
				// provider.
				if (linearAlgebraOperations != null)
                    linearAlgebraOperations.NativeLinearAlgebraOperations_AddedImplementation(value.LinearAlgebraOperations);
				if (lapackOperations != null)
                    lapackOperations.Initialize(value);
				if (sparseLinearAlgebraOperations != null)
                    sparseLinearAlgebraOperations.SetProvider(value);
                if (arrayFunctions != null)
                    arrayFunctions.OnImplementationAvailable(value.ArrayFunctions);
            }
		}

		public override LinearAlgebraOperations<float> LinearAlgebraOperations
		{
			get { return linearAlgebraOperations; }
		}

		public override DecompositionOperations<float> DecompositionOperations
		{
			get { return lapackOperations; }
		}

        public override SparseLinearAlgebraOperations<float> SparseLinearAlgebra
        {
            get { return sparseLinearAlgebraOperations; }
        }

		public override FftOperations<float> Fft
		{
			get { return fftOperations; }
		}

        public override IVectorFunctions<float> ArrayFunctions
        {
            get { return arrayFunctions; }
        }

        public override IVectorFunctions<ComplexSingle> ComplexArrayFunctions
        {
            get { return complexArrayFunctions; }
        }

        public override bool HasSharedDegreeOfParallelism
		{
			get { return false; }
		}

		public override IEnumerable<T> GetAllImplementations<T>()
		{
			// Nothing runs until the sequence is enumerated, and an unmatched T gives an empty
			// sequence. For the linear-algebra types the non-parallel object comes before the
			// parallel one, so a caller taking the first item gets the non-parallel object.
			if (typeof (T) == typeof (LinearAlgebraOperations<float>)
				|| typeof (T) == typeof (ILinearAlgebraOperations<float>)
                || typeof(T) == typeof(ILinearAlgebraOperations<Complex<float>>))
				yield return (T) (object) nonparallelLinearAlgebraOperations;
			if (typeof (T) == typeof (LinearAlgebraOperations<float>)
				|| typeof (T) == typeof (ILinearAlgebraOperations<float>)
				|| typeof (T) == typeof (ILinearAlgebraOperations<Complex<float>>))
				yield return (T) (object) linearAlgebraOperations;

			// Only the two-argument decomposition type matches here, so asking for
			// DecompositionOperations<float>, the type of the property, yields nothing.
			if (typeof (T) == typeof (DecompositionOperations<float, ComplexSingle>))
			yield return (T) (object) lapackOperations;

			if (typeof (T) == typeof (SparseLinearAlgebraOperations<float>)
				|| typeof (T) == typeof (ISparseLinearAlgebraOperations<float>)
				|| typeof (T) == typeof (ISparseLinearAlgebraOperations<Complex<float>>))
			yield return (T) (object) sparseLinearAlgebraOperations;

			if (typeof (T) == typeof (FftOperations<float>))
			yield return (T) (object) fftOperations;

			if (typeof (T) == typeof (IVectorFunctions<float>))
				yield return (T) (object) arrayFunctions;

			if (typeof (T) == typeof (IVectorFunctions<ComplexSingle>))
				yield return (T) (object) complexArrayFunctions;
		}
	}
}
