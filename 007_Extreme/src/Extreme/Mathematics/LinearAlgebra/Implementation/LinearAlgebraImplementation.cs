using System;

using Extreme;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal partial class LinearAlgebraImplementation<T>
    {
        /// <summary>Reduces Kd rows and columns of a symmetric matrix to
        /// tridiagonal form and accumulates the update matrix.</summary>
        /// <param name="Uplo">Specifies whether the upper or lower triangular part of the matrix is given.</param>
        /// <param name="n">Order of the matrix.</param>
        /// <param name="Kd">Number of rows and columns to reduce.</param>
        /// <param name="Ab">Symmetric matrix. On exit, the reduced rows and columns hold
        /// the elementary reflectors.</param>
        /// <param name="D">Receives the off-diagonal elements of the tridiagonal matrix.</param>
        /// <param name="E">Receives the scale factors of the elementary reflectors.</param>
        /// <param name="Q">Receives the matrix needed to update the unreduced part of the matrix.</param>
        static public void HRShiftInPlace(MatrixTriangle Uplo, 
            int n, int Kd, Array2D<T> Ab, Array1D<T> D, Array1D<T> E, Array2D<T> Q)
        {
            // Package operations in local variables for faster access
            LinearAlgebraOperations<T> lao = CoreImplementations<T>.LinearAlgebra;

            int j, l;
            T t = Operations<T>.Zero;

            // An empty or negative order leaves every array untouched.
            if (n <= 0)
                return;

            //
            // Reduce the symmetric matrix to tridiagonal form.
            //
            if (Uplo == MatrixTriangle.Upper)
            {
                //
                // reduce last rows and columns, working backwards
                //
                j = n - 1;
                // Runs exactly Kd times, over the last Kd columns. If Kd is zero or less, nothing
                // is reduced.
                while (j >= n - Kd)
                {
                    // l is the column of Q that pairs with matrix column j. It runs from Kd-1 down
                    // to 0. For n = 5 and Kd = 2, j = 4 gives l = 1 and j = 3 gives l = 0.
                    l = j - n + Kd;

                    if (j + 1 < n)
                    {
                        // Before column j is used, the updates from the columns already reduced
                        // are applied to it: A(:,j) -= V*W(j,:)' and then A(:,j) -= W*V(j,:)'.
                        // Without these two steps the reflector would be built from stale data.
                        lao.MultiplyAndAddInPlace(TransposeOperation.None, j + 1, n - j - 1, Operations<T>.Negate(Operations<T>.One),
                            Ab.From(0, j + 1), Q.RowFrom(j, l + 1),
                            Operations<T>.One, Ab.Column(j));
                        lao.MultiplyAndAddInPlace(TransposeOperation.None, j + 1, n - j - 1, Operations<T>.Negate(Operations<T>.One),
                            Q.From(0, l + 1), Ab.RowFrom(j, j + 1),
                            Operations<T>.One, Ab.Column(j));
                    }

                    //
                    // reduce matrix maintaining symmetry
                    //
                    if (j + 1 > 1)
                    {
                        // Builds the reflector for column j from the j entries above the diagonal.
                        // Ab[j-1, j] is the pivot and receives the new off-diagonal value. E[j-1]
                        // receives the scale factor.
                        Rand(j, ref Ab.Values[Ab.GetIndex(j - 1, j)], Ab.Column(j), out E.Values[E.GetIndex(j - 1)]);
                        D[j - 1] = Ab[j - 1, j];
                        // The pivot is overwritten with one so that column j can be used directly
                        // as the reflector vector v, with its implied unit entry, in the products
                        // that follow. It stays one on exit, and the off-diagonal value survives
                        // only in D.
                        Ab[j - 1, j] = Operations<T>.One;

                        // Multiply y = alpha*A*x
                        lao.SymmetricMultiplyAndAddInPlace(MatrixTriangle.Upper, j, Operations<T>.One,
                            Ab, Ab.Column(j),
                            Operations<T>.Zero, Q.Column(l));
                        // The correction terms involving the previously reduced columns exist only
                        // when such columns are present. For the first pass, j = n-1, they are
                        // skipped.
                        if (j + 1 < n)
                        {
                            // Multiply y = alpha*A'*x
                            lao.MultiplyAndAddInPlace(TransposeOperation.Transpose, j, n - j - 1, Operations<T>.One,
                                Q.From(0, l + 1), Ab.Column(j), Operations<T>.Zero, Q.ColumnFrom(j + 1, l));
                            // Subtracts the contribution of the earlier pairs (V, W) from y, so y
                            // = A*v uses the partially updated matrix without that matrix ever
                            // being formed.
                            lao.MultiplyAndAddInPlace(TransposeOperation.None, j, n - j - 1, Operations<T>.Negate(Operations<T>.One),
                                Ab.From(0, j + 1), Q.ColumnFrom(j + 1, l), Operations<T>.One, Q.Column(l));

                            // Multiply y = alpha*A'*x
                            lao.MultiplyAndAddInPlace(TransposeOperation.Transpose, j, n - j - 1, Operations<T>.One,
                                Ab.From(0, j + 1), Ab.Column(j), Operations<T>.Zero, Q.ColumnFrom(j + 1, l));
                            lao.MultiplyAndAddInPlace(TransposeOperation.None, j, n - j - 1, Operations<T>.Negate(Operations<T>.One),
                                Q.From(0, l + 1), Q.ColumnFrom(j + 1, l), Operations<T>.One, Q.Column(l));
                        }

                        // Scales the product by the reflector's scale factor, so the column of Q
                        // holds w = tau*y rather than y before the symmetry correction below.
                        lao.MultiplyInPlace(j, E[j - 1], Q.Column(l));
                        // Computes t = -(tau/2)*(w'v). Adding t*v to w keeps the two-sided update
                        // A - v*w' - w*v' symmetric. This correction must follow the scaling
                        // above, because it uses the already-scaled w.
                        t = Operations<T>.Negate(Operations<T>.Multiply(
                            Operations<T>.Multiply(Operations<T>.FromDouble(0.5), E[j - 1]),
                            lao.DotProduct(j, Q.Column(l), Ab.Column(j))));
                        lao.MultiplyAndAddInPlace(j, t, Ab.Column(j), Q.Column(l));
                    }

                    j--;
                }
            }
            else
            {
                //
                // Reduce first rows and columns, moving towards the bottom of the matrix
                //
                for (j = 0; j < Kd; j++)
                {
                    // Apply the transformation to the rest of the matrix
                    lao.MultiplyAndAddInPlace(TransposeOperation.None,
                        n - j, j, Operations<T>.Negate(Operations<T>.One),
                        Ab.From(j, 0), Q.Row(j), Operations<T>.One, Ab.ColumnFrom(j, j));
                    // Together with the previous call, this applies A(j:n, j) -= V*W(j,:)' +
                    // W*V(j,:)' before row j is reduced. For j = 0 the inner dimension is zero and
                    // both calls leave the column unchanged.
                    lao.MultiplyAndAddInPlace(TransposeOperation.None,
                        n - j, j, Operations<T>.Negate(Operations<T>.One),
                        Q.From(j, 0), Ab.Row(j), Operations<T>.One, Ab.ColumnFrom(j, j));

                    //
                    // Reduce the next row of A to tridiagonal form.
                    //
                    if (j + 1 < n)
                    {
                        // Passes alpha at Ab[j+1, j] and the vector starting one row below it.
                        // Math.Min keeps that start inside the matrix when j+1 is the last row.
                        // The length n-j-1 covers alpha together with the rest of the column.
                        Rand(n - j - 1, ref Ab.Values[Ab.GetIndex(j + 1, j)], Ab.ColumnFrom(Math.Min(j + 3, n) - 1, j),
                            out E.Values[E.GetIndex(j)]);
                        D[j] = Ab[j + 1, j];
                        // Stores one in the pivot so that Ab(j+1:n, j) serves as v with its unit
                        // leading entry. The off-diagonal value is kept in D[j].
                        Ab[j + 1, j] = Operations<T>.One;

                        // Multiply y = alpha*A*x
                        lao.SymmetricMultiplyAndAddInPlace(MatrixTriangle.Lower, n - j - 1, Operations<T>.One,
                            Ab.From(j + 1, j + 1), Ab.ColumnFrom(j + 1, j), Operations<T>.Zero, Q.ColumnFrom(j + 1, j));
                        // Multiply y = alpha*A'*x
                        lao.MultiplyAndAddInPlace(TransposeOperation.Transpose, n - j - 1, j, Operations<T>.One,
                            Q.From(j + 1, 0), Ab.ColumnFrom(j + 1, j),
                            Operations<T>.Zero, Q.Column(j));
                        lao.MultiplyAndAddInPlace(TransposeOperation.None, n - j - 1, j, Operations<T>.Negate(Operations<T>.One),
                            Ab.From(j + 1, 0), Q.Column(j), Operations<T>.One, Q.ColumnFrom(j + 1, j));

                        // Multiply y = alpha*A'*x
                        lao.MultiplyAndAddInPlace(TransposeOperation.Transpose, n - j - 1, j, Operations<T>.One,
                            Ab.From(j + 1, 0), Ab.ColumnFrom(j + 1, j),
                            Operations<T>.Zero, Q.Column(j));
                        lao.MultiplyAndAddInPlace(TransposeOperation.None, n - j - 1, j, Operations<T>.Negate(Operations<T>.One),
                            Q.From(j + 1, 0), Q.Column(j), Operations<T>.One, Q.ColumnFrom(j + 1, j));

                        // Mirrors the upper branch: first w = tau*y, then w += t*v with t =
                        // -(tau/2)*(w'v).
                        lao.MultiplyInPlace(n - j - 1, E[j], Q.ColumnFrom(j + 1, j));
                        t = Operations<T>.Negate(Operations<T>.Multiply(
                            Operations<T>.Multiply(Operations<T>.FromDouble(0.5), E[j]),
                            lao.DotProduct(n - j - 1, Q.ColumnFrom(j + 1, j), Ab.ColumnFrom(j + 1, j))));
                        lao.MultiplyAndAddInPlace(n - j - 1, t,
                            Ab.ColumnFrom(j + 1, j), Q.ColumnFrom(j + 1, j));
                    }
                }
            }

        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Returns a norm of a triangular band matrix.
        /// </summary>
        /// <param name="norm">The norm to compute.</param>
        /// <param name="uplo">Specifies whether the matrix is upper or lower triangular.</param>
        /// <param name="diag">Specifies whether the matrix has a unit diagonal.</param>
        /// <param name="n">Order of the matrix.</param>
        /// <param name="kd">Number of super- or subdiagonals.</param>
        /// <param name="AB">The band matrix. Every column of AB holds the elements
        /// of the corresponding column of the matrix. For an upper triangular matrix,
        /// the main diagonal is in row kd; for a lower triangular matrix, in row zero.</param>
        /// <param name="work">Workspace of length at least n, used for the infinity norm.</param>
        static public T TriangularBandNorm(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag,
            int n, int kd, Array2D<T> AB, Array1D<T> work)
        {
            // Local variables
            bool unitDiagonal = false;
            int i = 0, j = 0, k = 0;
            T scale = Operations<T>.Zero;
            T sum = Operations<T>.Zero;
            T result = Operations<T>.Zero;

            // The zero order is checked first, so an order-zero matrix gives zero for every norm,
            // and work is left untouched.
            if (n == 0)
            {
                result = Operations<T>.Zero;
            }
            else if (norm == MatrixNorm.MaxAbsoluteNorm)
            {
                //
                // Largest absolute value of the elements
                //
                if (diag == MatrixDiagonal.UnitDiagonal)
                {
                    // A unit diagonal contributes at least one, so one is the starting maximum.
                    result = Operations<T>.One;
                    if (uplo == MatrixTriangle.Upper)
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> column = AB.Column(j);
                            // In upper band storage, element (i, j) lives in band row kd+i-j. The
                            // loop therefore starts at max(kd-j, 0), which keeps the first columns
                            // from reading unused band rows. For kd = 2 and j = 0, only row 2, the
                            // diagonal, is read. Stopping before kd skips the diagonal, which is
                            // taken to be one.
                            for (i = Math.Max(kd - j + 1, 1) - 1; i < kd; i++)
                            {
                                sum = Operations<T>.Abs(column[i]);
                                // The IsNaN test makes a NaN entry the result. A plain less-than
                                // comparison alone would silently drop NaN.
                                if (Operations<T>.LessThan(result, sum) || IsNaN(sum))
                                    result = sum;
                            }
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> column = AB.Column(j);
                            // In lower band storage the diagonal is in row 0, so starting at 1
                            // skips it. The bound min(n-j, kd+1) stops at the last row of the
                            // matrix for the trailing columns.
                            for (i = 1; i < Math.Min(n - j, kd + 1); i++)
                            {
                                sum = Operations<T>.Abs(column[i]);
                                if (Operations<T>.LessThan(result, sum) || IsNaN(sum))
                                    result = sum;
                            }
                        }
                    }
                }
                else
                {
                    result = Operations<T>.Zero;
                    if (uplo == MatrixTriangle.Upper)
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> column = AB.Column(j);
                            for (i = Math.Max(kd - j + 1, 1) - 1; i <= kd; i++)
                            {
                                sum = Operations<T>.Abs(column[i]);
                                if (Operations<T>.LessThan(result, sum) || IsNaN(sum))
                                    result = sum;
                            }
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> column = AB.Column(j);
                            for (i = 0; i < Math.Min(n - j, kd + 1); i++)
                            {
                                sum = Operations<T>.Abs(column[i]);
                                if (Operations<T>.LessThan(result, sum) || IsNaN(sum))
                                    result = sum;
                            }
                        }
                    }
                }
            }
            else if (norm == MatrixNorm.OneNorm)
            {
                //
                // Largest column sum
                //
                result = Operations<T>.Zero;
                unitDiagonal = diag == MatrixDiagonal.UnitDiagonal;
                if (uplo == MatrixTriangle.Upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column = AB.Column(j);
                        if (unitDiagonal)
                        {
                            // The column sum starts at one to account for the implicit unit
                            // diagonal.
                            sum = Operations<T>.One;
                            for (i = Math.Max(kd - j + 1, 1) - 1; i < kd; i++)
                                sum = Operations<T>.Add(sum, Operations<T>.Abs(column[i]));
                        }
                        else
                        {
                            sum = Operations<T>.Zero;
                            for (i = Math.Max(kd - j + 1, 1) - 1; i <= kd; i++)
                                sum = Operations<T>.Add(sum, Operations<T>.Abs(column[i]));
                        }
                        if (Operations<T>.LessThan(result, sum) || IsNaN(sum))
                            result = sum;
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column = AB.Column(j);
                        if (unitDiagonal)
                        {
                            sum = Operations<T>.One;
                            for (i = 1; i < Math.Min(n - j, kd + 1); i++)
                                sum = Operations<T>.Add(sum, Operations<T>.Abs(column[i]));
                        }
                        else
                        {
                            sum = Operations<T>.Zero;
                            for (i = 0; i < Math.Min(n - j, kd + 1); i++)
                                sum = Operations<T>.Add(sum, Operations<T>.Abs(column[i]));
                        }
                        if (Operations<T>.LessThan(result, sum) || IsNaN(sum))
                            result = sum;
                    }
                }
            }
            else if (norm == MatrixNorm.InfinityNorm)
            {
                //
                // Largest row sum
                //
                result = Operations<T>.Zero;
                if (uplo == MatrixTriangle.Upper)
                {
                    if (diag == MatrixDiagonal.UnitDiagonal)
                    {
                        // Each row sum starts at one for the unit diagonal. work must hold at
                        // least n entries.
                        ArrayFunctions.Fill<T>(n, Operations<T>.One, work);
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> column = AB.Column(j);
                            // k maps matrix row i to band row k+i = kd-(j-i). The loop then
                            // accumulates |a(i, j)| into the sum for row i.
                            k = kd - j;
                            for (i = Math.Max(1, j - kd + 1) - 1; i < j; i++)
                                work[i] = Operations<T>.Add(work[i], Operations<T>.Abs(column[k + i]));
                        }
                    }
                    else
                    {
                        ArrayFunctions.Fill<T>(n, Operations<T>.Zero, work);
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> column = AB.Column(j);
                            k = kd - j;
                            for (i = Math.Max(1, j - kd + 1) - 1; i <= j; i++)
                                work[i] = Operations<T>.Add(work[i], Operations<T>.Abs(column[k + i]));
                        }
                    }
                }
                else if (diag == MatrixDiagonal.UnitDiagonal)
                {
                    ArrayFunctions.Fill<T>(n, Operations<T>.One, work);
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column = AB.Column(j);
                        // In lower storage the diagonal is in band row 0, so band row i-j holds
                        // a(i, j).
                        k = -j;
                        for (i = j + 1; i < Math.Min(n, j + kd + 1); i++)
                            work[i] = Operations<T>.Add(work[i], Operations<T>.Abs(column[k + i]));
                    }
                }
                else
                {
                    ArrayFunctions.Fill<T>(n, Operations<T>.Zero, work);
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> column = AB.Column(j);
                        k = -j;
                        for (i = j; i < Math.Min(n, j + kd + 1); i++)
                            work[i] = Operations<T>.Add(work[i], Operations<T>.Abs(column[k + i]));
                    }
                }
                for (i = 0; i < n; i++)
                {
                    sum = work[i];
                    if (Operations<T>.LessThan(result, sum) || IsNaN(sum))
                        result = sum;
                }
            }
            else if (norm == MatrixNorm.FrobeniusNorm)
            {
                //
                // Square root of the sum of squares
                //
                if (uplo == MatrixTriangle.Upper)
                {
                    if (diag == MatrixDiagonal.UnitDiagonal)
                    {
                        scale = Operations<T>.One;
                        // The Frobenius sum is kept as scale^2 * sum. With a unit diagonal, the n
                        // ones give the starting pair scale = 1, sum = n.
                        sum = Operations<T>.FromInt32(n);
                        // With no off-diagonals, the result is sqrt(n).
                        if (kd > 0)
                        {
                            for (j = 1; j < n; j++)
                                ScaledSumOfSquares(Math.Min(j, kd),
                                    AB.ColumnFrom(Math.Max(kd - j + 1, 1) - 1, j), ref scale, ref sum);
                        }
                    }
                    else
                    {
                        scale = Operations<T>.Zero;
                        // The pair scale = 0, sum = 1 is the empty starting state, so an all-zero
                        // matrix yields 0*sqrt(1) = 0.
                        sum = Operations<T>.One;
                        for (j = 0; j < n; j++)
                            ScaledSumOfSquares(Math.Min(j + 1, kd + 1),
                                AB.ColumnFrom(Math.Max(kd - j + 1, 1) - 1, j), ref scale, ref sum);
                    }
                }
                else if (diag == MatrixDiagonal.UnitDiagonal)
                {
                    scale = Operations<T>.One;
                    sum = Operations<T>.FromInt32(n);
                    if (kd > 0)
                    {
                        for (j = 0; j <= n - 2; j++)
                            ScaledSumOfSquares(Math.Min(n - j - 1, kd), AB.ColumnFrom(1, j), ref scale, ref sum);
                    }
                }
                else
                {
                    scale = Operations<T>.Zero;
                    sum = Operations<T>.One;
                    for (j = 0; j < n; j++)
                        ScaledSumOfSquares(Math.Min(n - j, kd + 1), AB.Column(j), ref scale, ref sum);
                }
                // Undoes the scaling: result = scale*sqrt(sum).
                result = Operations<T>.Multiply(scale, Operations<T>.Sqrt(sum));
            }

            return result;
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Returns the one-based index of the element of X with the largest absolute value
        /// (only N first elements are considered). If there are multiple maximums,
        /// the index of the first one is returned.
        /// </summary>
        static public int ImaxInPlace(int n, ArraySlice<Complex<T>> x)
        {
            int result = 0;
            int j = 0, ix = 0;
            T max_vals = Operations<T>.Zero;
            Array1D<Complex<T>> values = x.AsArray1D();
            int stride = x.Stride;

            Func<Complex<T>, T> fabsc = z => Complex<T>.Abs(z);

            result = 0;
            // The result is zero when there is no element and one when there is a single element,
            // and the array is never read in either case.
            if (n < 1)
                return result;

            result = 1;
            if (n == 1) return result;

            if (stride != 1)
            {
                //
                // Extreme case: strided X
                //
                ix = 0;
                max_vals = fabsc(values[ix]);
                ix += stride;

                for (j = 1; j <= n - 1; j++)
                {
                    // Only a strictly larger magnitude replaces the current maximum, so ties keep
                    // the first index. The index returned is one-based, j+1.
                    if (!Operations<T>.LessThanOrEqual(fabsc(values[ix]), max_vals))
                    {
                        result = j + 1;
                        max_vals = fabsc(values[ix]);
                    }
                    ix += stride;
                }
                return result;
            }
            //
            // Generic case: continuous X.
            //
            max_vals = fabsc(values[0]);
            for (j = 1; j < n; j++)
            {
                if (!Operations<T>.LessThanOrEqual(fabsc(values[j]), max_vals))
                {
                    result = j + 1;
                    max_vals = fabsc(values[j]);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the sum of the absolute values of the first n elements of a complex vector.
        /// </summary>
        static public T ErkNorm1(int n, ArraySlice<Complex<T>> a)
        {
            T Result = Operations<T>.Zero;
            int i = 0, ix = 0;
            T s = Operations<T>.Zero;
            Array1D<Complex<T>> values = a.AsArray1D();
            int stride = a.Stride;

            Result = Operations<T>.Zero;
            s = Operations<T>.Zero;
            if (n <= 0)
                return Result;

            if (stride != 1)
            {
                //
                // Extreme case: strided A
                //
                ix = n * stride;
                i = 0;
                while (stride > 0 ? i <= ix - 1 : i >= ix - 1)
                {
                    s = Operations<T>.Add(s, Complex<T>.Abs(values[i]));
                    i += stride;
                }
                Result = s;
                return Result;
            }

            //
            // Generic case: A is continuous
            //
            for (i = 0; i < n; i++)
            {
                s = Operations<T>.Add(s, Complex<T>.Abs(values[i]));
            }
            Result = s;
            return Result;
        }

        /// <summary>
        /// Returns the number of the last row of a complex m-by-n matrix that contains
        /// a nonzero element, or zero if the matrix is zero.
        /// </summary>
        static public int LastNonzeroRow(int m, int n, Array2D<Complex<T>> a)
        {
            int result = 0;
            int i = 0, j = 0;

            if (m == 0)
            {
                result = m;
            }
            else if (a[m - 1, 0] != Complex<T>.Zero || a[m - 1, n - 1] != Complex<T>.Zero)
            {
                // Quick test for the common case where one corner is non-zero.
                result = m;
            }
            else
            {
                // Scan up each column tracking the last non-zero row seen.
                result = 0;
                for (j = 0; j < n; j++)
                {
                    i = m;
                    // Reads the index Math.Max(i,1)-1 before testing i, so the index stays valid
                    // when i reaches zero. The loop ends with i being the one-based number of the
                    // last nonzero row of column j, or 0.
                    while (a[Math.Max(i, 1) - 1, j] == Complex<T>.Zero && i >= 1)
                        i--;
                    // The answer is the largest such row number over all columns.
                    result = Math.Max(result, i);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the number of the last column of a complex m-by-n matrix that contains
        /// a nonzero element, or zero if the matrix is zero.
        /// </summary>
        static public int LastNonzeroColumn(int m, int n, Array2D<Complex<T>> a)
        {
            int result = 0;
            int i = 0;

            if (n == 0)
            {
                // This sets result to -1, and the final +1 turns it into 0 for an empty matrix.
                result = n - 1;
            }
            else if (a[0, n - 1] != Complex<T>.Zero || a[m - 1, n - 1] != Complex<T>.Zero)
            {
                // Quick test for the common case where one corner is non-zero.
                result = n - 1;
            }
            else
            {
                // Now scan each column from the end, returning with the first non-zero.
                for (result = n - 1; result >= 0; result--)
                {
                    Array1D<Complex<T>> column = a.Column(result);
                    for (i = 0; i < m; i++)
                    {
                        if (column[i] != Complex<T>.Zero)
                            return result + 1;
                    }
                }
            }
            // result is zero-based at this point. Adding one turns it into the column count that
            // the caller sees.
            return result + 1;
        }

        /// <summary>
        /// Returns sqrt(x^2 + y^2 + z^2), avoiding unnecessary overflow.
        /// </summary>
        static public T Hypot3(T x, T y, T z)
        {
            T result = Operations<T>.Zero;
            T w = Operations<T>.Zero;
            T xabs = Operations<T>.Zero, yabs = Operations<T>.Zero, zabs = Operations<T>.Zero;

            xabs = Operations<T>.Abs(x);
            yabs = Operations<T>.Abs(y);
            zabs = Operations<T>.Abs(z);
            // Dividing by the largest magnitude keeps each squared ratio at most 1, so the squares
            // cannot overflow. For example, with 3, 4 and 12 the result is 12*sqrt(0.0625 + 0.111
            // + 1) = 13.
            w = Math<T>.Max(xabs, Math<T>.Max(yabs, zabs));
            // A zero maximum means all three are zero. Dividing would then produce 0/0, so the
            // plain sum, zero, is returned.
            if (Operations<T>.EqualTo(w, Operations<T>.Zero))
            {
                // Also covers the case where one of the values is infinite.
                result = Operations<T>.Add(Operations<T>.Add(xabs, yabs), zabs);
            }
            else
            {
                result = Operations<T>.Multiply(w, Operations<T>.Sqrt(Operations<T>.Add(Operations<T>.Add(
                    Math<T>.Pow(Operations<T>.Divide(xabs, w), 2),
                    Math<T>.Pow(Operations<T>.Divide(yabs, w), 2)),
                    Math<T>.Pow(Operations<T>.Divide(zabs, w), 2))));
            }
            return result;
        }
    }

}
