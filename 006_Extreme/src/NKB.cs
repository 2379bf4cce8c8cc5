/*
 * Provides BLAS-style dense double-precision operations by overriding
 * ManagedLinearAlgebraOperations. It covers vector scaling, axpy, dot products, norms, swaps,
 * copies, rotations, matrix-vector and matrix-matrix products, triangular multiplies and solves,
 * and rank updates. Each parallel method copies its arguments into a small private closure object,
 * then gives Parallel.ForEach a range partition of vector elements or matrix columns. The closure
 * method runs on each half-open (start, end) range and writes only that range's part of the
 * output; DotProduct and OneNorm instead add partial results into a shared sum under a lock.
 * Per-range work and the operations that are not split are forwarded to bbd, VectorOperations or
 * RKB. The triangular vector routines, TwoNorm and AbsoluteMaxIndex run sequentially on the
 * calling thread.
 */
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Extreme
{
    /// <summary>
    /// The only instance state is parallelOptions. Every call builds its own closure objects, so
    /// per-call arguments never live on the instance.
    /// </summary>
    internal class NKB : ManagedLinearAlgebraOperations
    {

        /// <summary>
        /// Set once in the constructor and only read afterwards. The level-2 and level-3 methods
        /// pass it to Parallel.ForEach and divide their work count by its MaxDegreeOfParallelism to
        /// size ranges. The level-1 vector methods do not use it and let the partitioner choose
        /// range sizes.
        /// </summary>
        private ParallelOptions parallelOptions;
        private const double GivensScale = 4096d;
        /// <summary>
        /// Equals GivensScale squared (4096 × 4096 = 16,777,216), written out as a literal so that
        /// both values stay compile-time constants.
        /// </summary>
        private const double GivensScaleSquared = 1.6777216e+07;
        /// <summary>
        /// The int goes only to XE.fnt, and the returned options become parallelOptions.
        /// </summary>
        public NKB(int a) : base(false)
        {
            parallelOptions = XE.fnt(a);
        }

        /// <summary>
        /// Scales n elements of x in place. The choice among four loops is made once here, on alpha
        /// being zero and on the stride being one, so each task runs a loop with no per-element
        /// branching.
        /// </summary>
        public override void MultiplyInPlace(int n, double alpha, ArraySlice<double> x)
        {
            ScaleClosure closure = new ScaleClosure();
            closure.x = x;
            closure.alpha = alpha;
            // For an alpha of exactly zero, each element is passed through Elementary.O instead of
            // being multiplied by alpha, so this path never forms alpha times the element.
            if (closure.alpha == 0)
            {
                if (closure.x.Stride == 1)
                {
                    // Partitioner.Create(0, n) throws when the end is not above the start, hence
                    // the n > 0 guard; n of zero or less returns without touching x. No
                    // ParallelOptions are passed, so the degree of parallelism is not capped here.
                    if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.ZeroUnitStride));
                    return;
                }
                if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.ZeroStrided));
                return;
            }
            if (closure.x.Stride == 1)
            {
                if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.ScaleUnitStride));
                return;
            }
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.ScaleStrided));
        }

        /// <summary>
        /// Computes y += alpha * x over n elements. The shifted single-index loops need both
        /// strides to be one; any other pair of strides, negative ones included, goes to
        /// StridedAddClosure.
        /// </summary>
        public override void MultiplyAndAddInPlace(int n, double alpha, ArraySlice<double> x, ArraySlice<double> y)
        {
            AddClosure closure = new AddClosure();
            closure.x = x;
            closure.y = y;
            closure.alpha = alpha;
            if (closure.x.Stride == 1 && closure.y.Stride == 1)
            {
                // An alpha of exactly 1 skips the multiply. The result matches the scaled loop
                // because 1 * v equals v.
                if (closure.alpha == 1)
                {
                    if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.AddUnitStride));
                    return;
                }
                if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.AddScaledUnitStride));
                return;
            }
            // StridedAddClosure reads x, y and alpha through owner, so only the two start
            // positions are added to it.
            StridedAddClosure strided = new StridedAddClosure();
            strided.owner = closure;
            strided.xStart = strided.owner.x.Offset;
            strided.yStart = strided.owner.y.Offset;
            // For a negative stride the logical first element sits at the highest position, as in
            // BLAS. With n = 4, offset 10 and stride -2, xStart = 10 + (-3)(-2) = 16, and elements
            // 0 to 3 are read at 16, 14, 12 and 10, so the walk never goes below the offset.
            if (strided.owner.x.Stride < 0)
            {
                strided.xStart = strided.owner.x.Offset + ((-n + 1) * strided.owner.x.Stride);
            }
            if (strided.owner.y.Stride < 0)
            {
                strided.yStart = strided.owner.y.Offset + ((-n + 1) * strided.owner.y.Stride);
            }
            if (strided.owner.alpha == 1)
            {
                if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(strided.AddStrided));
                return;
            }
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(strided.AddScaledStrided));
        }

        /// <summary>
        /// Each range computes its partial dot product through bbd and adds it into closure.sum.
        /// The order in which partials arrive depends on scheduling, so the last bits of the result
        /// can differ between runs. n of zero or less returns 0.
        /// </summary>
        public override double DotProduct(int n, ArraySlice<double> x, ArraySlice<double> y)
        {
            DotProductClosure closure = new DotProductClosure();
            closure.x = x;
            closure.y = y;
            closure.sum = 0;
            closure.syncRoot = new object();
            // sum is read only after Parallel.ForEach returns, and by then every range has
            // finished and added its partial.
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.AddPartialDotProduct));
            return closure.sum;
        }

        /// <summary>
        /// Exchanges n elements of x and y. Each range swaps its own part with bbd.Swap on slices
        /// that start at the range's first logical index.
        /// </summary>
        public override void Swap(int n, ArraySlice<double> x, ArraySlice<double> y)
        {
            SwapClosure closure = new SwapClosure();
            closure.x = x;
            closure.y = y;
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.SwapRange));
        }

        public override void Copy(int n, ArraySlice<double> x, ArraySlice<double> y)
        {
            CopyClosure closure = new CopyClosure();
            closure.x = x;
            closure.y = y;
            // When both strides are one, the copy is a single Array.Copy from offset to offset
            // with no partitioning. That call is also reached with n of zero, which copies
            // nothing. Any other stride pair is split into ranges that are copied through
            // bbd.Copy.
            if (closure.x.Stride == 1)
            {
                if (closure.y.Stride == 1)
                {
                    Array.Copy(closure.x.Values, closure.x.Offset, closure.y.Values, closure.y.Offset, n);
                    return;
                }
            }
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.CopyRange));
        }

        /// <summary>
        /// Computes the Euclidean norm in one sequential pass with a running scale, so squares of
        /// very large or very small entries are never formed directly. The loop keeps the invariant
        /// norm so far = scale * sqrt(sumOfSquares), and every entry is divided by scale before it
        /// is squared.
        /// </summary>
        public override double TwoNorm(int n, ArraySlice<double> x)
        {
            int index = 0;
            // Leading zeros are skipped because, while scale is still 0, the else branch would
            // compute 0 / 0 and produce NaN.
            while (index < n && x[index] == 0)
            {
                index = index + 1;
            }
            // An all-zero vector, or n of zero or less, gives 0.
            if (index == n)
            {
                return 0;
            }
            // Starting with scale 0 and sumOfSquares 1 makes the first nonzero entry take the
            // upper branch with ratio 0. That leaves scale = |x| and sumOfSquares = 1, which
            // already satisfies the invariant.
            double scale = 0;
            double sumOfSquares = 1;
            while (index < n)
            {
                double absValue = System.Math.Abs(x[index]);
                // A new largest magnitude rescales the earlier sum to it. For x = (3, 4): after 3,
                // scale = 3 and sum = 1. At 4, ratio = 0.75, scale = 4 and sum = 1 + 0.5625 =
                // 1.5625, so the result is 4 * 1.25 = 5.
                if (scale < absValue)
                {
                    double ratio = scale / absValue;
                    scale = absValue;
                    sumOfSquares = 1 + (sumOfSquares * (ratio * ratio));
                }
                else
                {
                    // Entries no larger than scale, zeros included, add their squared ratio, which
                    // is at most 1.
                    double ratio = absValue / scale;
                    sumOfSquares = sumOfSquares + (ratio * ratio);
                }
                index = index + 1;
            }
            return scale * System.Math.Sqrt(sumOfSquares);
        }

        /// <summary>
        /// Works like DotProduct: the bbd.OneNorm result for each range is added into a shared sum
        /// under a lock. n of zero or less returns 0.
        /// </summary>
        public override double OneNorm(int n, ArraySlice<double> x)
        {
            OneNormClosure closure = new OneNormClosure();
            closure.x = x;
            closure.sum = 0;
            closure.syncRoot = new object();
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.AddPartialOneNorm));
            return closure.sum;
        }

        /// <summary>
        /// Sequential scan that returns the zero-based index, as the other implementations and the
        /// LAPACK ports that call it do. An empty vector returns 0.
        /// </summary>
        public override int AbsoluteMaxIndex(int n, ArraySlice<double> x)
        {
            double maxValue = 0;
            int maxIndex = 0;
            if (x.Stride == 1)
            {
                for (int i = 0; i < n; i++)
                {
                    double absValue = System.Math.Abs(x[i]);
                    // The test keeps the earliest index on ties, because a later equal magnitude
                    // is not greater. Since maxValue starts at 0, zero entries never replace index
                    // 0, so an all-zero vector also returns 0.
                    if (!(absValue <= maxValue))
                    {
                        maxIndex = i;
                        maxValue = absValue;
                    }
                }
            }
            else
            {
                // The strided path walks the backing array directly from Offset, one Stride per
                // element. i still counts logical positions, so the result is the same zero-based
                // index the unit-stride loop would give.
                int position = x.Offset;
                for (int i = 0; i < n; i++)
                {
                    double absValue = System.Math.Abs(x.Values[position]);
                    if (!(absValue <= maxValue))
                    {
                        maxIndex = i;
                        maxValue = absValue;
                    }
                    position = position + x.Stride;
                }
            }
            return maxIndex;
        }

        /// <summary>
        /// Givens setup is a scalar computation, so it is forwarded unchanged to bbd.
        /// </summary>
        public override void CreateGivensRotation(ref double a, ref double b, ref double c, ref double s)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.CreateGivensRotation(ref a, ref b, ref c, ref s);
        }

        /// <summary>
        /// Applies the rotation with c and s to n independent pairs (x[i], y[i]), so the ranges go
        /// to bbd.Rotate in parallel.
        /// </summary>
        public override void Rotate(int n, ArraySlice<double> x, ArraySlice<double> y, double c, double s)
        {
            RotateClosure closure = new RotateClosure();
            closure.x = x;
            closure.y = y;
            closure.c = c;
            closure.s = s;
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.RotateRange));
        }

        public override void CreateModifiedGivensRotation(ref double d1, ref double d2, ref double x1, double y1, double[] param)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.CreateModifiedGivensRotation(ref d1, ref d2, ref x1, y1, param);
        }

        /// <summary>
        /// Every range receives the same param array through bbd.ApplyModifiedGivensRotation. The
        /// array is shared by all tasks and is only passed on here.
        /// </summary>
        public override void ApplyModifiedGivensRotation(int n, ArraySlice<double> x, ArraySlice<double> y, double[] param)
        {
            ModifiedRotateClosure closure = new ModifiedRotateClosure();
            closure.x = x;
            closure.y = y;
            closure.parameters = param;
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n), new Action<Tuple<int, int>>(closure.RotateRange));
        }

        /// <summary>
        /// Computes y = alpha * op(a) * x + beta * y for an m-by-n matrix a. Each task calls bbd
        /// with a block of a and the matching part of y, and x is passed whole to every task.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, int m, int n, double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)
        {
            MatrixVectorClosure closure = new MatrixVectorClosure();
            closure.trans = transA;
            closure.rows = m;
            closure.columns = n;
            closure.alpha = alpha;
            closure.a = a;
            closure.x = x;
            closure.beta = beta;
            closure.y = y;
            // The elements of y are split into ranges: the rows of a without transposition, its
            // columns with. The range size is ceil(count / MaxDegreeOfParallelism), giving at most
            // that many ranges. For 10 rows and a degree of 4: 1 + 9 / 4 = 3, so the ranges are 3,
            // 3, 3 and 1. MaxDegreeOfParallelism must be positive here.
            int count = transA == TransposeOperation.None ? m : n;
            int rangeSize = 1 + ((count - 1) / this.parallelOptions.MaxDegreeOfParallelism);
            if (count > 0) Parallel.ForEach(Partitioner.Create(0, count, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyRange));
        }

        /// <summary>
        /// Dispatches x := op(a) x for an n-by-n triangular a to one of eight sequential routines.
        /// Conjugate is grouped with NoTranspose because conjugation leaves real entries unchanged.
        /// Any triangle other than Upper is treated as lower, and any diagonal other than
        /// NonUnitTriangular as unit, in which case the diagonal of a is never read.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (MatrixTriangle.Upper == storedTriangle)
            {
                if (TransposeOperation.NoTranspose == transA || TransposeOperation.Conjugate == transA)
                {
                    if (MatrixDiagonal.NonUnitTriangular == diag)
                    {
                        NKB.MultiplyUpper(n, a, x);
                        return;
                    }
                    NKB.MultiplyUnitUpper(n, a, x);
                    return;
                }
                if (MatrixDiagonal.NonUnitTriangular == diag)
                {
                    NKB.MultiplyUpperTransposed(n, a, x);
                    return;
                }
                NKB.MultiplyUnitUpperTransposed(n, a, x);
                return;
            }
            if (TransposeOperation.NoTranspose == transA || TransposeOperation.Conjugate == transA)
            {
                if (MatrixDiagonal.NonUnitTriangular == diag)
                {
                    NKB.MultiplyLower(n, a, x);
                    return;
                }
                NKB.MultiplyUnitLower(n, a, x);
                return;
            }
            if (MatrixDiagonal.NonUnitTriangular == diag)
            {
                NKB.MultiplyLowerTransposed(n, a, x);
                return;
            }
            NKB.MultiplyUnitLowerTransposed(n, a, x);
        }

        /// <summary>
        /// x := A x for upper A, taking columns in ascending order. Column j adds x[j] times rows 0
        /// to j-1 of that column into x[0..j-1], then scales x[j] by the diagonal. Earlier steps
        /// only change entries below index j, so x[j] still holds its input value when read. For n
        /// = 2 the result is (a00 x0 + a01 x1, a11 x1).
        /// </summary>
        private static void MultiplyUpper(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                // For unit stride, x is wrapped as an Array1D over the same backing array and
                // offset, so writes through vector land in x. The strided loop below does the same
                // steps through the slice indexer; the other triangular routines use the same
                // pairing.
                Array1D<double> vector = new Array1D<double>(x.Values, x.Offset);
                for (int j = 0; j < n; j++)
                {
                    Array1D<double> column = a.Column(j);
                    VectorOperations.AddScaled(j, vector.Values, vector.Offset, vector[j], column.Values, column.Offset);
                    vector[j] = vector[j] * column[j];
                }
                return;
            }
            for (int j = 0; j < n; j++)
            {
                Array1D<double> column = a.Column(j);
                VectorOperations.AddScaled(j, x, x[j], column);
                x[j] = x[j] * column[j];
            }
        }

        /// <summary>
        /// Same as MultiplyUpper with an implied unit diagonal. There is no scaling step, and j
        /// starts at 1 because column 0 has no entries above the diagonal.
        /// </summary>
        private static void MultiplyUnitUpper(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                Array1D<double> vector = new Array1D<double>(x.Values, x.Offset);
                for (int j = 1; j < n; j++)
                {
                    Array1D<double> column = a.Column(j);
                    VectorOperations.AddScaled(j, vector.Values, vector.Offset, vector[j], column.Values, column.Offset);
                }
                return;
            }
            for (int j = 1; j < n; j++)
            {
                VectorOperations.AddScaled(j, x, x[j], a.Column(j));
            }
        }

        /// <summary>
        /// x := A^T x for upper A. The new x[i] is the dot product of rows 0 to i of column i with
        /// x[0..i], so i runs from n-1 down to 0. Each x[i] is overwritten only after every larger
        /// index has read it, and the smaller entries it reads are still input values.
        /// </summary>
        private static void MultiplyUpperTransposed(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                Array1D<double> vector = new Array1D<double>(x.Values, x.Offset);
                // k counts steps and n - k is the entry being replaced; the dot length n - k + 1
                // includes the diagonal. For n = 3 the order is x[2] with 3 terms, x[1] with 2,
                // then x[0] with 1.
                for (int k = 1; k <= n; k++)
                {
                    vector[n - k] = VectorOperations.Dot(n - k + 1, vector, a.Column(n - k));
                }
                return;
            }
            for (int k = 1; k <= n; k++)
            {
                x[n - k] = VectorOperations.Dot(n - k + 1, x, a.Column(n - k));
            }
        }

        /// <summary>
        /// Unit-diagonal version: x[i] keeps its own value and adds the dot product of the i
        /// entries above the diagonal. k stops at n - 1, so x[0] is left unchanged.
        /// </summary>
        private static void MultiplyUnitUpperTransposed(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                Array1D<double> vector = new Array1D<double>(x.Values, x.Offset);
                for (int k = 1; k < n; k++)
                {
                    int index = n - k;
                    vector[index] = vector[index] + VectorOperations.Dot(n - k, vector, a.Column(n - k));
                }
                return;
            }
            for (int k = 1; k < n; k++)
            {
                int index = n - k;
                x[index] = x[index] + VectorOperations.Dot(n - k, x, a.Column(n - k));
            }
        }

        /// <summary>
        /// x := A x for lower A, taking columns from n-1 down to 0. Column j adds x[j] times rows
        /// j+1 to n-1 into the entries after j (k - 1 = n - 1 - j of them), then scales x[j]. Going
        /// backward keeps x[j] at its input value when it is read, because only columns with a
        /// smaller index change it.
        /// </summary>
        private static void MultiplyLower(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                Array1D<double> vector = new Array1D<double>(x.Values, x.Offset);
                for (int k = 1; k <= n; k++)
                {
                    int j = n - k;
                    Array1D<double> column = a.Column(j);
                    VectorOperations.AddScaled(k - 1, vector.From(1 + j), vector[j], column.From(1 + j));
                    vector[j] = vector[j] * column[j];
                }
                return;
            }
            for (int k = 1; k <= n; k++)
            {
                int j = n - k;
                Array1D<double> column = a.Column(j);
                VectorOperations.AddScaled(k - 1, x.From(1 + j), x[j], column.From(1 + j));
                x[j] = x[j] * column[j];
            }
        }

        /// <summary>
        /// Unit version: k starts at 2, so j starts at n - 2. The last column has nothing below the
        /// diagonal, and the diagonal is not read.
        /// </summary>
        private static void MultiplyUnitLower(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                Array1D<double> vector = new Array1D<double>(x.Values, x.Offset);
                for (int k = 2; k <= n; k++)
                {
                    int j = n - k;
                    VectorOperations.AddScaled(k - 1, vector.From(1 + j), vector[j], a.Column(j).From(1 + j));
                }
                return;
            }
            for (int k = 2; k <= n; k++)
            {
                int j = n - k;
                VectorOperations.AddScaled(k - 1, x.From(1 + j), x[j], a.Column(j).From(1 + j));
            }
        }

        /// <summary>
        /// x := A^T x for lower A. The new x[j] is the dot product of rows j to n-1 of column j
        /// with x[j..n-1], so j ascends, and those later entries are still input values when read.
        /// </summary>
        private static void MultiplyLowerTransposed(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                Array1D<double> vector = new Array1D<double>(x.Values, x.Offset);
                for (int j = 0; j < n; j++)
                {
                    vector[j] = VectorOperations.Dot(n - j, vector.From(j), a.ColumnFrom(j, j));
                }
                return;
            }
            for (int j = 0; j < n; j++)
            {
                x[j] = VectorOperations.Dot(n - j, x.From(j), a.ColumnFrom(j, j));
            }
        }

        /// <summary>
        /// Unit version: x[j] adds the dot product of the n - j - 1 entries below the diagonal with
        /// x[j+1..]. The loop stops before the last entry, which has nothing below its diagonal.
        /// </summary>
        private static void MultiplyUnitLowerTransposed(int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (x.Stride == 1)
            {
                Array1D<double> vector = new Array1D<double>(x.Values, x.Offset);
                for (int j = 0; j < n - 1; j++)
                {
                    vector[j] = vector[j] + VectorOperations.Dot(n - j - 1, vector.From(1 + j), a.ColumnFrom(1 + j, j));
                }
                return;
            }
            for (int j = 0; j < n - 1; j++)
            {
                x[j] = x[j] + VectorOperations.Dot(n - j - 1, x.From(1 + j), a.ColumnFrom(1 + j, j));
            }
        }

        /// <summary>
        /// Solves op(a) x = b in place, with x holding b on entry, using the same dispatch rules as
        /// the triangular multiply. All eight routines run sequentially.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int n, Array2D<double> a, ArraySlice<double> x)
        {
            if (MatrixTriangle.Upper == storedTriangle)
            {
                if (TransposeOperation.NoTranspose == transA || TransposeOperation.Conjugate == transA)
                {
                    if (MatrixDiagonal.NonUnitTriangular == diag)
                    {
                        NKB.SolveUpper(n, a, x);
                        return;
                    }
                    NKB.SolveUnitUpper(n, a, x);
                    return;
                }
                if (MatrixDiagonal.NonUnitTriangular == diag)
                {
                    NKB.SolveUpperTransposed(n, a, x);
                    return;
                }
                NKB.SolveUnitUpperTransposed(n, a, x);
                return;
            }
            if (TransposeOperation.NoTranspose == transA || TransposeOperation.Conjugate == transA)
            {
                if (MatrixDiagonal.NonUnitTriangular == diag)
                {
                    NKB.SolveLower(n, a, x);
                    return;
                }
                NKB.SolveUnitLower(n, a, x);
                return;
            }
            if (MatrixDiagonal.NonUnitTriangular == diag)
            {
                NKB.SolveLowerTransposed(n, a, x);
                return;
            }
            NKB.SolveUnitLowerTransposed(n, a, x);
        }

        /// <summary>
        /// Back substitution by columns, j from n-1 down. Once x[j] is divided by the diagonal it
        /// is final, and its column is removed from x[0..j-1] before those entries are solved. A
        /// zero diagonal gives infinity or NaN through floating-point division, not an exception.
        /// For a = [[2, 1], [0, 4]] and b = (5, 8): x1 = 2, x0 = 5 - 2 = 3, then x0 = 1.5.
        /// </summary>
        private static void SolveUpper(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                Array1D<double> column = a.Column(j);
                x[j] = x[j] / column[j];
                VectorOperations.AddScaled(j, x, -x[j], column);
            }
        }

        /// <summary>
        /// Unit version: there is no division, and at j = 0 AddScaled receives a count of 0.
        /// </summary>
        private static void SolveUnitUpper(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                VectorOperations.AddScaled(j, x, -x[j], a.Column(j));
            }
        }

        /// <summary>
        /// Forward substitution: j ascends, and each solved x[j] is removed from the n - j - 1
        /// entries below it before they are solved.
        /// </summary>
        private static void SolveLower(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int j = 0; j < n; j++)
            {
                Array1D<double> column = a.Column(j);
                x[j] = x[j] / column[j];
                VectorOperations.AddScaled(n - (j + 1), x.From(1 + j), -x[j], column.From(1 + j));
            }
        }

        /// <summary>
        /// Unit version of SolveLower, with no division.
        /// </summary>
        private static void SolveUnitLower(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int j = 0; j < n; j++)
            {
                VectorOperations.AddScaled(n - (j + 1), x.From(1 + j), -x[j], a.ColumnFrom(1 + j, j));
            }
        }

        /// <summary>
        /// Solves A^T x = b for upper A. A^T is lower, so j ascends: x[j] subtracts the dot product
        /// of the j entries above the diagonal in column j with the already solved x[0..j-1], then
        /// divides by the diagonal.
        /// </summary>
        private static void SolveUpperTransposed(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int j = 0; j < n; j++)
            {
                Array1D<double> column = a.Column(j);
                x[j] = (x[j] - VectorOperations.Dot(j, column, x)) / column[j];
            }
        }

        /// <summary>
        /// Unit version: x[0] is unchanged because its dot product has length 0.
        /// </summary>
        private static void SolveUnitUpperTransposed(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int j = 0; j < n; j++)
            {
                x[j] = x[j] - VectorOperations.Dot(j, a.Column(j), x);
            }
        }

        /// <summary>
        /// Solving with the transpose of a lower matrix uses entries below j, taken from the part
        /// of x after j, so it runs backward from the last entry.
        /// </summary>
        private static void SolveLowerTransposed(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                Array1D<double> column = a.Column(j);
                // The dot length n - (j + 1) is 0 for the last entry, so x[n-1] is only divided by
                // its diagonal.
                x[j] = (x[j] - VectorOperations.Dot(n - (j + 1), column.From(1 + j), x.From(1 + j))) / column[j];
            }
        }

        /// <summary>
        /// Unit version of SolveLowerTransposed: the same backward order, with no division.
        /// </summary>
        private static void SolveUnitLowerTransposed(int n, Array2D<double> a, ArraySlice<double> x)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                x[j] = x[j] - VectorOperations.Dot(n - (j + 1), a.ColumnFrom(j + 1, j), x.From(j + 1));
            }
        }

        /// <summary>
        /// Forwarded whole to bbd without splitting into ranges, as are the other symmetric level-2
        /// forms below.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.SymmetricMultiplyAndAddInPlace(storedTriangle, n, alpha, a, x, beta, y);
        }

        /// <summary>
        /// Computes a += alpha * x * y^T for an m-by-n matrix a by splitting its n columns. Column
        /// j gains alpha * y[j] * x, so each task writes only its own columns, while x and y are
        /// shared and only read.
        /// </summary>
        public override void RankUpdate(int m, int n, double alpha, ArraySlice<double> x, ArraySlice<double> y, Array2D<double> a)
        {
            RankUpdateClosure closure = new RankUpdateClosure();
            closure.y = y;
            closure.rows = m;
            closure.a = a;
            closure.alpha = alpha;
            closure.x = x;
            // For unit-stride x, the slice is converted once with AsArray1D before the loop so
            // that every task reuses one Array1D. Any other stride passes the slice itself. Both
            // paths do the same arithmetic.
            if (closure.x.Stride == 1)
            {
                ContiguousRankUpdateClosure contiguous = new ContiguousRankUpdateClosure();
                contiguous.owner = closure;
                contiguous.x = contiguous.owner.x.AsArray1D();
                // Sized like the matrix-vector split but over columns: n = 7 with a degree of 2
                // gives 1 + 6 / 2 = 4, so the ranges hold 4 and 3 columns.
                int rangeSize = 1 + ((n - 1) / this.parallelOptions.MaxDegreeOfParallelism);
                if (n > 0) Parallel.ForEach(Partitioner.Create(0, n, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(contiguous.UpdateColumns));
                return;
            }
            int stridedRangeSize = 1 + ((n - 1) / this.parallelOptions.MaxDegreeOfParallelism);
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n, stridedRangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.UpdateColumns));
        }

        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, double alpha, ArraySlice<double> x, Array2D<double> a)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.SymmetricRankUpdate(storedTriangle, n, alpha, x, a);
        }

        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, double alpha, ArraySlice<double> x, ArraySlice<double> y, Array2D<double> a)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.SymmetricRankUpdate(storedTriangle, n, alpha, x, y, a);
        }

        /// <summary>
        /// The band routines from here down are forwarded to bbd unchanged and run there without
        /// this class's partitioning.
        /// </summary>
        public override void BandMultiplyAndAddInPlace(TransposeOperation transA, int m, int n, int kl, int ku, double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.BandMultiplyAndAddInPlace(transA, m, n, kl, ku, alpha, a, x, beta, y);
        }

        public override void BandSymmetricMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, int k, double alpha, Array2D<double> a, ArraySlice<double> x, double beta, ArraySlice<double> y)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.BandSymmetricMultiplyAndAddInPlace(storedTriangle, n, k, alpha, a, x, beta, y);
        }

        public override void BandTriangularMultiplyInPlace(MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int n, int k, Array2D<double> a, ArraySlice<double> x)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.BandTriangularMultiplyInPlace(storedTriangle, transA, diag, n, k, a, x);
        }

        public override void BandTriangularSolveInPlace(MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int n, int k, Array2D<double> a, ArraySlice<double> x)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.BandTriangularSolveInPlace(storedTriangle, transA, diag, n, k, a, x);
        }

        /// <summary>
        /// Multiplies the a-by-b matrix e by c in place.
        /// </summary>
        public void RG(int a, int b, double c, Array2D<double> e)
        {
            MatrixScaleClosure closure = new MatrixScaleClosure();
            closure.rows = a;
            closure.factor = c;
            closure.matrix = e;
            // When a equals the leading dimension, the b columns sit back to back with no gap. The
            // whole block is then one run of a * b values handed to MultiplyInPlace; for a = 3, b
            // = 4 and leading dimension 3 that is 12 values.
            if (closure.rows == closure.matrix.LeadingDimension)
            {
                this.MultiplyInPlace(closure.rows * b, closure.factor, closure.matrix.AsArraySlice());
                return;
            }
            // Otherwise the columns are split into ranges, and each block goes to bbd.RG with the
            // same row count and factor.
            int rangeSize = 1 + ((b - 1) / this.parallelOptions.MaxDegreeOfParallelism);
            if (b > 0) Parallel.ForEach(Partitioner.Create(0, b, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.ScaleColumns));
        }

        /// <summary>
        /// Works on one triangle of f column by column. For Upper, column j covers rows 0 to j; for
        /// any other triangle it covers rows j to b-1, so b serves as both the column count and the
        /// row count. A factor of 0 writes zeros instead of multiplying.
        /// </summary>
        public void RG(int a, int b, MatrixTriangle c, double e, Array2D<double> f)
        {
            TriangleScaleClosure closure = new TriangleScaleClosure();
            closure.matrix = f;
            closure.factor = e;
            closure.columns = b;
            int rangeSize = 1 + ((closure.columns - 1) / this.parallelOptions.MaxDegreeOfParallelism);
            if (MatrixTriangle.Upper == c)
            {
                if (closure.factor == 0)
                {
                    if (closure.columns > 0) Parallel.ForEach(Partitioner.Create(0, closure.columns, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.ZeroUpper));
                    return;
                }
                // For the upper triangle, a factor of exactly 1 returns without touching f.
                if (closure.factor != 1)
                {
                    if (closure.columns > 0) Parallel.ForEach(Partitioner.Create(0, closure.columns, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.ScaleUpper));
                    return;
                }
            }
            else
            {
                if (closure.factor == 0)
                {
                    if (closure.columns > 0) Parallel.ForEach(Partitioner.Create(0, closure.columns, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.ZeroLower));
                    return;
                }
                if (closure.columns > 0) Parallel.ForEach(Partitioner.Create(0, closure.columns, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.ScaleLower));
            }
        }

        /// <summary>
        /// Computes c = alpha * op(a) * op(b) + beta * c over the n columns of c. Each task handles
        /// its own columns of c, passing all of a and the matching column of op(b).
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, TransposeOperation transB, int m, int n, int k, double alpha, Array2D<double> a, Array2D<double> b, double beta, Array2D<double> c)
        {
            MatrixProductClosure closure = new MatrixProductClosure();
            closure.rows = m;
            closure.inner = k;
            closure.alpha = alpha;
            closure.beta = beta;
            closure.a = a;
            closure.b = b;
            closure.c = c;
            int rangeSize = 1 + ((n - 1) / this.parallelOptions.MaxDegreeOfParallelism);
            // Conjugate is treated as no transpose for both operands. A transposed b supplies row
            // j where an untransposed one supplies column j, since row j of b is column j of its
            // transpose.
            if (TransposeOperation.NoTranspose == transB || TransposeOperation.Conjugate == transB)
            {
                if (TransposeOperation.NoTranspose == transA || TransposeOperation.Conjugate == transA)
                {
                    if (n > 0) Parallel.ForEach(Partitioner.Create(0, n, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyNoTranspose));
                    return;
                }
                if (n > 0) Parallel.ForEach(Partitioner.Create(0, n, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyTransposeA));
                return;
            }
            if (TransposeOperation.NoTranspose == transA || TransposeOperation.Conjugate == transA)
            {
                if (n > 0) Parallel.ForEach(Partitioner.Create(0, n, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyTransposeB));
                return;
            }
            if (n > 0) Parallel.ForEach(Partitioner.Create(0, n, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyTransposeBoth));
        }

        /// <summary>
        /// Computes c = alpha * a * b + beta * c on the left side, or alpha * b * a + beta * c on
        /// the right. a is symmetric and only its stored triangle is read; c is m-by-n and is split
        /// by columns.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, int m, int n, double alpha, Array2D<double> a, Array2D<double> b, double beta, Array2D<double> c)
        {
            SymmetricProductClosure closure = new SymmetricProductClosure();
            closure.b = b;
            closure.c = c;
            closure.rows = m;
            closure.beta = beta;
            closure.a = a;
            closure.alpha = alpha;
            closure.columns = n;
            int rangeSize = 1 + ((closure.columns - 1) / this.parallelOptions.MaxDegreeOfParallelism);
            if (MatrixOperationSide.Left == side)
            {
                if (MatrixTriangle.Upper == storedTriangle)
                {
                    if (closure.columns > 0) Parallel.ForEach(Partitioner.Create(0, closure.columns, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyLeftUpper));
                    return;
                }
                if (closure.columns > 0) Parallel.ForEach(Partitioner.Create(0, closure.columns, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyLeftLower));
                return;
            }
            if (MatrixTriangle.Upper == storedTriangle)
            {
                if (closure.columns > 0) Parallel.ForEach(Partitioner.Create(0, closure.columns, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyRightUpper));
                return;
            }
            if (closure.columns > 0) Parallel.ForEach(Partitioner.Create(0, closure.columns, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyRightLower));
        }

        /// <summary>
        /// On the left side, b := alpha * op(a) * b changes each column of b independently, so the
        /// columns are split and each block goes to bbd. On the right side every result column
        /// mixes several columns of b, so the whole call is forwarded to bbd without splitting.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int m, int n, double alpha, Array2D<double> a, Array2D<double> b)
        {
            TriangularMultiplyClosure closure = new TriangularMultiplyClosure();
            closure.side = side;
            closure.triangle = storedTriangle;
            closure.trans = transA;
            closure.diagonal = diag;
            closure.rows = m;
            closure.alpha = alpha;
            closure.a = a;
            closure.b = b;
            if (MatrixOperationSide.Left == closure.side)
            {
                int rangeSize = 1 + ((n - 1) / this.parallelOptions.MaxDegreeOfParallelism);
                if (n > 0) Parallel.ForEach(Partitioner.Create(0, n, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.MultiplyColumns));
                return;
            }
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.TriangularMultiplyInPlace(closure.side, closure.triangle, closure.trans, closure.diagonal, closure.rows, n, closure.alpha, closure.a, closure.b);
        }

        /// <summary>
        /// Columns are split only for the left side, where each column of b is a separate
        /// right-hand side. The right side is forwarded whole to bbd.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag, int m, int n, double alpha, Array2D<double> a, Array2D<double> b)
        {
            TriangularSolveClosure closure = new TriangularSolveClosure();
            closure.triangle = storedTriangle;
            closure.trans = transA;
            closure.diagonal = diag;
            closure.rows = m;
            closure.alpha = alpha;
            closure.a = a;
            closure.b = b;
            if (MatrixOperationSide.Left == side)
            {
                int rangeSize = 1 + ((n - 1) / this.parallelOptions.MaxDegreeOfParallelism);
                if (n > 0) Parallel.ForEach(Partitioner.Create(0, n, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.SolveColumns));
                return;
            }
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.TriangularSolveInPlace(side, closure.triangle, closure.trans, closure.diagonal, closure.rows, n, closure.alpha, closure.a, closure.b);
        }

        /// <summary>
        /// Computes the stored triangle of c = alpha * a * a^T + beta * c for NoTranspose, where a
        /// is n-by-k. Otherwise it computes alpha * a^T * a + beta * c, where a is k-by-n. The work
        /// is split over the n columns of c, and the other triangle of c is not written.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, double alpha, Array2D<double> a, double beta, Array2D<double> c)
        {
            SymmetricRankUpdateClosure closure = new SymmetricRankUpdateClosure();
            closure.c = c;
            closure.beta = beta;
            closure.a = a;
            closure.alpha = alpha;
            closure.inner = k;
            closure.size = n;
            int rangeSize = 1 + ((closure.size - 1) / this.parallelOptions.MaxDegreeOfParallelism);
            if (MatrixTriangle.Upper == storedTriangle)
            {
                if (TransposeOperation.NoTranspose == trans)
                {
                    if (closure.size > 0) Parallel.ForEach(Partitioner.Create(0, closure.size, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.UpdateUpperNoTranspose));
                    return;
                }
                if (closure.size > 0) Parallel.ForEach(Partitioner.Create(0, closure.size, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.UpdateUpperTranspose));
                return;
            }
            if (TransposeOperation.NoTranspose == trans)
            {
                if (closure.size > 0) Parallel.ForEach(Partitioner.Create(0, closure.size, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.UpdateLowerNoTranspose));
                return;
            }
            if (closure.size > 0) Parallel.ForEach(Partitioner.Create(0, closure.size, rangeSize), this.parallelOptions, new Action<Tuple<int, int>>(closure.UpdateLowerTranspose));
        }

        /// <summary>
        /// The two-matrix form is forwarded to bbd without splitting.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, double alpha, Array2D<double> a, Array2D<double> b, double beta, Array2D<double> c)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLinearAlgebraOperations.bbd.SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta, c);
        }

        /// <summary>
        /// Holds the slice and factor for MultiplyInPlace. The fields are set before
        /// Parallel.ForEach starts and are only read by the tasks, each of which maps its logical
        /// range to positions in x.Values.
        /// </summary>
        private sealed class ScaleClosure
        {
            public ArraySlice<double> x;
            public double alpha;

            internal void ZeroUnitStride(Tuple<int, int> range)
            {
                int start = this.x.Offset + range.Item1;
                int end = this.x.Offset + range.Item2;
                for (int i = start; i < end; i++)
                {
                    this.x.Values[i] = Elementary.O(this.x.Values[i]);
                }
            }

            internal void ZeroStrided(Tuple<int, int> range)
            {
                // Positions are Offset + i * Stride, so the range (2, 4) with offset 1 and stride
                // 3 visits 7 and 10 and stops at 13.
                int start = this.x.Offset + (range.Item1 * this.x.Stride);
                int end = this.x.Offset + (range.Item2 * this.x.Stride);
                int i = start;
                while (i < end)
                {
                    this.x.Values[i] = Elementary.O(this.x.Values[i]);
                    i = i + this.x.Stride;
                }
            }

            internal void ScaleUnitStride(Tuple<int, int> range)
            {
                int start = this.x.Offset + range.Item1;
                int end = this.x.Offset + range.Item2;
                for (int i = start; i < end; i++)
                {
                    this.x.Values[i] = this.x.Values[i] * this.alpha;
                }
            }

            /// <summary>
            /// Uses the same position mapping as ZeroStrided, multiplying instead.
            /// </summary>
            internal void ScaleStrided(Tuple<int, int> range)
            {
                int start = this.x.Offset + (range.Item1 * this.x.Stride);
                int end = this.x.Offset + (range.Item2 * this.x.Stride);
                int i = start;
                while (i < end)
                {
                    this.x.Values[i] = this.x.Values[i] * this.alpha;
                    i = i + this.x.Stride;
                }
            }
        }

        /// <summary>
        /// Shared by the unit-stride paths of MultiplyAndAddInPlace and, through owner, by
        /// StridedAddClosure.
        /// </summary>
        private sealed class AddClosure
        {
            public ArraySlice<double> x;
            public ArraySlice<double> y;
            public double alpha;

            internal void AddUnitStride(Tuple<int, int> range)
            {
                int start = this.x.Offset + range.Item1;
                int end = this.x.Offset + range.Item2;
                // shift turns a position in x.Values into the matching position in y.Values, so
                // one index serves both arrays. With x offset 2, y offset 5 and range (0, 3), i
                // runs from 2 to 4 and writes y at 5 to 7.
                int shift = this.y.Offset - this.x.Offset;
                for (int i = start; i < end; i++)
                {
                    this.y.Values[i + shift] = this.y.Values[i + shift] + this.x.Values[i];
                }
            }

            internal void AddScaledUnitStride(Tuple<int, int> range)
            {
                int start = this.x.Offset + range.Item1;
                int end = this.x.Offset + range.Item2;
                int shift = this.y.Offset - this.x.Offset;
                for (int i = start; i < end; i++)
                {
                    this.y.Values[i + shift] = this.y.Values[i + shift] + (this.alpha * this.x.Values[i]);
                }
            }
        }

        /// <summary>
        /// Pairs the start positions, already corrected for negative strides, with the AddClosure
        /// that it reads x, y and alpha from.
        /// </summary>
        private sealed class StridedAddClosure
        {
            public int xStart;
            public int yStart;
            public NKB.AddClosure owner;

            internal void AddStrided(Tuple<int, int> range)
            {
                int start = range.Item1;
                int end = range.Item2;
                // Each range computes its first positions from start rather than walking from 0,
                // so ranges are independent. With xStart 16, stride -2 and start 2, xIndex begins
                // at 12.
                int xIndex = this.xStart + (start * this.owner.x.Stride);
                int yIndex = this.yStart + (start * this.owner.y.Stride);
                for (int i = start; i < end; i++)
                {
                    this.owner.y.Values[yIndex] = this.owner.y.Values[yIndex] + this.owner.x.Values[xIndex];
                    xIndex = xIndex + this.owner.x.Stride;
                    yIndex = yIndex + this.owner.y.Stride;
                }
            }

            internal void AddScaledStrided(Tuple<int, int> range)
            {
                int start = range.Item1;
                int end = range.Item2;
                int xIndex = this.xStart + (start * this.owner.x.Stride);
                int yIndex = this.yStart + (start * this.owner.y.Stride);
                for (int i = start; i < end; i++)
                {
                    this.owner.y.Values[yIndex] = this.owner.y.Values[yIndex] + (this.owner.alpha * this.owner.x.Values[xIndex]);
                    xIndex = xIndex + this.owner.x.Stride;
                    yIndex = yIndex + this.owner.y.Stride;
                }
            }
        }

        /// <summary>
        /// sum is shared by all tasks, and syncRoot guards every update to it.
        /// </summary>
        private sealed class DotProductClosure
        {
            public ArraySlice<double> x;
            public ArraySlice<double> y;
            public object syncRoot;
            public double sum;

            internal void AddPartialDotProduct(Tuple<int, int> range)
            {
                // The partial is computed outside the lock, so only the single addition is
                // serialized.
                double partial = ManagedLinearAlgebraOperations.bbd.DotProduct(range.Item2 - range.Item1, this.x.From(range.Item1), this.y.From(range.Item1));
                lock (this.syncRoot)
                {
                    this.sum = this.sum + partial;
                }
            }
        }

        private sealed class SwapClosure
        {
            public ArraySlice<double> x;
            public ArraySlice<double> y;

            internal void SwapRange(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperations.bbd.Swap(range.Item2 - range.Item1, this.x.From(range.Item1), this.y.From(range.Item1));
            }
        }

        /// <summary>
        /// Used only when at least one stride is not one.
        /// </summary>
        private sealed class CopyClosure
        {
            public ArraySlice<double> x;
            public ArraySlice<double> y;

            internal void CopyRange(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperations.bbd.Copy(range.Item2 - range.Item1, this.x.From(range.Item1), this.y.From(range.Item1));
            }
        }

        /// <summary>
        /// Works like DotProductClosure, with one vector.
        /// </summary>
        private sealed class OneNormClosure
        {
            public ArraySlice<double> x;
            public object syncRoot;
            public double sum;

            internal void AddPartialOneNorm(Tuple<int, int> range)
            {
                double partial = ManagedLinearAlgebraOperations.bbd.OneNorm(range.Item2 - range.Item1, this.x.From(range.Item1));
                lock (this.syncRoot)
                {
                    this.sum = this.sum + partial;
                }
            }
        }

        private sealed class RotateClosure
        {
            public ArraySlice<double> x;
            public ArraySlice<double> y;
            public double c;
            public double s;

            internal void RotateRange(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperations.bbd.Rotate(range.Item2 - range.Item1, this.x.From(range.Item1), this.y.From(range.Item1), this.c, this.s);
            }
        }

        private sealed class ModifiedRotateClosure
        {
            public ArraySlice<double> x;
            public ArraySlice<double> y;
            public double[] parameters;

            internal void RotateRange(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperations.bbd.ApplyModifiedGivensRotation(range.Item2 - range.Item1, this.x.From(range.Item1), this.y.From(range.Item1), this.parameters);
            }
        }

        /// <summary>
        /// Carries all arguments of the matrix-vector product. rows and columns are the full sizes,
        /// and only the split dimension is shortened for each range.
        /// </summary>
        private sealed class MatrixVectorClosure
        {
            public TransposeOperation trans;
            public int rows;
            public int columns;
            public double alpha;
            public Array2D<double> a;
            public ArraySlice<double> x;
            public double beta;
            public ArraySlice<double> y;

            internal void MultiplyRange(Tuple<int, int> range)
            {
                // Each range passes the rows (or, transposed, the columns) of a that make its part
                // of y, paired with y starting at the same offset. Ranges therefore write disjoint
                // parts of y.
                if (this.trans == TransposeOperation.None)
                    ManagedLinearAlgebraOperations.bbd.MultiplyAndAddInPlace(this.trans, range.Item2 - range.Item1, this.columns, this.alpha, this.a.From(range.Item1, 0), this.x, this.beta, this.y.From(range.Item1));
                else
                    ManagedLinearAlgebraOperations.bbd.MultiplyAndAddInPlace(this.trans, this.rows, range.Item2 - range.Item1, this.alpha, this.a.From(0, range.Item1), this.x, this.beta, this.y.From(range.Item1));
            }
        }

        /// <summary>
        /// Fields are set before the loop and only read by tasks; each task writes only the columns
        /// of a in its range.
        /// </summary>
        private sealed class RankUpdateClosure
        {
            public ArraySlice<double> y;
            public int rows;
            public Array2D<double> a;
            public double alpha;
            public ArraySlice<double> x;

            internal void UpdateColumns(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    // Columns whose y[j] is zero are skipped, leaving them exactly as they were
                    // rather than adding zero times x.
                    if (this.y[j] != 0)
                    {
                        VectorOperations.AddScaled(this.rows, this.a.Column(j), this.alpha * this.y[j], this.x);
                    }
                    j = j + 1;
                }
            }
        }

        /// <summary>
        /// Variant used for unit-stride x. It keeps the Array1D form of x and reads the other
        /// arguments from owner.
        /// </summary>
        private sealed class ContiguousRankUpdateClosure
        {
            public Array1D<double> x;
            public NKB.RankUpdateClosure owner;

            internal void UpdateColumns(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    if (this.owner.y[j] != 0)
                    {
                        VectorOperations.AddScaled(this.owner.rows, this.owner.a.Column(j), this.owner.alpha * this.owner.y[j], this.x);
                    }
                    j = j + 1;
                }
            }
        }

        private sealed class MatrixScaleClosure
        {
            public int rows;
            public double factor;
            public Array2D<double> matrix;

            internal void ScaleColumns(Tuple<int, int> range)
            {
                // From(0, range.Item1) starts the block at the range's first column, and the
                // column count is the range length.
                ManagedLinearAlgebraOperations.bbd.RG(this.rows, range.Item2 - range.Item1, this.factor, this.matrix.From(0, range.Item1));
            }
        }

        private sealed class TriangleScaleClosure
        {
            public Array2D<double> matrix;
            public double factor;
            public int columns;

            internal void ZeroUpper(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    // Column j of the upper triangle has j + 1 entries, rows 0 through j.
                    VectorOperations.SetValue<double>(1 + j, 0, this.matrix.Column(j));
                    j = j + 1;
                }
            }

            internal void ScaleUpper(Tuple<int, int> range)
            {
                for (int j = range.Item1; j < range.Item2; j++)
                {
                    VectorOperations.Scale(1 + j, this.factor, this.matrix.Column(j));
                }
            }

            internal void ZeroLower(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    // Starting at the diagonal, column j of the lower triangle has columns - j
                    // entries; for columns = 4, column 1 covers rows 1 to 3.
                    VectorOperations.SetValue<double>(this.columns - j, 0, this.matrix.ColumnFrom(j, j));
                    j = j + 1;
                }
            }

            internal void ScaleLower(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    VectorOperations.Scale(this.columns - j, this.factor, this.matrix.ColumnFrom(j, j));
                    j = j + 1;
                }
            }
        }

        /// <summary>
        /// Each method loops over its columns j of c and passes one column of c, one column or row
        /// of b, and all of a to an RKB helper. It calls RKB.Z with rows then inner when a is not
        /// transposed, and RKB.BB with inner then rows when it is.
        /// </summary>
        private sealed class MatrixProductClosure
        {
            public int rows;
            public int inner;
            public double alpha;
            public Array2D<double> a;
            public Array2D<double> b;
            public double beta;
            public Array2D<double> c;

            internal void MultiplyNoTranspose(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    RKB.Z(this.rows, this.inner, this.alpha, this.a, this.b.Column(j), this.beta, this.c.Column(j));
                    j = j + 1;
                }
            }

            internal void MultiplyTransposeA(Tuple<int, int> range)
            {
                for (int j = range.Item1; j < range.Item2; j++)
                {
                    RKB.BB(this.inner, this.rows, this.alpha, this.a, this.b.Column(j), this.beta, this.c.Column(j));
                }
            }

            internal void MultiplyTransposeB(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    RKB.Z(this.rows, this.inner, this.alpha, this.a, this.b.Row(j), this.beta, this.c.Column(j));
                    j = j + 1;
                }
            }

            internal void MultiplyTransposeBoth(Tuple<int, int> range)
            {
                for (int j = range.Item1; j < range.Item2; j++)
                {
                    RKB.BB(this.inner, this.rows, this.alpha, this.a, this.b.Row(j), this.beta, this.c.Column(j));
                }
            }
        }

        private sealed class SymmetricProductClosure
        {
            public Array2D<double> b;
            public Array2D<double> c;
            public int rows;
            public double beta;
            public Array2D<double> a;
            public double alpha;
            public int columns;

            /// <summary>
            /// Left side, upper triangle stored. Each column of c is first scaled by beta. Row i of
            /// a is then reached through column i, whose entries above the diagonal stand for both
            /// a[r, i] and, by symmetry, a[i, r].
            /// </summary>
            internal void MultiplyLeftUpper(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    Array1D<double> bColumn = this.b.Column(j);
                    Array1D<double> cColumn = this.c.Column(j);
                    VectorOperations.Scale(this.rows, this.beta, cColumn);
                    for (int i = 0; i < this.rows; i++)
                    {
                        Array1D<double> aColumn = this.a.Column(i);
                        double scaled = this.alpha * bColumn[i];
                        // DotAndAddScaled covers the i entries above the diagonal in column i.
                        // Through it, scaled times those entries goes into c[0..i-1], and their
                        // dot product with b[0..i-1] is returned. c[i] then gains the diagonal
                        // term plus alpha times that dot product.
                        double dot = VectorOperations.DotAndAddScaled(i, (ArraySlice<double>)cColumn, scaled, (ArraySlice<double>)aColumn, (ArraySlice<double>)bColumn);
                        cColumn[i] = cColumn[i] + ((scaled * aColumn[i]) + (this.alpha * dot));
                    }
                    j = j + 1;
                }
            }

            internal void MultiplyLeftLower(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    Array1D<double> bColumn = this.b.Column(j);
                    Array1D<double> cColumn = this.c.Column(j);
                    VectorOperations.Scale(this.rows, this.beta, cColumn);
                    // Lower triangle stored: the same scheme runs with i descending and uses the
                    // rows - i - 1 entries below the diagonal of column i, together with the
                    // matching tails of c and b.
                    for (int i = this.rows - 1; i >= 0; i--)
                    {
                        double scaled = this.alpha * bColumn[i];
                        double dot = VectorOperations.DotAndAddScaled(this.rows - (i + 1), (ArraySlice<double>)cColumn.From(1 + i), scaled, (ArraySlice<double>)this.a.ColumnFrom(1 + i, i), (ArraySlice<double>)bColumn.From(1 + i));
                        cColumn[i] = cColumn[i] + ((scaled * this.a[i, i]) + (this.alpha * dot));
                    }
                    j = j + 1;
                }
            }

            /// <summary>
            /// Right side, upper triangle stored: column j of c is the sum over k of a[k, j] times
            /// column k of b. For k &lt; j the entry a[k, j] is stored; for k &gt; j symmetry
            /// supplies it as a[j, k].
            /// </summary>
            internal void MultiplyRightUpper(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    Array1D<double> cColumn = this.c.Column(j);
                    VectorOperations.Scale(this.rows, this.beta, cColumn);
                    for (int k = 0; k < j; k++)
                    {
                        VectorOperations.AddScaled(this.rows, cColumn, this.alpha * this.a[k, j], this.b.Column(k));
                    }
                    VectorOperations.AddScaled(this.rows, cColumn, this.alpha * this.a[j, j], this.b.Column(j));
                    for (int k = j + 1; k < this.columns; k++)
                    {
                        VectorOperations.AddScaled(this.rows, cColumn, this.alpha * this.a[j, k], this.b.Column(k));
                    }
                    j = j + 1;
                }
            }

            internal void MultiplyRightLower(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    Array1D<double> cColumn = this.c.Column(j);
                    VectorOperations.Scale(this.rows, this.beta, cColumn);
                    // Lower triangle stored: row j supplies a[j, k] for k < j, standing in for
                    // a[k, j]. Column j supplies the diagonal and the entries a[k, j] below it.
                    ArraySlice<double> aRow = this.a.Row(j);
                    for (int k = 0; k < j; k++)
                    {
                        VectorOperations.AddScaled(this.rows, cColumn, this.alpha * aRow[k], this.b.Column(k));
                    }
                    Array1D<double> aColumn = this.a.Column(j);
                    VectorOperations.AddScaled(this.rows, cColumn, this.alpha * aColumn[j], this.b.Column(j));
                    for (int k = j + 1; k < this.columns; k++)
                    {
                        VectorOperations.AddScaled(this.rows, cColumn, this.alpha * aColumn[k], this.b.Column(k));
                    }
                    j = j + 1;
                }
            }
        }

        private sealed class TriangularMultiplyClosure
        {
            public MatrixOperationSide side;
            public MatrixTriangle triangle;
            public TransposeOperation trans;
            public MatrixDiagonal diagonal;
            public int rows;
            public double alpha;
            public Array2D<double> a;
            public Array2D<double> b;

            /// <summary>
            /// b.From(0, range.Item1) passes only this range's columns, with the range length as
            /// the column count, while a is shared by every task.
            /// </summary>
            internal void MultiplyColumns(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperations.bbd.TriangularMultiplyInPlace(this.side, this.triangle, this.trans, this.diagonal, this.rows, range.Item2 - range.Item1, this.alpha, this.a, this.b.From(0, range.Item1));
            }
        }

        private sealed class TriangularSolveClosure
        {
            public MatrixTriangle triangle;
            public TransposeOperation trans;
            public MatrixDiagonal diagonal;
            public int rows;
            public double alpha;
            public Array2D<double> a;
            public Array2D<double> b;

            /// <summary>
            /// Uses the same column blocking as TriangularMultiplyClosure, always with the left
            /// side.
            /// </summary>
            internal void SolveColumns(Tuple<int, int> range)
            {
                ManagedLinearAlgebraOperations.bbd.TriangularSolveInPlace(MatrixOperationSide.Left, this.triangle, this.trans, this.diagonal, this.rows, range.Item2 - range.Item1, this.alpha, this.a, this.b.From(0, range.Item1));
            }
        }

        private sealed class SymmetricRankUpdateClosure
        {
            public Array2D<double> c;
            public double beta;
            public Array2D<double> a;
            public double alpha;
            public int inner;
            public int size;

            /// <summary>
            /// Upper triangle, no transpose: for each i &lt;= j, C[i, j] gains alpha times the sum
            /// over k of a[i, k] * a[j, k]. The sum is added one column of a at a time with the
            /// factor alpha * a[j, k].
            /// </summary>
            internal void UpdateUpperNoTranspose(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    Array1D<double> cColumn = this.c.Column(j);
                    VectorOperations.Scale(1 + j, this.beta, cColumn);
                    for (int k = 0; k < this.inner; k++)
                    {
                        Array1D<double> aColumn = this.a.Column(k);
                        VectorOperations.AddScaled(1 + j, cColumn, this.alpha * aColumn[j], aColumn);
                    }
                    j = j + 1;
                }
            }

            /// <summary>
            /// Transposed form: for i from 0 to j, C[i, j] gains alpha times the dot product of
            /// columns i and j of a over inner rows.
            /// </summary>
            internal void UpdateUpperTranspose(Tuple<int, int> range)
            {
                for (int j = range.Item1; j < range.Item2; j++)
                {
                    Array1D<double> cColumn = this.c.Column(j);
                    Array1D<double> aColumn = this.a.Column(j);
                    VectorOperations.Scale(1 + j, this.beta, cColumn);
                    for (int i = 0; i <= j; i++)
                    {
                        cColumn[i] = cColumn[i] + (this.alpha * VectorOperations.Dot(this.inner, this.a.Column(i), aColumn));
                    }
                }
            }

            /// <summary>
            /// Lower version of the no-transpose update, covering rows j to size - 1 of column j.
            /// </summary>
            internal void UpdateLowerNoTranspose(Tuple<int, int> range)
            {
                int j = range.Item1;
                while (j < range.Item2)
                {
                    Array1D<double> cColumn = this.c.Column(j);
                    VectorOperations.Scale(this.size - j, this.beta, cColumn.From(j));
                    for (int k = 0; k < this.inner; k++)
                    {
                        Array1D<double> aColumn = this.a.Column(k);
                        VectorOperations.AddScaled(this.size - j, cColumn.From(j), this.alpha * aColumn[j], aColumn.From(j));
                    }
                    j = j + 1;
                }
            }

            /// <summary>
            /// Lower version of the transposed update, with i from j to size - 1.
            /// </summary>
            internal void UpdateLowerTranspose(Tuple<int, int> range)
            {
                for (int j = range.Item1; j < range.Item2; j++)
                {
                    Array1D<double> cColumn = this.c.Column(j);
                    VectorOperations.Scale(this.size - j, this.beta, cColumn.From(j));
                    for (int i = j; i < this.size; i++)
                    {
                        cColumn[i] = cColumn[i] + (this.alpha * VectorOperations.Dot(this.inner, this.a.Column(i), this.a.Column(j)));
                    }
                }
            }
        }
    }
}
