/*
 * Single-precision sparse kernels, with complex-single counterparts, in which a sparse vector is
 * given as values x and positions indx into a dense y. DotProduct and ScaleAndAddInPlace each
 * check their arguments, then loop over the first n stored entries, reading or updating y at
 * indx[i]. MultiplyAndAddInPlace filters out calls that have nothing to do and passes the rest
 * unchanged to the managed general routine.
 */
using System;
using Extreme.Collections;
using VS = Extreme.Collections.ArraySlice<float>;
using S = System.Single;
using CS = Extreme.Mathematics.Complex<float>;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public abstract class SparseLinearAlgebraOperationsOfSingle :
        SparseLinearAlgebraOperations<S>,
        ISparseLinearAlgebraOperations<S>,
        Extreme.Providers.IImplementation,
        Extreme.IParallelized,
        ISparseLinearAlgebraOperations<CS>
    {
        protected SparseLinearAlgebraOperationsOfSingle()
        {
        }

        public override S DotProduct(int n, Array1D<S> x, Array1D<int> indx, VS y)
        {
            // The arguments are checked before the loop, so a failing check throws before anything
            // is read.
            if ((object)x == null)
                throw new ArgumentNullException("x");
            if ((object)indx == null)
                throw new ArgumentNullException("indx");
            if ((object)y == null)
                throw new ArgumentNullException("y");

            // For example, x = {2, 3} and indx = {4, 0} give sum = 2*y[4] + 3*y[0]. When n is 0
            // the loop is skipped and the method returns 0.
            S sum = 0.0F;
            for (int i = 0; i < n; i++)
            {
                int index = indx[i];
                sum += x[i] * y[index];
            }
            return sum;
        }

        public override void ScaleAndAddInPlace(int n, S alpha, Array1D<S> x,
            Array1D<int> indx,
            VS y)
        {
            if ((object)x == null)
                throw new ArgumentNullException("x");
            if ((object)indx == null)
                throw new ArgumentNullException("indx");
            if ((object)y == null)
                throw new ArgumentNullException("y");

            // A duplicate position in indx adds both contributions to the same y entry. Every
            // indx[i] must fall inside y.
            for (int i = 0; i < n; i++)
            {
                int index = indx[i];
                // y is updated in place, one entry per stored value, so entries of y not listed in
                // indx are left unchanged.
                y[index] += alpha * x[i];
            }
        }

        public override void MultiplyAndAddInPlace(TransposeOperation transA,
            int m, int n, int k,
            S alpha, MatrixStructure structure, MatrixTriangle storedTriangle, MatrixDiagonal matrixDiagonal,
            S[] a, int[] aRows, int[] aPointerB, int[] aPointerE, Array2D<S> b, S beta,
            Array2D<S> c)
        {
            // When m or n is 0, or alpha is 0 with beta 1, the call returns at once and c is never
            // touched. A k of 0 is not filtered here.
            if (m == 0 || n == 0 || (alpha == 0 && beta == 1))
                return;

            // All remaining cases, whatever the transpose, structure, triangle or diagonal
            // settings, are passed through unchanged.
            ManagedSparseLinearAlgebraOperationsOfSingle.MultiplyAndAddInPlaceGeneral(transA, m, n, k, alpha, structure, storedTriangle, matrixDiagonal,
                a, aRows, aPointerB, aPointerE, b, beta, c);
        }

        public override CS DotProduct(int n, Array1D<CS> x,
            Array1D<int> indx, ArraySlice<CS> y)
        {
            if ((object)x == null)
                throw new ArgumentNullException("x");
            if ((object)indx == null)
                throw new ArgumentNullException("indx");
            if ((object)y == null)
                throw new ArgumentNullException("y");

            // The complex sum starts from CS.Zero and is built the same way as the
            // single-precision one.
            CS sum = CS.Zero;
            for (int i = 0; i < n; i++)
            {
                int index = indx[i];
                sum += x[i] * y[index];
            }
            return sum;
        }

        public override void ScaleAndAddInPlace(int n, CS alpha,
            Array1D<CS> x, Array1D<int> indx,
            ArraySlice<CS> y)
        {
            // This overload checks the Values of each argument rather than the argument itself, so
            // an argument whose Values is null throws ArgumentNullException.
            if (x.Values == null)
                throw new ArgumentNullException("x");
            if (indx.Values == null)
                throw new ArgumentNullException("indx");
            if (y.Values == null)
                throw new ArgumentNullException("y");

            for (int i = 0; i < n; i++)
            {
                int index = indx[i];
                // As in the real version, repeated positions in indx accumulate into the same y
                // entry.
                y[index] += alpha * x[i];
            }
        }
    }
}
