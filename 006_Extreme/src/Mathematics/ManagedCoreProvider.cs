using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Providers;

namespace Extreme.Mathematics
{
    /// <summary>
    /// The managed provider of the double-precision implementations.
    /// </summary>
    public class ManagedCoreProvider : CoreProvider<double>
    {
        readonly ManagedArrayFunctions arrayFunctions;
        readonly ManagedArrayFunctions<Complex<double>> complexArrayFunctions;
        readonly ManagedSparseLinearAlgebraOperations sparseLinearAlgebra;
        readonly LinearAlgebraOperations<double> linearAlgebra;
        readonly DecompositionOperations<double> decompositions;

        public ManagedCoreProvider()
            : this(-1)
        {
        }

        internal ManagedCoreProvider(int maxDegreeOfParallelism)
        {
            MaxDegreeOfParallelism = maxDegreeOfParallelism;
            arrayFunctions = new ManagedArrayFunctions(true);
            complexArrayFunctions = new ManagedArrayFunctions<Complex<double>>(true);
            sparseLinearAlgebra = new ManagedSparseLinearAlgebraOperations();
            linearAlgebra = new NKB(maxDegreeOfParallelism);
            decompositions = new ManagedLapack(maxDegreeOfParallelism);
        }

        public override IVectorFunctions<double> ArrayFunctions => arrayFunctions;
        public override IVectorFunctions<Complex<double>> ComplexArrayFunctions => complexArrayFunctions;
        public override LinearAlgebraOperations<double> LinearAlgebraOperations => linearAlgebra;
        public override DecompositionOperations<double> DecompositionOperations => decompositions;
        public override SparseLinearAlgebraOperations<double> SparseLinearAlgebra => sparseLinearAlgebra;
        public override FftOperations<double> Fft { get; } = new ManagedFftProvider(true);
    }
}
