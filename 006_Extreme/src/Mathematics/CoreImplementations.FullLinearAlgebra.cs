using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics
{
    public static partial class CoreImplementations<T>
    {
        static LinearAlgebraOperations<T> managedLinearAlgebra;

        /// <summary>
        /// The linear algebra operations the LAPACK ports run on: the implementation in use, or, when no provider
        /// supplies one, the managed operations (the generic ones, for double the managed double-precision set).
        /// </summary>
        public static LinearAlgebraOperations<T> FullLinearAlgebra
        {
            get
            {
                LinearAlgebraOperations<T> current = LinearAlgebra;
                if (current != null)
                    return current;
                if (managedLinearAlgebra == null)
                    managedLinearAlgebra = typeof(T) == typeof(double)
                        ? (LinearAlgebraOperations<T>)(object)ManagedLinearAlgebraOperations.Instance
                        : new GenericLinearAlgebraOperations<T>();
                return managedLinearAlgebra;
            }
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// The managed double-precision linear algebra operations: the generic managed kernels for double, which the
    /// parallel variants derive from and fall back on.
    /// </summary>
    public class ManagedLinearAlgebraOperations : GenericLinearAlgebraOperations<double>
    {
        internal static readonly ManagedLinearAlgebraOperations Instance = new ManagedLinearAlgebraOperations(false);

        /// <summary>The sequential instance, under the name the parallel variants call it by.</summary>
        internal static ManagedLinearAlgebraOperations bbd { get { return Instance; } }

        /// <summary>The flag is false for every caller; the sequential kernels do not read it.</summary>
        public ManagedLinearAlgebraOperations(bool parallel)
        {
        }

        /// <summary>Multiplies the m-by-n matrix a by factor, column by column.</summary>
        internal void RG(int m, int n, double factor, Extreme.Collections.Array2D<double> a)
        {
            for (int j = 0; j < n; j++)
                MultiplyInPlace(m, factor, a.Column(j));
        }
    }
}

namespace Extreme
{
    using System.Threading.Tasks;
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    /// <summary>The options the parallel kernels run with.</summary>
    internal static class XE
    {
        /// <summary>
        /// Options that allow at most <paramref name="maxDegreeOfParallelism"/> concurrent operations; -1 (system
        /// determined) allows one per processor, which the kernels also use to size their ranges.
        /// </summary>
        internal static ParallelOptions fnt(int maxDegreeOfParallelism)
        {
            return new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism > 0 ? maxDegreeOfParallelism : System.Environment.ProcessorCount };
        }
    }

    /// <summary>The matrix-vector products the parallel matrix products run on each column.</summary>
    internal static class RKB
    {
        /// <summary>y = alpha·A·x + beta·y, with A m-by-n.</summary>
        internal static void Z(int m, int n, double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)
        {
            ManagedLinearAlgebraOperations.Instance.MultiplyAndAddInPlace(TransposeOperation.None, m, n, alpha, a, x, beta, y);
        }

        /// <summary>y = alpha·Aᵀ·x + beta·y, with A m-by-n.</summary>
        internal static void BB(int m, int n, double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)
        {
            ManagedLinearAlgebraOperations.Instance.MultiplyAndAddInPlace(TransposeOperation.Transpose, m, n, alpha, a, x, beta, y);
        }
    }
}
