using System.Threading.Tasks;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.SignalProcessing;
using System.Linq;

namespace Extreme.Providers
{
    /// <summary>
    /// Represents an abstract provider of core resources.
    /// </summary>
    public abstract class CoreProvider<T> : ImplementationProvider, IParallelized
    {
        /// <summary>
        /// One ParallelOptions instance per provider, created once and never replaced, so every
        /// operation that receives it sees the current MaxDegreeOfParallelism setting.
        /// </summary>
        ParallelOptions parallelOptions;

        /// <summary>
        /// Gets an object that implements basic array arithmetic.
        /// </summary>
        /// <value>
        /// An <see cref="IVectorFunctions&lt;T&gt;"/> object that provides a implementation
        /// of basic arithmetic functions, such as addition and subtraction of numeric
        /// arrays.
        /// </value>
        public abstract IVectorFunctions<T> ArrayFunctions { get; }

        /// <summary>
        /// Gets an object that implements complex array arithmetic.
        /// </summary>
        /// <value>
        /// An <see cref="IVectorFunctions&lt;Complex&lt;T&gt;&gt;"/> object that provides a implementation
        /// of basic arithmetic functions, such as addition and subtraction of numeric
        /// arrays.
        /// </value>
        public abstract IVectorFunctions<Complex<T>> ComplexArrayFunctions { get; }

        /// <summary>
        /// Gets an object that provides low-level linear algebra functions.
        /// </summary>
        /// <value>
        /// A <see cref="LinearAlgebraOperations&lt;T&gt;"/> instance.
        /// </value>
        /// <remarks>
        /// Care should be taken when using objects returned from this property.
        /// Since they operate directly on memory, they may violate the low-level
        /// function's usage requirements, and thus produce exceptions or undefined
        /// behavior.
        /// </remarks>
        public abstract LinearAlgebraOperations<T> LinearAlgebraOperations { get; }

        /// <summary>
        /// Gets an object that provides low-level matrix decomposition functions.
        /// </summary>
        /// <value>
        /// A <see cref="DecompositionOperations&lt;T&gt;"/> instance.
        /// </value>
        /// <remarks>
        /// Care should be taken when using objects returned from this property.
        /// Since they operate directly on memory, they may violate the low-level
        /// function's usage requirements, and thus produce exceptions or undefined
        /// behavior.
        /// </remarks>
        public abstract DecompositionOperations<T> DecompositionOperations { get; }


        /// <summary>
        /// Gets an object that provides low-level sparse matrix functions.
        /// </summary>
        /// <value>
        /// A <see cref="SparseLinearAlgebraOperations&lt;T&gt;"/> instance.
        /// </value>
        /// <remarks>
        /// Care should be taken when using objects returned from this property.
        /// Since they operate directly on memory, they may violate the low-level
        /// function's usage requirements, and thus produce exceptions or undefined
        /// behavior.
        /// </remarks>
        public abstract SparseLinearAlgebraOperations<T> SparseLinearAlgebra { get; }

        /// <summary>
        /// Gets an object that provides functions for performing the FFT.
        /// </summary>
        /// <value>
        /// A <see cref="FftOperations&lt;T&gt;"/> instance.
        /// </value>
        /// <remarks>
        /// Care should be taken when using objects returned from this property.
        /// Since they operate directly on memory, they may violate the low-level
        /// function's usage requirements, and thus produce exceptions or undefined
        /// behavior.
        /// </remarks>
        public abstract FftOperations<T> Fft { get; }
        
        protected CoreProvider()
        {
            // A fresh ParallelOptions has MaxDegreeOfParallelism of -1, meaning no limit, so a
            // provider is unrestricted until a value is set.
            this.parallelOptions = new ParallelOptions();
        }

        /// <summary>
        /// Gets or sets the maximum degree of parallelism.
        /// </summary>
        public int MaxDegreeOfParallelism
        {
            get { return parallelOptions.MaxDegreeOfParallelism; }
            // ParallelOptions throws ArgumentOutOfRangeException for zero or values below -1; -1
            // restores the unlimited default.
            set { parallelOptions.MaxDegreeOfParallelism = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="IParallelized"/> object
        /// uses a shared degree of parallelism.
        /// </summary>
        public virtual bool HasSharedDegreeOfParallelism
        {
            // All operation objects exposed by this provider are expected to share the single
            // degree of parallelism held here; derived providers that keep separate settings
            // should override this.
            get { return true; }
        }

        /// <summary>
        /// Gets the ParallelOptions object of this provider.
        /// </summary>
        protected ParallelOptions ParallelOptions
        {
            // Derived classes pass this object to Parallel calls so the configured limit applies;
            // handing out a copy would let later changes to MaxDegreeOfParallelism go unnoticed.
            get { return parallelOptions; }
        }
    }
}
