/*
 * Runs double-precision BLAS-style vector and matrix routines, spreading the work over threads
 * with Parallel.ForEach wherever the output splits into parts that no two threads write. Most
 * parallel loops cut an index range into contiguous blocks with Partitioner.Create and give each
 * block to the serial ManagedLinearAlgebraOperations.Instance or to VectorKernels/MatrixKernels,
 * so each thread owns a disjoint set of columns, rows or elements. Routines whose steps depend on
 * earlier results, such as the Level 2 triangular kernels and TwoNorm, run serially. Symmetric,
 * band and some right-side triangular cases are handed straight to the serial instance. The
 * ParallelOptions made in the constructor cap the Level 2 and Level 3 loops.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Extreme
{
    using Collections;
    using Mathematics;
    using Mathematics.LinearAlgebra.Implementation;

    /// <summary>
    /// Overrides the managed operations for double with versions that split loops across threads;
    /// methods not split here pass through to ManagedLinearAlgebraOperations.Instance with the same
    /// arguments.
    /// </summary>
    internal class ParallelDouble : ManagedLinearAlgebraOperations
    {
        /// <summary>
        /// Built once in the constructor and passed to the Level 2 and Level 3 Parallel.ForEach
        /// calls; its MaxDegreeOfParallelism also sets their block size as 1 + (count - 1) /
        /// MaxDegreeOfParallelism.
        /// </summary>
        private ParallelOptions parallelOptions;
        private const double D = 1 << 12, DD = 1 << 24; // D = 2^12, DD = 2^24

        /// <summary>
        /// maxDegreeOfParallelism goes only to MachineSpecific.CreateParallelOptions; the class
        /// reads the result, not the raw argument.
        /// </summary>
        public ParallelDouble(int maxDegreeOfParallelism) : base(false)
        {
            this.parallelOptions = MachineSpecific.CreateParallelOptions(maxDegreeOfParallelism);
        }


        #region Level 2 BLAS operations

        /// <summary>
        /// The rows of a and the matching entries of y are split among threads. The serial kernel
        /// is passed the chunk length as the row count and the full n, along with a sub-view
        /// starting at that row.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n,
            double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)
        {
            // A transposed product splits the columns of a instead, which are the rows of the
            // transpose, so each chunk again writes only its own slice of y.
            if ((transA & TransposeOperation.Transpose) != 0)
            {
                // Block size example: n = 10 with MaxDegreeOfParallelism 4 gives 1 + 9 / 4 = 3, so
                // the ranges are [0,3), [3,6), [6,9) and [9,10). Each chunk gets a.From(0, start),
                // the columns from start on, with all m rows and the full x, and it writes y from
                // start on.
                Parallel.ForEach(
                    Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                    parallelOptions,
                    range => ManagedLinearAlgebraOperations.Instance.MultiplyAndAddInPlace(transA, m, range.Item2 - range.Item1,
                        alpha, a.From(0, range.Item1), x, beta, y.From(range.Item1))
                );
                // Without this return the non-transposed split below would also run and update y a
                // second time.
                return;
            }
            // Same block arithmetic as above but over the m rows; the chunks touch disjoint parts
            // of y, so no locking is needed.
            Parallel.ForEach(
                Partitioner.Create(0, m, 1 + (m - 1) / parallelOptions.MaxDegreeOfParallelism),
                parallelOptions,
                range => ManagedLinearAlgebraOperations.Instance.MultiplyAndAddInPlace(transA, range.Item2 - range.Item1, n,
                    alpha, a.From(range.Item1, 0), x, beta, y.From(range.Item1))
            );
        }

        /// <summary>
        /// Picks one of eight serial kernels from triangle, transpose flag and diagonal. Conjugate
        /// is handled like NoTranspose, which makes no difference for real doubles; any other
        /// transA value takes the kernels that use dot products down the columns. Nothing runs in
        /// parallel here, since each step reads entries that earlier steps have already updated.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixTriangle storedTriangle,
            TransposeOperation transA, MatrixDiagonal diag, int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (storedTriangle == MatrixTriangle.Upper)
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    if (diag == MatrixDiagonal.NonUnitDiagonal)
                        Upper_TriMultiply_xtimesM_NT(n, a, x);
                    else
                        Upper_TriMultiply_xtimesM_UT(n, a, x);
                else
                    if (diag == MatrixDiagonal.NonUnitDiagonal)
                    Upper_TriMultiply_MtimesX_NT(n, a, x);
                else
                    Upper_TriMultiply_MtimesX_UT(n, a, x);
            else
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                if (diag == MatrixDiagonal.NonUnitDiagonal)
                    Lower_TriMultiply_xtimesM_NT(n, a, x);
                else
                    Lower_TriMultiply_xtimesM_UT(n, a, x);
            else
                if (diag == MatrixDiagonal.NonUnitDiagonal)
                Lower_TriMultiply_MtimesX_NT(n, a, x);
            else
                Lower_TriMultiply_MtimesX_UT(n, a, x);
        }

        /// <summary>
        /// For the upper triangle without transpose, works through the columns in order. Step i
        /// adds x[i] times the part of column i above the diagonal into x[0..i), then multiplies
        /// x[i] by the diagonal entry. x[i] is read before it is changed, because earlier steps
        /// touch only entries above index i.
        /// </summary>
        private static void Upper_TriMultiply_xtimesM_NT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            // The unit-stride branch wraps the same storage in an Array1D so it can call the
            // kernel overload that takes raw array and offset. The other branch works on the
            // strided slice and computes the same result.
            if (x.Stride == 1)
            {
                var v = new Array1D<double>(x.Values, x.Offset);
                for (int i = 0; i < n; i++)
                {
                    var ai = a.Column(i);
                    VectorKernels.Sum_X_YT(i, v.Values, v.Offset, v[i], ai.Values, ai.Offset);
                    // The scaling must come after the kernel call, because the call uses the
                    // unscaled x[i] as its multiplier.
                    v[i] *= ai[i];
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    var ai = a.Column(i);
                    VectorKernels.Sum_X_aY(i, x, x[i], ai);
                    x[i] *= ai[i];
                }
            }
        }

        /// <summary>
        /// Unit-diagonal form of the forward column sweep: the diagonal scaling is dropped. The
        /// loop starts at 1 because step 0 would add a zero-length update and nothing else.
        /// </summary>
        private static void Upper_TriMultiply_xtimesM_UT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                var v = new Array1D<double>(x.Values, x.Offset);
                for (int i = 1; i < n; i++)
                {
                    var ai = a.Column(i);
                    VectorKernels.Sum_X_YT(i, v.Values, v.Offset, v[i], ai.Values, ai.Offset);
                }
            }
            else
            {
                for (int i = 1; i < n; i++)
                {
                    VectorKernels.Sum_X_aY(i, x, x[i], a.Column(i));
                }
            }
        }

        /// <summary>
        /// Computes each x[j] as the dot product of x[0..j] with column j up to and including the
        /// diagonal. It runs j = n - i from n-1 down to 0, so when x[j] is overwritten, the entries
        /// x[0..j-1] it still needs are unchanged. Example: n = 3 sets x[2] first, then x[1], then
        /// x[0].
        /// </summary>
        private static void Upper_TriMultiply_MtimesX_NT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                var v = new Array1D<double>(x.Values, x.Offset);
                for (int i = 1; i <= n; i++)
                    v[n - i] = VectorKernels.Dot(n - i + 1, v, a.Column(n - i));
            }
            else
            {
                for (int i = 1; i <= n; i++)
                    x[n - i] = VectorKernels.Dot(n - i + 1, x, a.Column(n - i));
            }
        }

        /// <summary>
        /// Unit-diagonal version: x[j] keeps its own value and adds the dot product over the j
        /// entries above the diagonal. The loop stops at j = 1, since for j = 0 that dot product is
        /// empty.
        /// </summary>
        private static void Upper_TriMultiply_MtimesX_UT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                var v = new Array1D<double>(x.Values, x.Offset);
                for (int i = 1; i < n; i++)
                    v[n - i] += VectorKernels.Dot(n - i, v, a.Column(n - i));
            }
            else
            {
                for (int i = 1; i < n; i++)
                    x[n - i] += VectorKernels.Dot(n - i, x, a.Column(n - i));
            }
        }

        /// <summary>
        /// For the lower triangle without transpose, sweeps the columns from j = n-1 down to 0.
        /// Each step adds x[j] times the part of column j below the diagonal into x[j+1..], then
        /// scales x[j] by a[j,j]. Going backward leaves x[j] unchanged until its own step. i - 1 =
        /// n - j - 1 is the number of entries below the diagonal.
        /// </summary>
        private static void Lower_TriMultiply_xtimesM_NT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                var v = new Array1D<double>(x.Values, x.Offset);
                for (int i = 1; i <= n; i++)
                {
                    int j = n - i;
                    var aj = a.Column(j);
                    VectorKernels.Sum_X_aY(i - 1, v.From(j + 1), v[j], aj.From(j + 1));
                    v[j] *= aj[j];
                }
            }
            else
            {
                for (int i = 1; i <= n; i++)
                {
                    int j = n - i;
                    var aj = a.Column(j);
                    VectorKernels.Sum_X_aY(i - 1, x.From(j + 1), x[j], aj.From(j + 1));
                    x[j] *= aj[j];
                }
            }
        }

        /// <summary>
        /// Unit-diagonal form of the backward sweep. It starts at i = 2 (j = n-2) because column
        /// n-1 has no entries below its diagonal.
        /// </summary>
        private static void Lower_TriMultiply_xtimesM_UT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                var v = new Array1D<double>(x.Values, x.Offset);
                for (int i = 2; i <= n; i++)
                {
                    int j = n - i;
                    var aj = a.Column(j);
                    VectorKernels.Sum_X_aY(i - 1, v.From(j + 1), v[j], aj.From(j + 1));
                }
            }
            else
            {
                for (int i = 2; i <= n; i++)
                {
                    int j = n - i;
                    var aj = a.Column(j);
                    VectorKernels.Sum_X_aY(i - 1, x.From(j + 1), x[j], aj.From(j + 1));
                }
            }
        }

        /// <summary>
        /// Sets each x[j] to the dot product of x[j..n-1] with column j from the diagonal down. It
        /// goes forward because x[j] is the only entry in that range that has already been
        /// overwritten, and it is overwritten by this very step.
        /// </summary>
        private static void Lower_TriMultiply_MtimesX_NT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                var v = new Array1D<double>(x.Values, x.Offset);
                for (int j = 0; j < n; j++)
                    v[j] = VectorKernels.Dot(n - j, v.From(j), a.ColumnFrom(j, j));
            }
            else
            {
                for (int j = 0; j < n; j++)
                    x[j] = VectorKernels.Dot(n - j, x.From(j), a.ColumnFrom(j, j));
            }
        }

        /// <summary>
        /// Unit-diagonal variant. The diagonal term is left out and x[j] keeps its own value; the
        /// loop starts at j=0.
        /// </summary>
        private static void Lower_TriMultiply_MtimesX_UT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                var v = new Array1D<double>(x.Values, x.Offset);
                // Ends at j = n-2, because for j = n-1 there is nothing below the diagonal and the
                // dot product would be empty.
                for (int j = 0; j < n - 1; j++)
                    v[j] += VectorKernels.Dot(n - j - 1, v.From(j + 1), a.ColumnFrom(j + 1, j));
            }
            else
            {
                for (int j = 0; j < n - 1; j++)
                    x[j] += VectorKernels.Dot(n - j - 1, x.From(j + 1), a.ColumnFrom(j + 1, j));
            }
        }

        /// <summary>
        /// Same dispatch as the triangular multiply. The kernels are serial substitutions: each
        /// solved x[i] feeds the remaining unknowns. The non-unit kernels divide by the diagonal
        /// without any zero check, so a zero diagonal entry gives an infinity or NaN under IEEE
        /// rules.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixTriangle storedTriangle,
            TransposeOperation transA, MatrixDiagonal diag, int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (storedTriangle == MatrixTriangle.Upper)
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    if (diag == MatrixDiagonal.NonUnitDiagonal)
                        Upper_TriSolve_xM_equals_b_NT(n, a, x);
                    else
                        Upper_TriSolve_xM_equals_b_UT(n, a, x);
                else
                    if (diag == MatrixDiagonal.NonUnitDiagonal)
                    Upper_TriSolve_Mx_equals_b_NT(n, a, x);
                else
                    Upper_TriSolve_Mx_equals_b_UT(n, a, x);
            else
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                if (diag == MatrixDiagonal.NonUnitDiagonal)
                    Lower_TriSolve_xM_equals_b_NT(n, a, x);
                else
                    Lower_TriSolve_xM_equals_b_UT(n, a, x);
            else
                if (diag == MatrixDiagonal.NonUnitDiagonal)
                Lower_TriSolve_Mx_equals_b_NT(n, a, x);
            else
                Lower_TriSolve_Mx_equals_b_UT(n, a, x);
        }

        /// <summary>
        /// Back substitution column by column for the upper triangle: from i = n-1 down, x[i] is
        /// divided by the diagonal, and x[i] times column i is then subtracted from x[0..i). akk
        /// holds the solved value so it can be passed negated as the multiplier.
        /// </summary>
        private static void Upper_TriSolve_xM_equals_b_NT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int i = n - 1; i >= 0; i--)
            {
                var ai = a.Column(i);
                double akk = x[i] = x[i] / ai[i];
                VectorKernels.Sum_X_aY(i, x, -akk, ai);
            }
        }

        /// <summary>
        /// Unit-diagonal back substitution: with no division, each solved x[i] is used straight
        /// away to eliminate its column from the entries above.
        /// </summary>
        private static void Upper_TriSolve_xM_equals_b_UT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int i = n - 1; i >= 0; i--)
                VectorKernels.Sum_X_aY(i, x, -x[i], a.Column(i));
        }

        /// <summary>
        /// Forward substitution column by column for the lower triangle: solve x[i], then subtract
        /// x[i] times the entries of column i below the diagonal from x[i+1..]. Example with n = 2:
        /// x[0] = b0 / a00, then x[1] = b1 - x[0]·a10, which is divided by a11 on the next pass.
        /// </summary>
        private static void Lower_TriSolve_xM_equals_b_NT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int i = 0; i < n; i++)
            {
                var ai = a.Column(i);
                double aii = x[i] = x[i] / ai[i];
                VectorKernels.Sum_X_aY(n - i - 1, x.From(i + 1), -aii, ai.From(i + 1));
            }
        }

        /// <summary>
        /// Unit-diagonal forward substitution: ColumnFrom(i + 1, i) starts just below the diagonal,
        /// so a[i,i] is never read.
        /// </summary>
        private static void Lower_TriSolve_xM_equals_b_UT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int i = 0; i < n; i++)
                VectorKernels.Sum_X_aY(n - i - 1, x.From(i + 1), -x[i], a.ColumnFrom(i + 1, i));
        }

        /// <summary>
        /// Solves with dot products instead of column updates. It goes forward, and x[i] comes from
        /// b[i] minus the dot product of the column entries above the diagonal with the x values
        /// already solved, divided by a[i,i]. With i = 0 the dot product is empty, so x[0] = b[0] /
        /// a[0,0].
        /// </summary>
        private static void Upper_TriSolve_Mx_equals_b_NT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int i = 0; i < n; i++)
            {
                var ai = a.Column(i);
                x[i] = (x[i] - VectorKernels.Dot(i, ai, x)) / ai[i];
            }
        }

        /// <summary>
        /// Unit-diagonal form: only the dot product over the i solved entries is subtracted, with
        /// no division.
        /// </summary>
        private static void Upper_TriSolve_Mx_equals_b_UT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int i = 0; i < n; i++)
                x[i] -= VectorKernels.Dot(i, a.Column(i), x);
        }

        /// <summary>
        /// Goes backward through the lower triangle: x[i] comes from b[i] minus the dot product of
        /// the entries below the diagonal with x[i+1..], which are already solved, divided by
        /// a[i,i].
        /// </summary>
        private static void Lower_TriSolve_Mx_equals_b_NT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int i = n - 1; i >= 0; i--)
            {
                var ai = a.Column(i);
                x[i] = (x[i] - VectorKernels.Dot(n - i - 1, ai.From(i + 1), x.From(i + 1))) /
                    ai[i];
            }
        }

        /// <summary>
        /// Unit-diagonal backward solve: ColumnFrom(i + 1, i) skips the diagonal, and the dot
        /// product is empty for i = n-1.
        /// </summary>
        private static void Lower_TriSolve_Mx_equals_b_UT(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int i = n - 1; i >= 0; i--)
                x[i] -= VectorKernels.Dot(n - i - 1, a.ColumnFrom(i + 1, i), x.From(i + 1));
        }

        /// <summary>
        /// Not split across threads; runs entirely on the serial instance.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n,
            double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)

        {
            ManagedLinearAlgebraOperations.Instance.SymmetricMultiplyAndAddInPlace(
                storedTriangle, n, alpha, a, x, beta, y);
        }

        /// <summary>
        /// Adds alpha·x·yᵀ into a one column at a time. Column j gets alpha·y[j]·x over its m rows,
        /// so each block of columns belongs to one thread. A column whose y[j] is exactly zero is
        /// skipped and left as it was.
        /// </summary>
        public override void RankUpdate(int m, int n, double alpha, ArraySlice<double> x,
            ArraySlice<double> y, Array2D<double> a)
        {
            if (x.Stride == 1)
            {
                // For unit stride, x is viewed as an Array1D so the kernel gets the contiguous
                // overload; the strided branch below passes the slice and does the same work.
                var xx = x.AsArray1D();
                Parallel.ForEach(
                    Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                    parallelOptions,
                    range =>
                    {
                        for (int j = range.Item1; j < range.Item2; j++)
                            if (y[j] != 0)
                                VectorKernels.Sum_X_aY(m, a.Column(j), alpha * y[j], xx);
                    }
                );
            }
            else
                Parallel.ForEach(
                    Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                    parallelOptions,
                    range =>
                    {
                        for (int j = range.Item1; j < range.Item2; j++)
                            if (y[j] != 0)
                                VectorKernels.Sum_X_aY(m, a.Column(j), alpha * y[j], x);
                    }
                );
        }

        /// <summary>
        /// The symmetric rank updates and every band routine in this region run on the serial
        /// instance without splitting.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, double alpha,
            ArraySlice<double> x, Array2D<double> a)
        {
            ManagedLinearAlgebraOperations.Instance.SymmetricRankUpdate(storedTriangle, n, alpha, x, a);
        }

        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, double alpha,
                ArraySlice<double> x, ArraySlice<double> y, Array2D<double> a)
        {
            ManagedLinearAlgebraOperations.Instance.SymmetricRankUpdate(storedTriangle, n, alpha,
                x, y, a);
        }

        public override void BandMultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int kl, int ku,
            double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)
        {
            ManagedLinearAlgebraOperations.Instance.BandMultiplyAndAddInPlace(transA, m, n, kl, ku,
                alpha, a, x, beta, y);
        }

        public override void BandSymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle,
            int n, int k, double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)
        {
            ManagedLinearAlgebraOperations.Instance.BandSymmetricMultiplyAndAddInPlace(
                storedTriangle, n, k, alpha, a, x, beta, y);
        }

        public override void BandTriangularMultiplyInPlace(MatrixTriangle storedTriangle,
            TransposeOperation transA, MatrixDiagonal diag, int n, int k, Array2D<double> a, ArraySlice<double> x)
        {
            ManagedLinearAlgebraOperations.Instance.BandTriangularMultiplyInPlace(storedTriangle, transA,
                diag, n, k, a, x);
        }

        public override void BandTriangularSolveInPlace(MatrixTriangle storedTriangle, TransposeOperation transA,
                MatrixDiagonal diag, int n, int k, Array2D<double> a, ArraySlice<double> x)
        {
            ManagedLinearAlgebraOperations.Instance.BandTriangularSolveInPlace(storedTriangle, transA,
                diag, n, k, a, x);
        }

        #endregion


        #region Level 3 BLAS operations

        /// <summary>
        /// When the leading dimension equals m, the columns follow each other with no gap, so the
        /// whole m×n block is one flat run of m·n values and goes to the Level 1 routine below.
        /// Example: m = 3, leading dimension 3, n = 4 gives 12 contiguous values. Otherwise the
        /// columns are split into blocks and each block is scaled by the serial instance.
        /// </summary>
        public void MultiplyInPlace(int m, int n, double alpha, Array2D<double> a)
        {   // a := alpha * a
            if (m == a.LeadingDimension)
                MultiplyInPlace(m * n, alpha, a.AsArraySlice());
            else
                Parallel.ForEach(
                    Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                    parallelOptions,
                    range => ManagedLinearAlgebraOperations.Instance.MultiplyInPlace(m, range.Item2 - range.Item1, alpha,
                        a.From(0, range.Item1))
                );
        }

        /// <summary>
        /// Scales only the stored triangle, column by column. For the upper triangle, column j
        /// covers rows 0..j (k = j + 1 entries). For the lower triangle it covers rows j..n-1 (n -
        /// j entries), counted from n and not from m. When alpha is 0 the entries are filled with
        /// zeros instead of multiplied. When alpha is 1 nothing is done.
        /// </summary>
        public void MultiplyInPlace(int m, int n, MatrixTriangle triangle, double alpha, Array2D<double> a)
        {   // a := alpha * triangular(a)
            if (triangle == MatrixTriangle.Upper)
            {
                // Filling with 0.0 gives exact zeros even where a holds NaN or infinity, which a
                // multiplication by zero would keep as NaN.
                if (alpha == 0)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                int k = j + 1;
                                VectorKernels.Fill<double>(k, 0.0, a.Column(j));
                            }
                        }
                    );
                else if (alpha != 1)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                int k = j + 1;
                                var aj = a.Column(j);
                                VectorKernels.MultiplyInPlace(k, alpha, aj);
                            }
                        }
                    );
            }
            else
            {
                if (alpha == 0)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                // The lower triangle's column j starts at the diagonal, so
                                // ColumnFrom(j, j) and n - j entries cover rows j through n-1.
                                int k = n - j;
                                VectorKernels.Fill<double>(k, 0.0, a.ColumnFrom(j, j));
                            }
                        }
                    );
                else if (alpha != 1)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                int k = n - j;
                                var aj = a.ColumnFrom(j, j);
                                VectorKernels.MultiplyInPlace(k, alpha, aj);
                            }
                        }
                    );
            }
        }

        /// <summary>
        /// Splits c by columns. Each column j of c is scaled by beta and gets alpha times op(a)
        /// times column j of op(b), so blocks of columns never overlap. When b is transposed,
        /// column j of op(b) is row j of b. Conjugate is handled like NoTranspose for both
        /// operands.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, TransposeOperation transB, int m, int n, int k,
            double alpha, Array2D<double> a, Array2D<double> b, double beta, Array2D<double> c)
        {
            if (transB == TransposeOperation.NoTranspose || transB == TransposeOperation.Conjugate)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            // a is m×k, so the kernel gets m and k in that order.
                            for (int j = range.Item1; j < range.Item2; j++)
                                MatrixKernels.MultiplyAndAdd(m, k, alpha, a, b.Column(j), beta, c.Column(j));
                        }
                    );
                else
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            // For a transposed a, the stored matrix is k×m, so the kernel is given
                            // k and m in that order and multiplies by the transpose.
                            for (int j = range.Item1; j < range.Item2; j++)
                                MatrixKernels.TransposedMultiplyAndAdd(k, m, alpha, a, b.Column(j), beta, c.Column(j));
                        }
                    );
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            // Here b is transposed, so b.Row(j) supplies the k-vector for column j
                            // of c.
                            for (int j = range.Item1; j < range.Item2; j++)
                                MatrixKernels.MultiplyAndAdd(m, k, alpha, a, b.Row(j), beta, c.Column(j));
                        }
                    );
                else
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                                MatrixKernels.TransposedMultiplyAndAdd(k, m, alpha, a, b.Row(j), beta, c.Column(j));
                        }
                    );
            }
        }

        /// <summary>
        /// Symmetric matrix product that reads only one stored triangle of a. For the left side,
        /// each column of c is computed from the matching column of b. For the right side, each
        /// column of c is a combination of the columns of b, with coefficients from row or column j
        /// of a. In both cases thread blocks own whole columns of c.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, 
            int m, int n, double alpha, Array2D<double> a, Array2D<double> b, double beta, Array2D<double> c)
        {
            if (side == MatrixOperationSide.Left)
            {
                if (storedTriangle == MatrixTriangle.Upper)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                var bj = b.Column(j);
                                var cj = c.Column(j);
                                // c's column is scaled by beta before any product is added; the
                                // loop that follows only adds to it.
                                VectorKernels.MultiplyInPlace(m, beta, cj);
                                for (int i = 0; i < m; i++)
                                {
                                    var ai = a.Column(i);
                                    var tmp = alpha * bj[i];
                                    // Row i in the upper triangle: the part of column i above the
                                    // diagonal is used twice. It is added into cj[0..i) scaled by
                                    // alpha·b[i,j], and by symmetry it also stands for row i below
                                    // the diagonal. The kernel's returned dot product with
                                    // bj[0..i) supplies that second use, which is added to cj[i]
                                    // together with the diagonal term.
                                    double dot = VectorKernels.Sum_X_aY_Dot(i, cj, tmp, ai, bj);
                                    cj[i] += tmp * ai[i] + alpha * dot;
                                }
                            }
                        }
                    );
                else
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                var bj = b.Column(j);
                                var cj = c.Column(j);
                                VectorKernels.MultiplyInPlace(m, beta, cj);
                                // Lower-triangle form runs i from m-1 down and uses the entries
                                // below the diagonal, ColumnFrom(i + 1, i). They are added into
                                // cj[i+1..], and their dot product with bj[i+1..] goes into cj[i].
                                for (int i = m - 1; i >= 0; i--)
                                {
                                    var tmp = alpha * bj[i];
                                    double dot = VectorKernels.Sum_X_aY_Dot(m - (i + 1), cj.From(i + 1), tmp,
                                        a.ColumnFrom(i + 1, i), bj.From(i + 1));
                                    cj[i] += tmp * a[i, i] + alpha * dot;
                                }
                            }
                        }
                    );
            }
            else /* side == MatrixOperationSide.Right */
            {
                // Right side: column j of c gets alpha times the sum over i of a[i,j]·b's column
                // i. From the upper triangle, a[i,j] is read as stored for i ≤ j, and as its
                // mirror a[j,i] for i > j.
                if (storedTriangle == MatrixTriangle.Upper)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                var cj = c.Column(j);
                                VectorKernels.MultiplyInPlace(m, beta, cj);
                                for (int i = 0; i < j; i++)
                                {
                                    var bi = b.Column(i);
                                    VectorKernels.Sum_X_aY(m, cj, alpha * a[i, j], bi);
                                }

                                {
                                    // The diagonal term is separate from the two loops, so a[j,j]
                                    // is added exactly once.
                                    var bi = b.Column(j);
                                    VectorKernels.Sum_X_aY(m, cj, alpha * a[j, j], bi);
                                }

                                for (int i = j + 1; i < n; i++)
                                {
                                    var bi = b.Column(i);
                                    VectorKernels.Sum_X_aY(m, cj, alpha * a[j, i], bi);
                                }
                            }
                        }
                    );
                else
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                var cj = c.Column(j);
                                VectorKernels.MultiplyInPlace(m, beta, cj);

                                // Lower storage: the coefficients for i < j come from row j
                                // (a[j,i]), and those for i ≥ j from column j (a[i,j]). Both are
                                // on or below the diagonal.
                                var aRow = a.Row(j);
                                for (int i = 0; i < j; i++)
                                {
                                    var bi = b.Column(i);
                                    VectorKernels.Sum_X_aY(m, cj, alpha * aRow[i], bi);
                                }

                                var aColumn = a.Column(j);
                                {
                                    var bi = b.Column(j);
                                    VectorKernels.Sum_X_aY(m, cj, alpha * aColumn[j], bi);
                                }

                                for (int i = j + 1; i < n; i++)
                                {
                                    var bi = b.Column(i);
                                    VectorKernels.Sum_X_aY(m, cj, alpha * aColumn[i], bi);
                                }
                            }
                        }
                    );
            }
        }

        /// <summary>
        /// On the left side each column of b is changed using only that same column, so b is split
        /// into blocks of columns, each passed to the serial instance as a.From-style sub-view with
        /// its own column count. On the right side the result for one column mixes several columns
        /// of b, so the whole call runs serially.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle,
            TransposeOperation transA, MatrixDiagonal diag, int m, int n, double alpha, Array2D<double> a, Array2D<double> b)
        {
            if (side == MatrixOperationSide.Left)
            {
                Parallel.ForEach(
                    Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                    parallelOptions,
                    range => ManagedLinearAlgebraOperations.Instance.TriangularMultiplyInPlace(side, storedTriangle, transA, diag,
                        m, range.Item2 - range.Item1, alpha, a, b.From(0, range.Item1))
                );
            }
            else    /* side == MatrixOperationSide.Right */
            {
                ManagedLinearAlgebraOperations.Instance.TriangularMultiplyInPlace(side, storedTriangle, transA,
                    diag, m, n, alpha, a, b);
            }
        }

        /// <summary>
        /// Split the same way as the triangular multiply: left-side solves are independent per
        /// column of b, and right-side solves run serially on the whole matrix.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle,
            TransposeOperation transA, MatrixDiagonal diag, int m, int n, double alpha, Array2D<double> a, Array2D<double> b)
        {
            if (side == MatrixOperationSide.Left)
            {
                Parallel.ForEach(
                    Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                    parallelOptions,
                    range => ManagedLinearAlgebraOperations.Instance.TriangularSolveInPlace(side, storedTriangle, transA, diag, m,
                        range.Item2 - range.Item1, alpha, a, b.From(0, range.Item1))
                );
            }
            else    /* side == MatrixOperationSide.Right */
            {
                ManagedLinearAlgebraOperations.Instance.TriangularSolveInPlace(side, storedTriangle, transA,
                    diag, m, n, alpha, a, b);
            }
        }

        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans,
            int n, int k, double alpha, Array2D<double> a, double beta, Array2D<double> c)
        {   // C := alpha * A * A' + beta * C   or   C := alpha * A' * A + beta * C,
            // where alpha and beta are scalars, C is an n×n symmetric matrix and A is an n×k matrix
            // in the first case and a k×n matrix in the second case.
            if (storedTriangle == MatrixTriangle.Upper)
            {
                // Upper triangle with NoTranspose: column j is scaled on rows 0..j, then for each
                // of the k columns of a it gets alpha·a[j,l] times that column's first j + 1
                // entries. Only trans == NoTranspose takes this branch; any other value takes the
                // dot-product branch.
                if (trans == TransposeOperation.NoTranspose)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                var cj = c.Column(j);
                                // Only the stored part, rows 0 through j, is scaled; entries below
                                // the diagonal are left untouched.
                                VectorKernels.MultiplyInPlace(j + 1, beta, cj);

                                for (int l = 0; l < k; l++)
                                {
                                    var al = a.Column(l);
                                    VectorKernels.Sum_X_aY(j + 1, cj, alpha * al[j], al);
                                }
                            }
                        }
                    );
                else
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            // Transposed case, where a is k×n: each stored entry c[i,j] with i ≤ j
                            // gets alpha times the dot product of columns i and j of a over their
                            // k entries.
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                var cj = c.Column(j);
                                var aj = a.Column(j);
                                VectorKernels.MultiplyInPlace(j + 1, beta, cj);

                                for (int i = 0; i <= j; i++)
                                {
                                    var ai = a.Column(i);
                                    cj[i] += alpha * VectorKernels.Dot(k, ai, aj);
                                }
                            }
                        }
                    );
            }
            else /* storedTriangle = MatrixTriangle.Lower */
            {
                // Lower triangle, the mirror of the upper case: column j covers rows j..n-1. With
                // NoTranspose the updates use al.From(j); otherwise c[i,j] for i ≥ j gets the dot
                // product of columns i and j of a.
                if (trans == TransposeOperation.NoTranspose)
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                var cj = c.Column(j);
                                // cj.From(j) starts at the diagonal, so n - j entries run to the
                                // bottom row.
                                VectorKernels.MultiplyInPlace(n - j, beta, cj.From(j));

                                for (int l = 0; l < k; l++)
                                {
                                    var al = a.Column(l);
                                    VectorKernels.Sum_X_aY(n - j, cj.From(j), alpha * al[j], al.From(j));
                                }
                            }
                        }
                    );
                else
                    Parallel.ForEach(
                        Partitioner.Create(0, n, 1 + (n - 1) / parallelOptions.MaxDegreeOfParallelism),
                        parallelOptions,
                        range =>
                        {
                            for (int j = range.Item1; j < range.Item2; j++)
                            {
                                var cj = c.Column(j);
                                VectorKernels.MultiplyInPlace(n - j, beta, cj.From(j));

                                for (int i = j; i < n; i++)
                                {
                                    cj[i] += alpha * VectorKernels.
                                        Dot(k, a.Column(i), a.Column(j));
                                }
                            }
                        }
                    );
            }
        }

        /// <summary>
        /// Two-matrix symmetric rank update, run serially on the instance.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans,
            int n, int k, double alpha, Array2D<double> a, Array2D<double> b, double beta, Array2D<double> c)
        {
            ManagedLinearAlgebraOperations.Instance.SymmetricRankUpdate(storedTriangle, trans, n, k,
                alpha, a, b, beta, c);
        }

        #endregion


        #region Level 1 routines

        /// <summary>
        /// Scales n entries of x by alpha in parallel. Partitioner.Create(0, n) without a range
        /// size lets the library pick the block size, and no parallelOptions are passed to these
        /// Level 1 loops, so the cap from the constructor does not apply. The four branches differ
        /// only in alpha == 0 and in unit or other stride.
        /// </summary>
        public override void MultiplyInPlace(int n, double alpha, ArraySlice<double> x)
        {
            if (alpha == 0)
                if (x.Stride == 1)
                    Parallel.ForEach(
                        Partitioner.Create(0, n),
                        range =>
                        {
                            // i is a raw position in Values counted from x.Offset, so Values is
                            // indexed directly. Zero is written through
                            // Elementary.Zero instead of multiplying by alpha, so a NaN or
                            // infinity in x does not survive when alpha is 0.
                            int end = x.Offset + range.Item2;
                            for (int i = x.Offset + range.Item1; i < end; i++) x.Values[i] = Elementary.Zero(x.Values[i]);
                        }
                    );
                else
                    Parallel.ForEach(
                        Partitioner.Create(0, n),
                        range =>
                        {
                            // For a stride greater than one, element k sits at Values[Offset +
                            // k·Stride]. Example: Offset 1 and Stride 3 place the range [2,4) at
                            // positions 7 and 10, and end = 13 is the first position past them.
                            int end = x.Offset + range.Item2 * x.Stride;
                            for (int i = x.Offset + range.Item1 * x.Stride; i < end; i += x.Stride) x.Values[i] = Elementary.Zero(x.Values[i]);
                        }
                    );
            else
                if (x.Stride == 1)
                Parallel.ForEach(
                    Partitioner.Create(0, n),
                    range =>
                    {
                        int end = x.Offset + range.Item2;
                        for (int i = x.Offset + range.Item1; i < end; i++) x.Values[i] *= alpha;
                    }
                );
            else
                Parallel.ForEach(
                    Partitioner.Create(0, n),
                    range =>
                    {
                        int end = x.Offset + range.Item2 * x.Stride;
                        for (int i = x.Offset + range.Item1 * x.Stride; i < end; i += x.Stride)
                            x.Values[i] *= alpha;
                    }
                );
        }

        /// <summary>
        /// Adds alpha·x to y over n elements in parallel; each range touches only its own elements
        /// of y. alpha == 1 has its own loop that adds without multiplying.
        /// </summary>
        public override void MultiplyAndAddInPlace(int n, double alpha, ArraySlice<double> x, ArraySlice<double> y)
        {
            if (x.Stride == 1 && y.Stride == 1)
                if (alpha == 1)
                    Parallel.ForEach(
                        Partitioner.Create(0, n),
                        range =>
                        {
                            int xStart = x.Offset + range.Item1;
                            int xEnd = x.Offset + range.Item2;
                            // With unit strides, y's element sits a fixed distance from x's
                            // element in Values. Example: x.Offset 2 and y.Offset 10 give delta 8,
                            // so x.Values[5] is added into y.Values[13].
                            int delta = y.Offset - x.Offset;
                            for (int i = xStart; i < xEnd; i++)
                                y.Values[i + delta] += x.Values[i];
                        }
                    );
                else
                    Parallel.ForEach(
                        Partitioner.Create(0, n),
                        range =>
                        {
                            int xStart = x.Offset + range.Item1;
                            int xEnd = x.Offset + range.Item2;
                            int delta = y.Offset - x.Offset;
                            for (int i = xStart; i < xEnd; i++)
                                y.Values[i + delta] += alpha * x.Values[i];
                        }
                    );
            else
            {
                // Each block finds its own starting position as start + from·stride, so no thread
                // needs another's running index.
                int xStart = x.Offset;
                int yStart = y.Offset;
                // A negative stride walks the slice from its far end. Element 0 is at Offset + (1
                // - n)·Stride. Example: n = 4, Stride -2, Offset 0 gives a start of 6, and the
                // elements are read at 6, 4, 2 and 0.
                if (x.Stride < 0) xStart = x.Offset + (1 - n) * x.Stride;
                if (y.Stride < 0) yStart = y.Offset + (1 - n) * y.Stride;
                if (alpha == 1)
                    Parallel.ForEach(
                        Partitioner.Create(0, n),
                        range =>
                        {
                            int from = range.Item1;
                            int to = range.Item2;
                            int i = xStart + from * x.Stride;
                            int j = yStart + from * y.Stride;
                            for (int k = from; k < to; k++)
                            {
                                y.Values[j] += x.Values[i];
                                i += x.Stride;
                                j += y.Stride;
                            }
                        }
                    );
                else
                    Parallel.ForEach(
                        Partitioner.Create(0, n),
                        range =>
                        {
                            int from = range.Item1;
                            int to = range.Item2;
                            int i = xStart + from * x.Stride;
                            int j = yStart + from * y.Stride;
                            for (int k = from; k < to; k++)
                            {
                                y.Values[j] += alpha * x.Values[i];
                                i += x.Stride;
                                j += y.Stride;
                            }
                        }
                    );
            }
        }

        /// <summary>
        /// Each range computes its partial dot product with the serial instance, and the partial
        /// sums are added under a lock. Addition order follows thread timing, so rounding can
        /// differ slightly between runs. With n = 0 the result is 0.
        /// </summary>
        public override double DotProduct(int n, ArraySlice<double> x, ArraySlice<double> y)
        {
            double result = 0;
            // A local lock object is enough, because only the ranges of this one call add into
            // result.
            object sync = new object();
            Parallel.ForEach(
                Partitioner.Create(0, n),
                range =>
                {
                    var localResult = ManagedLinearAlgebraOperations.Instance.DotProduct(range.Item2 - range.Item1,
                        x.From(range.Item1), y.From(range.Item1));
                    lock (sync)
                    {
                        result += localResult;
                    }
                }
            );
            return result;
        }

        /// <summary>
        /// Each range swaps its own elements of x and y through the serial instance, so the ranges
        /// never overlap.
        /// </summary>
        public override void Swap(int n, ArraySlice<double> x, ArraySlice<double> y)
        {
            Parallel.ForEach(
                Partitioner.Create(0, n),
                range => ManagedLinearAlgebraOperations.Instance.Swap(range.Item2 - range.Item1,
                    x.From(range.Item1), y.From(range.Item1))
            );
        }

        public override void Copy(int n, ArraySlice<double> x, ArraySlice<double> y)
        {
            // Unit strides on both sides copy the n values in one Array.Copy call, which is
            // correct even when x and y overlap in the same array.
            if (x.Stride == 1 && y.Stride == 1)
            {
                Array.Copy(x.Values, x.Offset, y.Values, y.Offset, n);
                return;
            }
            // Other strides are copied range by range on the serial instance.
            Parallel.ForEach(
                Partitioner.Create(0, n),
                range => ManagedLinearAlgebraOperations.Instance.Copy(range.Item2 - range.Item1,
                    x.From(range.Item1), y.From(range.Item1))
            );
        }

        /// <summary>
        /// Computes the Euclidean norm serially as scale·sqrt(ssq), keeping scale as the largest
        /// absolute value seen. Each term is divided by scale before squaring, so no square
        /// overflows or underflows. Example: x = [3, 4]. After 3: scale = 3, ssq = 1. Then 4
        /// exceeds scale, so q = 0.75, scale = 4, ssq = 1 + 0.5625 = 1.5625, and the result is
        /// 4·1.25 = 5.
        /// </summary>
        public override double TwoNorm(int n, ArraySlice<double> x)
        {
            // Leading zeros are skipped before the loop. Otherwise the first t/scale would be 0/0,
            // which is NaN. An empty or all-zero x returns 0.
            int i = 0;
            while (i < n && x[i] == 0) i++;
            if (i == n) return 0;
            double t;
            double scale = 0.0;
            double ssq = 1.0;
            for (; i < n; i++)
            {
                t = Math.Abs(x[i]);
                // A new maximum rescales the sum already gathered by (old scale / new scale)² and
                // adds 1 for the new maximum itself, which is then the largest term.
                if (scale < t)
                {
                    double q = scale / t;
                    scale = t;
                    ssq = 1.0 + ssq * (q * q);
                }
                else
                {
                    double q = t / scale;
                    ssq += q * q;
                }
            }
            return scale * Math.Sqrt(ssq);
        }

        /// <summary>
        /// Sums the one-norms of the ranges, each computed by the serial instance, under a lock, in
        /// the same way as DotProduct.
        /// </summary>
        public override double OneNorm(int n, ArraySlice<double> x)
        {
            double result = 0;
            object sync = new object();
            Parallel.ForEach(
                Partitioner.Create(0, n),
                range =>
                {
                    var localResult = ManagedLinearAlgebraOperations.Instance.OneNorm(range.Item2 - range.Item1,
                        x.From(range.Item1));
                    lock (sync)
                    {
                        result += localResult;
                    }
                }
            );
            return result;
        }

        /// <summary>
        /// Finds the position of the largest absolute value in one serial pass and returns it
        /// 1-based. Ties keep the first position, because a later value must be strictly larger to
        /// win. With n = 0, or when every entry is zero, the result is 1. Example: [1, -5, 5] keeps
        /// 0-based index 1 and returns 2.
        /// </summary>
        public override int AbsoluteMaxIndex(int n, ArraySlice<double> x)
        {
            double maxValue = 0;
            int maxIndex = 0;
            if (x.Stride == 1)
                for (int i = 0; i < n; i++)
                {
                    double value = Math.Abs(x[i]);
                    // Written as !(value <= maxValue) rather than value > maxValue, so a NaN entry
                    // takes the index when it is reached.
                    if (!(value <= maxValue))
                    {
                        maxIndex = i;
                        maxValue = value;
                    }
                }
            else
            {
                // The strided branch walks Values directly from Offset, adding Stride each step,
                // while i counts logical positions for the returned index.
                int index = x.Offset;
                for (int i = 0; i < n; i++)
                {
                    double value = Math.Abs(x.Values[index]);
                    if (!(value <= maxValue))
                    {
                        maxIndex = i;
                        maxValue = value;
                    }
                    index += x.Stride;
                }
            }
            return 1 + maxIndex;
        }

        /// <summary>
        /// Building a rotation uses only scalars, so it runs on the serial instance.
        /// </summary>
        public override void CreateGivensRotation(ref double a, ref double b, ref double c, ref double s)
        {
            ManagedLinearAlgebraOperations.Instance.CreateGivensRotation(ref a, ref b, ref c, ref s);
        }

        /// <summary>
        /// Applies the plane rotation range by range. Each element pair of x and y is updated
        /// independently, so the ranges can run at the same time.
        /// </summary>
        public override void Rotate(int n, ArraySlice<double> x, ArraySlice<double> y, double c, double s)
        {
            Parallel.ForEach(
                Partitioner.Create(0, n),
                range => ManagedLinearAlgebraOperations.Instance.Rotate(range.Item2 - range.Item1,
                    x.From(range.Item1), y.From(range.Item1), c, s)
            );
        }

        /// <summary>
        /// Building a modified rotation only touches the scalars and param, so it runs serially.
        /// </summary>
        public override void CreateModifiedGivensRotation(ref double d1, ref double d2, ref double x1, double y1, double[] param)
        {
            ManagedLinearAlgebraOperations.Instance.CreateModifiedGivensRotation(ref d1, ref d2,
                ref x1, y1, param);
        }

        /// <summary>
        /// Every range reads the same param array and only writes its own elements of x and y.
        /// </summary>
        public override void ApplyModifiedGivensRotation(int n, ArraySlice<double> x, ArraySlice<double> y, double[] param)
        {
            Parallel.ForEach(
                Partitioner.Create(0, n),
                range => ManagedLinearAlgebraOperations.Instance.ApplyModifiedGivensRotation(
                    range.Item2 - range.Item1, x.From(range.Item1), y.From(range.Item1), param)
            );
        }

        #endregion
    }
}
