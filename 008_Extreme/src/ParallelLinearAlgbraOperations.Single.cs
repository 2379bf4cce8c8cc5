/*
 * Implements single-precision vector and matrix kernels that split index ranges across threads
 * with Parallel.ForEach and Partitioner.Create. Each chunk either runs its own loop or calls the
 * sequential routines of the base class's managed instance. Vector routines cut the logical range
 * 0..n-1 into chunks and turn each chunk into storage positions or into slices that start at the
 * chunk's first element. Reductions add per-chunk results under a lock. Matrix routines cut rows
 * or columns into about MaxDegreeOfParallelism chunks, so each task writes only its own part of
 * the output. Triangular matrix-vector products and solves run sequentially because each step
 * updates entries that later steps read, and several band and symmetric routines pass the whole
 * call to the managed implementation.
 */
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
namespace Extreme
{
    /// <summary>
    /// Single-precision operations whose overrides run chunks of work in parallel. The matrix
    /// routines use the shared options both to size chunks and to bound how many tasks run at once.
    /// </summary>
    internal class ParallelLinearAlgebraOperationsOfSingle : ManagedLinearAlgebraOperationsOfSingle
    {
        /// <summary>
        /// Built once in the constructor from buffersize. Only the matrix-level routines pass these
        /// options and read MaxDegreeOfParallelism; the vector routines use the default options and
        /// chunk sizes of Parallel.ForEach and Partitioner.
        /// </summary>
        ParallelOptions parallelization;
        private const float TwoToThe12 = 4096f;
        private const float TwoToThe24 = 1.6777216e+07f;
        /// <summary>
        /// Every later call on this instance reuses the same ParallelOptions, so the degree of
        /// parallelism is fixed per instance.
        /// </summary>
        public ParallelLinearAlgebraOperationsOfSingle(int buffersize) : base(false)
        {
            this.parallelization = ParallelHelper.CreateOptions(buffersize);
        }
        /// <summary>
        /// Scales the n logical entries of x by alpha in place. Each branch maps a chunk of logical
        /// indexes to storage positions, so tasks touch disjoint entries and need no locking. A
        /// zero alpha goes through Elementary.MultiplyByZero for each entry instead of a multiply,
        /// and unit stride gets its own loop that steps by one.
        /// </summary>
        public override void MultiplyInPlace(int n, float alpha, ArraySlice<float> x)
        {
            if (alpha == 0.0f)
            {
                if (x.Stride == 1)
                {
                    Parallel.ForEach(Partitioner.Create(0, n), range =>
                    {
                        int start = x.Offset + range.Item1;
                        int end = x.Offset + range.Item2;
                        for (int i = start; i < end; i++)
                        {
                            // i is an absolute storage position (Offset already added), so
                            // Values is indexed directly, unlike TwoNorm and AbsoluteMaxIndex,
                            // which index x with logical positions 0..n-1.
                            x.Values[i] = Elementary.MultiplyByZero(x.Values[i]);
                        }
                    });
                }
                else
                {
                    // Logical index k sits at Offset + k * Stride. For Offset 2, Stride 3 and
                    // chunk [4, 6), start is 14 and end is 20, so the loop visits positions 14 and
                    // 17.
                    Parallel.ForEach(Partitioner.Create(0, n), range =>
                    {
                        int start = x.Offset + range.Item1 * x.Stride;
                        int end = x.Offset + range.Item2 * x.Stride;
                        for (int j = start; j < end; j += x.Stride)
                        {
                            x.Values[j] = Elementary.MultiplyByZero(x.Values[j]);
                        }
                    });
                }
            }
            else
            {
                if (x.Stride == 1)
                {
                    Parallel.ForEach(Partitioner.Create(0, n), range =>
                    {
                        int start = x.Offset + range.Item1;
                        int end = x.Offset + range.Item2;
                        for (int k = start; k < end; k++)
                        {
                            x.Values[k] *= alpha;
                        }
                    });
                }
                else
                {
                    Parallel.ForEach(Partitioner.Create(0, n), range =>
                    {
                        int start = x.Offset + range.Item1 * x.Stride;
                        int end = x.Offset + range.Item2 * x.Stride;
                        for (int l = start; l < end; l += x.Stride)
                        {
                            x.Values[l] *= alpha;
                        }
                    });
                }
            }
        }
        /// <summary>
        /// Computes y += alpha * x over n entries. Chunks cover disjoint logical ranges, so each
        /// task updates only its own entries of y. When alpha is 1, a loop without the multiply is
        /// used.
        /// </summary>
        public override void MultiplyAndAddInPlace(int n, float alpha, ArraySlice<float> x, ArraySlice<float> y)
        {
            if (x.Stride == 1 && y.Stride == 1)
            {
                if (alpha == 1f)
                {
                    Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
                    {
                        int start = x.Offset + range.Item1;
                        int end = x.Offset + range.Item2;
                        // Converts an x storage position to the matching y position. With x.Offset
                        // 5 and y.Offset 0, chunk [0, 3) runs i over 5, 6, 7 and writes
                        // y.Values[0], [1] and [2].
                        int yOffset = y.Offset - x.Offset;
                        for (int i = start; i < end; i++)
                        {
                            y.Values[i + yOffset] += x.Values[i];
                        }
                    });
                }
                else
                {
                    Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
                    {
                        int start = x.Offset + range.Item1;
                        int end = x.Offset + range.Item2;
                        int yOffset = y.Offset - x.Offset;
                        for (int i = start; i < end; i++)
                        {
                            y.Values[i + yOffset] += alpha * x.Values[i];
                        }
                    });
                }
            }
            else
            {
                // For a negative stride, logical element 0 sits at the far end of storage, so the
                // start moves forward by (n - 1) * |Stride|. With n 4, Stride -2 and Offset 0,
                // ixOffset is 6, and elements 0 to 3 are read at positions 6, 4, 2 and 0.
                int ixOffset = x.Offset;
                int iyOffset = y.Offset;
                if (x.Stride < 0)
                {
                    ixOffset = x.Offset + (1 - n) * x.Stride;
                }
                if (y.Stride < 0)
                {
                    iyOffset = y.Offset + (1 - n) * y.Stride;
                }
                if (alpha == 1f)
                {
                    Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
                    {
                        // Each chunk derives its starting positions from range.Item1 alone, so no
                        // task depends on a running index kept by another task.
                        int ix = ixOffset + range.Item1 * x.Stride;
                        int iy = iyOffset + range.Item1 * y.Stride;
                        for (int i = range.Item1; i < range.Item2; i++)
                        {
                            y.Values[iy] += x.Values[ix];
                            ix += x.Stride;
                            iy += y.Stride;
                        }
                    });
                }
                else
                {
                    Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
                    {
                        int ix = ixOffset + range.Item1 * x.Stride;
                        int iy = iyOffset + range.Item1 * y.Stride;
                        for (int i = range.Item1; i < range.Item2; i++)
                        {
                            y.Values[iy] += alpha * x.Values[ix];
                            ix += x.Stride;
                            iy += y.Stride;
                        }
                    });
                }
            }
        }
        /// <summary>
        /// Each chunk's partial dot product comes from the sequential managed routine applied to
        /// the slices starting at the chunk's first element, and is then added into sum. The order
        /// of these additions depends on scheduling, so the rounded float result can differ
        /// slightly between runs.
        /// </summary>
        public override float DotProduct(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            float sum = 0;
            object syncRoot = new object();
            Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
            {
                float localSum = ManagedLinearAlgebraOperationsOfSingle.managed.DotProduct(range.Item2 - range.Item1, x.From(range.Item1), y.From(range.Item1));
                // The lock stops concurrent += operations on the captured sum from overwriting one
                // another.
                lock (syncRoot)
                {
                    sum += localSum;
                }
            });
            return sum;
        }
        /// <summary>
        /// Each task swaps its own disjoint range of x and y through the sequential routine.
        /// </summary>
        public override void Swap(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperationsOfSingle.managed.Swap(range.Item2 - range.Item1, x.From(range.Item1), y.From(range.Item1));
            });
        }
        /// <summary>
        /// Copies n entries of x into y. When both strides are 1, a single Array.Copy runs on the
        /// calling thread. Other strides are copied chunk by chunk in parallel through the managed
        /// routine.
        /// </summary>
        public override void Copy(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            if (x.Stride == 1 && y.Stride == 1)
            {
                Array.Copy(x.Values, x.Offset, y.Values, y.Offset, n);
                return;
            }
            Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperationsOfSingle.managed.Copy(range.Item2 - range.Item1, x.From(range.Item1), y.From(range.Item1));
            });
        }
        /// <summary>
        /// Computes the Euclidean norm sequentially. It keeps a running scale and a sum of squared
        /// ratios to that scale, so squaring very large or very small entries does not overflow or
        /// underflow before the square root.
        /// </summary>
        public override float TwoNorm(int n, ArraySlice<float> x)
        {
            // Leading zeros are skipped so that scale starts at the first nonzero magnitude. An
            // empty or all-zero vector returns 0 and never divides by scale.
            int index = 0;
            while (index < n && x[index] == 0f)
            {
                index++;
            }
            if (index == n)
            {
                return 0f;
            }
            // ssq starts at 1, and a first nonzero entry of finite magnitude takes the larger
            // branch with ratio 0. That leaves ssq at 1 and sets scale to that entry's magnitude.
            float scale = 0f;
            float ssq = 1f;
            while (index < n)
            {
                float absxi = (float)Math.Abs(x[index]);
                // A larger entry becomes the new scale, and the sum so far is rescaled by (old /
                // new) squared. For entries 3 then 4: after 3, scale is 3 and ssq is 1. At 4,
                // ratio is 0.75 and ssq becomes 1.5625. The result is 4 * 1.25 = 5.
                if (scale < absxi)
                {
                    float ratio = scale / absxi;
                    scale = absxi;
                    ssq = 1f + ssq * (ratio * ratio);
                }
                else
                {
                    // An entry no larger than scale adds its squared ratio, which is at most 1, so
                    // ssq grows slowly and stays representable.
                    float ratio = absxi / scale;
                    ssq += ratio * ratio;
                }
                index++;
            }
            return scale * (float)Math.Sqrt(ssq);
        }
        /// <summary>
        /// Adds the managed OneNorm of each chunk into norm under a lock. As in DotProduct, the
        /// order of these additions depends on scheduling.
        /// </summary>
        public override float OneNorm(int n, ArraySlice<float> x)
        {
            float norm;
            norm = 0f;
            object syncRoot = new object();
            Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
            {
                float localNorm = ManagedLinearAlgebraOperationsOfSingle.managed.OneNorm(range.Item2 - range.Item1, x.From(range.Item1));
                lock (syncRoot)
                {
                    norm += localNorm;
                }
            });
            return norm;
        }
        /// <summary>
        /// Sequentially returns the 1-based position of the entry with the largest magnitude. Only
        /// a strictly larger value replaces maxAbs, so ties keep the earlier index. For n of 0, or
        /// for all-zero entries, the result is 1.
        /// </summary>
        public override int AbsoluteMaxIndex(int n, ArraySlice<float> x)
        {
            float maxAbs = 0f;
            int result = 0;
            if (x.Stride == 1)
            {
                for (int i = 0; i < n; i++)
                {
                    float abs = (float)Math.Abs(x[i]);
                    if (!(abs <= maxAbs))
                    {
                        result = i;
                        maxAbs = abs;
                    }
                }
            }
            else
            {
                // For a non-unit stride, the storage position steps by Stride while j counts
                // logical positions, and result records the logical position.
                int index = x.Offset;
                for (int j = 0; j < n; j++)
                {
                    float abs = (float)Math.Abs(x.Values[index]);
                    if (!(abs <= maxAbs))
                    {
                        result = j;
                        maxAbs = abs;
                    }
                    index += x.Stride;
                }
            }
            // Converts the 0-based logical index into the 1-based position returned to callers.
            return 1 + result;
        }
        /// <summary>
        /// Building a rotation is scalar work, so it goes straight to the managed routine, as
        /// CreateModifiedGivensRotation does below.
        /// </summary>
        public override void CreateGivensRotation(ref float a, ref float b, ref float c, ref float s)
        {
            ManagedLinearAlgebraOperationsOfSingle.managed.CreateGivensRotation(ref a, ref b, ref c, ref s);
        }
        /// <summary>
        /// Each chunk passes its own pair of sub-slices of x and y, with the same c and s, to the
        /// managed Rotate.
        /// </summary>
        public override void Rotate(int n, ArraySlice<float> x, ArraySlice<float> y, float c, float s)
        {
            Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperationsOfSingle.managed.Rotate(range.Item2 - range.Item1, x.From(range.Item1), y.From(range.Item1), c, s);
            });
        }
        public override void CreateModifiedGivensRotation(ref float d1, ref float d2, ref float x1, float y1, float[] param)
        {
            ManagedLinearAlgebraOperationsOfSingle.managed.CreateModifiedGivensRotation(ref d1, ref d2, ref x1, y1, param);
        }
        /// <summary>
        /// All chunks receive the same param array and apply it to their own sub-slices of x and y.
        /// </summary>
        public override void ApplyModifiedGivensRotation(int n, ArraySlice<float> x, ArraySlice<float> y, float[] param)
        {
            Parallel.ForEach(Partitioner.Create(0, n), delegate(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperationsOfSingle.managed.ApplyModifiedGivensRotation(range.Item2 - range.Item1, x.From(range.Item1), y.From(range.Item1), param);
            });
        }
        /// <summary>
        /// Computes the matrix-vector product into y by splitting the output into about
        /// MaxDegreeOfParallelism blocks and running the managed routine on each block. The chunk
        /// size 1 + (n - 1) / MaxDegreeOfParallelism is a rounded-up division. For 10 and 4 workers
        /// it is 3, giving ranges [0,3), [3,6), [6,9) and [9,10).
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, float alpha, Array2D<float> a, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            // A transposed product splits the columns of a, the rows of the transpose, instead, so
            // each chunk again writes only its own block of y.
            if ((transA & TransposeOperation.Transpose) != 0)
            {
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    // a.From(0, range.Item1) starts at the chunk's first column. m stays whole
                    // because each entry of this chunk of y needs all m rows of its column.
                    ManagedLinearAlgebraOperationsOfSingle.managed.MultiplyAndAddInPlace(transA, m, range.Item2 - range.Item1, alpha, a.From(0, range.Item1), x, beta, y.From(range.Item1));
                });
                return;
            }
            // Without transposition, the rows of a are split. Each chunk gets the block of a
            // starting at row range.Item1 with all n columns, the whole of x, and the matching
            // block of y.
            int rangeSize = 1 + (m - 1) / this.parallelization.MaxDegreeOfParallelism;
            Parallel.ForEach(Partitioner.Create(0, m, rangeSize), this.parallelization, delegate(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperationsOfSingle.managed.MultiplyAndAddInPlace(transA, range.Item2 - range.Item1, n, alpha, a.From(range.Item1, 0), x, beta, y.From(range.Item1));
            });
        }
        /// <summary>
        /// Computes x = op(A) x for a triangular A. It picks one of eight sequential kernels by
        /// stored triangle, transpose value and diagonal kind, and each kernel overwrites x in an
        /// order that keeps unread inputs intact.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        ParallelLinearAlgebraOperationsOfSingle.UpperMultiply(n, a, x);
                        return;
                    }
                    ParallelLinearAlgebraOperationsOfSingle.UpperUnitMultiply(n, a, x);
                    return;
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        ParallelLinearAlgebraOperationsOfSingle.UpperTransposeMultiply(n, a, x);
                        return;
                    }
                    ParallelLinearAlgebraOperationsOfSingle.UpperUnitTransposeMultiply(n, a, x);
                    return;
                }
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        ParallelLinearAlgebraOperationsOfSingle.LowerMultiply(n, a, x);
                        return;
                    }
                    ParallelLinearAlgebraOperationsOfSingle.LowerUnitMultiply(n, a, x);
                    return;
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        ParallelLinearAlgebraOperationsOfSingle.LowerTransposeMultiply(n, a, x);
                        return;
                    }
                    ParallelLinearAlgebraOperationsOfSingle.LowerUnitTransposeMultiply(n, a, x);
                    return;
                }
            }
        }
        /// <summary>
        /// Column-oriented product with an upper triangle. Step i adds x[i] times the part of
        /// column i above the diagonal into x[0..i-1], then multiplies x[i] by the diagonal entry.
        /// Steps before i write only entries 0..i-1, so x[i] still holds its input value when step
        /// i reads it. For n 2 this gives x0 = a00 x0 + a01 x1 and x1 = a11 x1.
        /// </summary>
        private static void UpperMultiply(int n, Array2D<float> A, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                // With unit stride, x is wrapped as an Array1D built from x.Values and x.Offset so
                // the array-based Axpy overload can be called. The strided branch below performs
                // the same steps on x directly.
                Array1D<float> values = new Array1D<float>(x.Values, x.Offset);
                for (int i = 0; i < n; i++)
                {
                    Array1D<float> column = A.Column(i);
                    BLAS.Axpy(i, values.Values, values.Offset, values[i], column.Values, column.Offset);
                    values[i] *= column[i];
                }
                return;
            }
            for (int j = 0; j < n; j++)
            {
                Array1D<float> column = A.Column(j);
                BLAS.Axpy(j, x, x[j], column);
                x[j] *= column[j];
            }
        }
        /// <summary>
        /// Same sweep without the diagonal multiply. It starts at column 1 because column 0 has no
        /// entries above the diagonal.
        /// </summary>
        private static void UpperUnitMultiply(int n, Array2D<float> A, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                Array1D<float> values = new Array1D<float>(x.Values, x.Offset);
                for (int i = 1; i < n; i++)
                {
                    Array1D<float> column = A.Column(i);
                    BLAS.Axpy(i, values.Values, values.Offset, values[i], column.Values, column.Offset);
                }
                return;
            }
            for (int j = 1; j < n; j++)
            {
                BLAS.Axpy(j, x, x[j], A.Column(j));
            }
        }
        /// <summary>
        /// Transposed upper product: the new x[j] is the dot product of column j, rows 0..j, with
        /// x[0..j]. It runs from j = n - 1 down to 0, so the earlier entries it reads are still
        /// inputs. Here i counts from the end, so j = n - i and the length is j + 1.
        /// </summary>
        private static void UpperTransposeMultiply(int n, Array2D<float> A, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                Array1D<float> values = new Array1D<float>(x.Values, x.Offset);
                for (int i = 1; i <= n; i++)
                {
                    values[n - i] = BLAS.Dot(n - i + 1, values, A.Column(n - i));
                }
                return;
            }
            for (int j = 1; j <= n; j++)
            {
                x[n - j] = BLAS.Dot(n - j + 1, x, A.Column(n - j));
            }
        }
        /// <summary>
        /// With a unit diagonal, the dot product leaves out the diagonal and adds to the entry
        /// instead of replacing it. The first entry is left unchanged.
        /// </summary>
        private static void UpperUnitTransposeMultiply(int n, Array2D<float> A, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                Array1D<float> values = new Array1D<float>(x.Values, x.Offset);
                for (int i = 1; i < n; i++)
                {
                    values[n - i] += BLAS.Dot(n - i, values, A.Column(n - i));
                }
                return;
            }
            for (int j = 1; j < n; j++)
            {
                x[n - j] += BLAS.Dot(n - j, x, A.Column(n - j));
            }
        }
        /// <summary>
        /// Lower-triangle product, done from the last column back. The step for column index adds
        /// x[index] times the part of that column below the diagonal into x[index+1..n-1], which is
        /// i - 1 = n - 1 - index entries, and then scales x[index] by the diagonal. Steps already
        /// done wrote only entries after index, so x[index] is still its input.
        /// </summary>
        private static void LowerMultiply(int n, Array2D<float> A, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                Array1D<float> values = new Array1D<float>(x.Values, x.Offset);
                for (int i = 1; i <= n; i++)
                {
                    int index = n - i;
                    Array1D<float> column = A.Column(index);
                    BLAS.Axpy(i - 1, values.From(index + 1), values[index], column.From(index + 1));
                    values[index] *= column[index];
                }
                return;
            }
            for (int j = 1; j <= n; j++)
            {
                int index = n - j;
                Array1D<float> column = A.Column(index);
                BLAS.Axpy(j - 1, x.From(index + 1), x[index], column.From(index + 1));
                x[index] *= column[index];
            }
        }
        /// <summary>
        /// Unit-diagonal version. The last column has nothing below its diagonal, so the loop
        /// starts at i = 2, which is index n - 2.
        /// </summary>
        private static void LowerUnitMultiply(int n, Array2D<float> A, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                Array1D<float> values = new Array1D<float>(x.Values, x.Offset);
                for (int i = 2; i <= n; i++)
                {
                    int index = n - i;
                    Array1D<float> column = A.Column(index);
                    BLAS.Axpy(i - 1, values.From(index + 1), values[index], column.From(index + 1));
                }
                return;
            }
            for (int j = 2; j <= n; j++)
            {
                int index = n - j;
                Array1D<float> column = A.Column(index);
                BLAS.Axpy(j - 1, x.From(index + 1), x[index], column.From(index + 1));
            }
        }
        /// <summary>
        /// Transposed lower product: x[j] becomes the dot product of column j from the diagonal
        /// down with x[j..n-1]. Ascending j is needed because the entries at and after j must still
        /// be inputs.
        /// </summary>
        private static void LowerTransposeMultiply(int n, Array2D<float> A, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                Array1D<float> values = new Array1D<float>(x.Values, x.Offset);
                for (int i = 0; i < n; i++)
                {
                    values[i] = BLAS.Dot(n - i, values.From(i), A.ColumnFrom(i, i));
                }
                return;
            }
            for (int j = 0; j < n; j++)
            {
                x[j] = BLAS.Dot(n - j, x.From(j), A.ColumnFrom(j, j));
            }
        }
        /// <summary>
        /// Unit-diagonal transposed lower product. It adds the dot product of column j below the
        /// diagonal with x[j+1..] to x[j], which accounts for the diagonal 1. The last entry has
        /// nothing after it and is left unchanged.
        /// </summary>
        private static void LowerUnitTransposeMultiply(int n, Array2D<float> A, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                Array1D<float> values = new Array1D<float>(x.Values, x.Offset);
                for (int i = 0; i < n - 1; i++)
                {
                    values[i] += BLAS.Dot(n - i - 1, values.From(i + 1), A.ColumnFrom(i + 1, i));
                }
                return;
            }
            for (int j = 0; j < n - 1; j++)
            {
                x[j] += BLAS.Dot(n - j - 1, x.From(j + 1), A.ColumnFrom(j + 1, j));
            }
        }
        /// <summary>
        /// Solves op(A) x = b in place, with b passed in x, by choosing one of eight sequential
        /// substitution kernels by stored triangle, transpose value and diagonal kind.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        ParallelLinearAlgebraOperationsOfSingle.UpperSolve(n, a, x);
                        return;
                    }
                    ParallelLinearAlgebraOperationsOfSingle.UpperUnitSolve(n, a, x);
                    return;
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        ParallelLinearAlgebraOperationsOfSingle.UpperTransposeSolve(n, a, x);
                        return;
                    }
                    ParallelLinearAlgebraOperationsOfSingle.UpperUnitTransposeSolve(n, a, x);
                    return;
                }
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        ParallelLinearAlgebraOperationsOfSingle.LowerSolve(n, a, x);
                        return;
                    }
                    ParallelLinearAlgebraOperationsOfSingle.LowerUnitSolve(n, a, x);
                    return;
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        ParallelLinearAlgebraOperationsOfSingle.LowerTransposeSolve(n, a, x);
                        return;
                    }
                    ParallelLinearAlgebraOperationsOfSingle.LowerUnitTransposeSolve(n, a, x);
                    return;
                }
            }
        }
        /// <summary>
        /// Back substitution by columns. After the division x[i] is final, and its contribution is
        /// removed from x[0..i-1] before those entries are solved. For A = [[2,1],[0,4]] and b =
        /// [5,8], x1 = 2 and x0 becomes 3, then 1.5. A zero diagonal entry yields an infinity or
        /// NaN from float division rather than an exception.
        /// </summary>
        private static void UpperSolve(int n, Array2D<float> A, ArraySlice<float> x)
        {
            for (int i = n - 1; i >= 0; i--)
            {
                Array1D<float> column = A.Column(i);
                x[i] /= column[i];
                BLAS.Axpy(i, x, -x[i], column);
            }
        }
        /// <summary>
        /// Same sweep with a unit diagonal, so there is no division. The step at i = 0 makes an
        /// Axpy of length 0.
        /// </summary>
        private static void UpperUnitSolve(int n, Array2D<float> A, ArraySlice<float> x)
        {
            for (int i = n - 1; i >= 0; i--)
            {
                BLAS.Axpy(i, x, -x[i], A.Column(i));
            }
        }
        /// <summary>
        /// Forward substitution by columns. x[i] is finished after the division and is then removed
        /// from the n - i - 1 entries below it, using column i under the diagonal.
        /// </summary>
        private static void LowerSolve(int n, Array2D<float> A, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
            {
                Array1D<float> column = A.Column(i);
                x[i] /= column[i];
                BLAS.Axpy(n - (i + 1), x.From(i + 1), -x[i], column.From(i + 1));
            }
        }
        /// <summary>
        /// Unit-diagonal forward substitution. ColumnFrom(i + 1, i) supplies column i starting just
        /// below the diagonal.
        /// </summary>
        private static void LowerUnitSolve(int n, Array2D<float> A, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
            {
                BLAS.Axpy(n - (i + 1), x.From(i + 1), -x[i], A.ColumnFrom(i + 1, i));
            }
        }
        /// <summary>
        /// The transpose of an upper triangle is lower triangular, so this solve runs forward. x[i]
        /// subtracts the dot product of column i above the diagonal with the already solved
        /// x[0..i-1], then divides by the diagonal.
        /// </summary>
        private static void UpperTransposeSolve(int n, Array2D<float> A, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
            {
                Array1D<float> column = A.Column(i);
                x[i] = (x[i] - BLAS.Dot(i, column, x)) / column[i];
            }
        }
        /// <summary>
        /// Unit-diagonal variant of UpperTransposeSolve, without the division.
        /// </summary>
        private static void UpperUnitTransposeSolve(int n, Array2D<float> A, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
            {
                x[i] -= BLAS.Dot(i, A.Column(i), x);
            }
        }
        /// <summary>
        /// This dot product reads the entries after i, so i must decrease.
        /// </summary>
        private static void LowerTransposeSolve(int n, Array2D<float> A, ArraySlice<float> x)
        {
            for (int i = n - 1; i >= 0; i--)
            {
                Array1D<float> column = A.Column(i);
                // The dot product uses the part of column i below the diagonal, matched with x
                // entries already solved in earlier iterations.
                x[i] = (x[i] - BLAS.Dot(n - (i + 1), column.From(i + 1), x.From(i + 1))) / column[i];
            }
        }
        /// <summary>
        /// Unit-diagonal variant of LowerTransposeSolve, also running from the last entry back and
        /// without the division.
        /// </summary>
        private static void LowerUnitTransposeSolve(int n, Array2D<float> A, ArraySlice<float> x)
        {
            for (int i = n - 1; i >= 0; i--)
            {
                x[i] -= BLAS.Dot(n - (i + 1), A.ColumnFrom(i + 1, i), x.From(i + 1));
            }
        }
        /// <summary>
        /// This overload, and the symmetric rank, band and band triangular overloads below, pass
        /// the whole call to the sequential managed instance.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, float alpha, Array2D<float> a, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            ParallelLinearAlgebraOperationsOfSingle.managed.SymmetricMultiplyAndAddInPlace(storedTriangle, n, alpha, a, x, beta, y);
        }
        /// <summary>
        /// Adds alpha * x * y^T to the m-by-n matrix a. Columns are split so each task updates only
        /// its own columns: column i receives alpha * y[i] times x. Columns whose y[i] is 0 are
        /// skipped. With unit stride, x is passed as an Array1D.
        /// </summary>
        public override void RankUpdate(int m, int n, float alpha, ArraySlice<float> x, ArraySlice<float> y, Array2D<float> a)
        {
            if (x.Stride == 1)
            {
                Array1D<float> xValues = x.AsArray1D();
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    for (int i = range.Item1; i < range.Item2; i++)
                    {
                        if (y[i] != 0f)
                        {
                            BLAS.Axpy(m, a.Column(i), alpha * y[i], xValues);
                        }
                    }
                });
                return;
            }
            Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
            {
                for (int i = range.Item1; i < range.Item2; i++)
                {
                    if (y[i] != 0f)
                    {
                        BLAS.Axpy(m, a.Column(i), alpha * y[i], x);
                    }
                }
            });
        }
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, float alpha, ArraySlice<float> x, Array2D<float> a)
        {
            ParallelLinearAlgebraOperationsOfSingle.managed.SymmetricRankUpdate(storedTriangle, n, alpha, x, a);
        }
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, float alpha, ArraySlice<float> x, ArraySlice<float> y, Array2D<float> a)
        {
            ParallelLinearAlgebraOperationsOfSingle.managed.SymmetricRankUpdate(storedTriangle, n, alpha, x, y, a);
        }
        public override void BandMultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int kl, int ku, float alpha, Array2D<float> a, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            ParallelLinearAlgebraOperationsOfSingle.managed.BandMultiplyAndAddInPlace(transA, m, n, kl, ku, alpha, a, x, beta, y);
        }
        public override void BandSymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, int k, float alpha, Array2D<float> a, ArraySlice<float> x, float beta, ArraySlice<float> y)
        {
            ParallelLinearAlgebraOperationsOfSingle.managed.BandSymmetricMultiplyAndAddInPlace(storedTriangle, n, k, alpha, a, x, beta, y);
        }
        public override void BandTriangularMultiplyInPlace(MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            ParallelLinearAlgebraOperationsOfSingle.managed.BandTriangularMultiplyInPlace(storedTriangle, transA, diag, n, k, a, x);
        }
        public override void BandTriangularSolveInPlace(MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            ParallelLinearAlgebraOperationsOfSingle.managed.BandTriangularSolveInPlace(storedTriangle, transA, diag, n, k, a, x);
        }
        /// <summary>
        /// Scales an m-by-n block stored by columns. When m equals the leading dimension the
        /// columns are adjacent, so the block is one run of m * n entries handed to
        /// MultiplyInPlace; for example 3 rows, 4 columns and leading dimension 3 give 12 entries.
        /// Otherwise column chunks are scaled in parallel, each by the managed Scale on the block
        /// starting at its first column.
        /// </summary>
        public void Scale(int m, int n, float alpha, Array2D<float> a)
        {
            if (m == a.LeadingDimension)
            {
                this.MultiplyInPlace(m * n, alpha, a.AsArraySlice());
                return;
            }
            Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
            {
                ParallelLinearAlgebraOperationsOfSingle.managed.Scale(m, range.Item2 - range.Item1, alpha, a.From(0, range.Item1));
            });
        }
        /// <summary>
        /// Scales only the stored triangle. In the upper case column i holds rows 0..i, which is i
        /// + 1 entries; in the lower case it holds rows i..n-1, which is n - i entries. An alpha of
        /// 0 fills with zeros instead of multiplying. In the upper case an alpha of 1 returns
        /// without touching a.
        /// </summary>
        public void Scale(int m, int n, MatrixTriangle stored, float alpha, Array2D<float> a)
        {
            if (stored == MatrixTriangle.Upper)
            {
                if (alpha == 0f)
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        for (int i = range.Item1; i < range.Item2; i++)
                        {
                            BLAS.Fill<float>(i + 1, 0f, a.Column(i));
                        }
                    });
                    return;
                }
                if (alpha != 1f)
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        for (int i = range.Item1; i < range.Item2; i++)
                        {
                            BLAS.Scale(i + 1, alpha, a.Column(i));
                        }
                    });
                    return;
                }
            }
            else
            {
                if (alpha == 0f)
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        for (int i = range.Item1; i < range.Item2; i++)
                        {
                            BLAS.Fill<float>(n - i, 0f, a.ColumnFrom(i, i));
                        }
                    });
                    return;
                }
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    for (int i = range.Item1; i < range.Item2; i++)
                    {
                        BLAS.Scale(n - i, alpha, a.ColumnFrom(i, i));
                    }
                });
            }
        }
        /// <summary>
        /// Computes the matrix product one column of c at a time, with columns split into about
        /// MaxDegreeOfParallelism chunks. Column i of c is written only by the task holding i.
        /// Column i of b is used when transB is NoTranspose or ConjugateTranspose, and row i of b
        /// otherwise. transA chooses between MTB.O, called with (m, k), and MTB.AB, called with (k,
        /// m).
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, TransposeOperation transB, int m, int n, int k, float alpha, Array2D<float> a, Array2D<float> b, float beta, Array2D<float> c)
        {
            if (transB == TransposeOperation.NoTranspose || transB == TransposeOperation.ConjugateTranspose)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        int start = range.Item1;
                        int end = range.Item2;
                        for (int i = start; i < end; i++)
                        {
                            MTB.O(m, k, alpha, a, b.Column(i), beta, c.Column(i));
                        }
                    });
                    return;
                }
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    int start = range.Item1;
                    int end = range.Item2;
                    for (int i = start; i < end; i++)
                    {
                        MTB.AB(k, m, alpha, a, b.Column(i), beta, c.Column(i));
                    }
                });
                return;
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.ConjugateTranspose)
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        int start = range.Item1;
                        int end = range.Item2;
                        for (int i = start; i < end; i++)
                        {
                            MTB.O(m, k, alpha, a, b.Row(i), beta, c.Column(i));
                        }
                    });
                    return;
                }
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    int start = range.Item1;
                    int end = range.Item2;
                    for (int i = start; i < end; i++)
                    {
                        MTB.AB(k, m, alpha, a, b.Row(i), beta, c.Column(i));
                    }
                });
                return;
            }
        }
        /// <summary>
        /// Multiplies by a symmetric matrix using only the stored triangle of a. Columns of c are
        /// split across tasks, and each column j is first scaled by beta and then accumulated.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, int m, int n, float alpha, Array2D<float> a, Array2D<float> b, float beta, Array2D<float> c)
        {
            if (side == MatrixOperationSide.Left)
            {
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        for (int j = range.Item1; j < range.Item2; j++)
                        {
                            Array1D<float> bColumn = b.Column(j);
                            Array1D<float> cColumn = c.Column(j);
                            // Left side, upper storage. For each row i, AxpyDot receives cColumn,
                            // temp1 = alpha * b[i, j], the first i rows of column i of a, and
                            // bColumn. Its result temp2, scaled by alpha, is added to c[i]
                            // together with the diagonal term temp1 * a[i, i]. In this way one
                            // stored column stands for both halves of the symmetric matrix.
                            BLAS.Scale(m, beta, cColumn);
                            for (int i = 0; i < m; i++)
                            {
                                Array1D<float> aColumn = a.Column(i);
                                float temp1 = alpha * bColumn[i];
                                float temp2 = BLAS.AxpyDot(i, (ArraySlice<float>)cColumn, temp1, (ArraySlice<float>)aColumn, (ArraySlice<float>)bColumn);
                                cColumn[i] += temp1 * aColumn[i] + alpha * temp2;
                            }
                        }
                    });
                    return;
                }
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    for (int j = range.Item1; j < range.Item2; j++)
                    {
                        Array1D<float> bColumn = b.Column(j);
                        Array1D<float> cColumn = c.Column(j);
                        BLAS.Scale(m, beta, cColumn);
                        // Lower storage runs i downward and uses column i from row i + 1, below
                        // the diagonal, in place of the part above it.
                        for (int i = m - 1; i >= 0; i--)
                        {
                            float temp1 = alpha * bColumn[i];
                            float temp2 = BLAS.AxpyDot(m - (i + 1), (ArraySlice<float>)cColumn.From(i + 1), temp1, (ArraySlice<float>)a.ColumnFrom(i + 1, i), (ArraySlice<float>)bColumn.From(i + 1));
                            cColumn[i] += temp1 * a[i, i] + alpha * temp2;
                        }
                    }
                });
                return;
            }
            else
            {
                // Right side, upper storage. Column j of c gathers each column i of b weighted by
                // the symmetric entry (i, j), read as a[i, j] for i < j, a[j, j] on the diagonal,
                // and a[j, i] for i > j, so only the upper triangle is read.
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        for (int j = range.Item1; j < range.Item2; j++)
                        {
                            Array1D<float> cColumn = c.Column(j);
                            BLAS.Scale(m, beta, cColumn);
                            for (int i = 0; i < j; i++)
                            {
                                BLAS.Axpy(m, cColumn, alpha * a[i, j], b.Column(i));
                            }
                            BLAS.Axpy(m, cColumn, alpha * a[j, j], b.Column(j));
                            for (int i = j + 1; i < n; i++)
                            {
                                BLAS.Axpy(m, cColumn, alpha * a[j, i], b.Column(i));
                            }
                        }
                    });
                    return;
                }
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    for (int j = range.Item1; j < range.Item2; j++)
                    {
                        Array1D<float> cColumn = c.Column(j);
                        BLAS.Scale(m, beta, cColumn);
                        // Lower storage mirrors the upper case: weights left of the diagonal come
                        // from row j of a, and the diagonal and the weights below it come from
                        // column j.
                        ArraySlice<float> aRow = a.Row(j);
                        for (int i = 0; i < j; i++)
                        {
                            BLAS.Axpy(m, cColumn, alpha * aRow[i], b.Column(i));
                        }
                        Array1D<float> aColumn = a.Column(j);
                        BLAS.Axpy(m, cColumn, alpha * aColumn[j], b.Column(j));
                        for (int i = j + 1; i < n; i++)
                        {
                            BLAS.Axpy(m, cColumn, alpha * aColumn[i], b.Column(i));
                        }
                    }
                });
                return;
            }
        }
        /// <summary>
        /// With a on the left, each column of b is transformed independently, so column chunks run
        /// the managed routine in parallel. With a on the right, the columns of b combine with each
        /// other, so the whole call runs sequentially.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int m, int n, float alpha, Array2D<float> a, Array2D<float> b)
        {
            if (side == MatrixOperationSide.Left)
            {
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    ParallelLinearAlgebraOperationsOfSingle.managed.TriangularMultiplyInPlace(side, storedTriangle, transA, diag, m, range.Item2 - range.Item1, alpha, a, b.From(0, range.Item1));
                });
                return;
            }
            ParallelLinearAlgebraOperationsOfSingle.managed.TriangularMultiplyInPlace(side, storedTriangle, transA, diag, m, n, alpha, a, b);
        }
        /// <summary>
        /// Same split as TriangularMultiplyInPlace: with a on the left, each column of b is a
        /// separate system and column chunks are solved in parallel.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int m, int n, float alpha, Array2D<float> a, Array2D<float> b)
        {
            if (side == MatrixOperationSide.Left)
            {
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    ParallelLinearAlgebraOperationsOfSingle.managed.TriangularSolveInPlace(side, storedTriangle, transA, diag, m, range.Item2 - range.Item1, alpha, a, b.From(0, range.Item1));
                });
                return;
            }
            ParallelLinearAlgebraOperationsOfSingle.managed.TriangularSolveInPlace(side, storedTriangle, transA, diag, m, n, alpha, a, b);
        }
        /// <summary>
        /// Rank-k update of the stored triangle of c, split by column. Each task scales its own
        /// columns by beta and then adds alpha times the products, so no two tasks write the same
        /// column. Upper columns hold j + 1 entries and lower ones n - j, so equal-size chunks
        /// carry unequal work.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, float alpha, Array2D<float> a, float beta, Array2D<float> c)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (trans == TransposeOperation.NoTranspose)
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        int start = range.Item1;
                        int end = range.Item2;
                        for (int j = start; j < end; j++)
                        {
                            Array1D<float> cColumn = c.Column(j);
                            BLAS.Scale(j + 1, beta, cColumn);
                            for (int i = 0; i < k; i++)
                            {
                                Array1D<float> aColumn = a.Column(i);
                                // NoTranspose: for each of the k columns of a, rows 0..j of column
                                // j of c receive alpha * a[j, i] times column i of a.
                                BLAS.Axpy(j + 1, cColumn, alpha * aColumn[j], aColumn);
                            }
                        }
                    });
                }
                else
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        int start = range.Item1;
                        int end = range.Item2;
                        for (int j = start; j < end; j++)
                        {
                            Array1D<float> cColumn = c.Column(j);
                            Array1D<float> aj = a.Column(j);
                            BLAS.Scale(j + 1, beta, cColumn);
                            for (int i = 0; i <= j; i++)
                            {
                                // Transpose: entry (i, j) gains alpha times the dot product of
                                // columns i and j of a over k rows, for i from 0 through j.
                                cColumn[i] += alpha * BLAS.Dot(k, a.Column(i), aj);
                            }
                        }
                    });
                    return;
                }
            }
            else
            {
                if (trans == TransposeOperation.NoTranspose)
                {
                    Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                    {
                        int start = range.Item1;
                        int end = range.Item2;
                        for (int j = start; j < end; j++)
                        {
                            Array1D<float> cColumn = c.Column(j);
                            // Lower columns start at the diagonal, so the beta scaling and each
                            // Axpy cover only rows j..n-1.
                            BLAS.Scale(n - j, beta, cColumn.From(j));
                            for (int i = 0; i < k; i++)
                            {
                                Array1D<float> aColumn = a.Column(i);
                                BLAS.Axpy(n - j, cColumn.From(j), alpha * aColumn[j], aColumn.From(j));
                            }
                        }
                    });
                    return;
                }
                Parallel.ForEach(Partitioner.Create(0, n, 1 + (n - 1) / this.parallelization.MaxDegreeOfParallelism), this.parallelization, delegate(Tuple<int, int> range)
                {
                    int start = range.Item1;
                    int end = range.Item2;
                    for (int j = start; j < end; j++)
                    {
                        Array1D<float> cColumn = c.Column(j);
                        // Only rows j through n - 1 of column j belong to the lower triangle.
                        BLAS.Scale(n - j, beta, cColumn.From(j));
                        for (int i = j; i < n; i++)
                        {
                            cColumn[i] += alpha * BLAS.Dot(k, a.Column(i), a.Column(j));
                        }
                    }
                });
            }
        }
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, float alpha, Array2D<float> a, Array2D<float> b, float beta, Array2D<float> c)
        {
            ParallelLinearAlgebraOperationsOfSingle.managed.SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta, c);
        }
    }
}
