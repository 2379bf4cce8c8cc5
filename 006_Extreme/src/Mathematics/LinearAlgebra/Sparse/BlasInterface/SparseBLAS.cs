/*
 * Defines an abstract base class. Subclasses supply three kernels: a sparse matrix-vector product,
 * a triangular solve and a matrix-matrix product. The base class implements the sparse-vector
 * kernels itself. Each of these pairs a packed sparse vector with a dense strided vector y. The
 * packed vector is n values in x starting at xOffset, with their zero-based positions in indx
 * starting at indxOffset. A position p selects the y element at yOffset + p * incy. The kernels
 * share no state, so callers may use them in any order.
 */
namespace Extreme.Mathematics.LinearAlgebra.Sparse.BlasInterface
{
    public abstract class SparseBlas
    {

        #region Abstract methods
        public abstract
        void Dcscmv(
            TransposeOperation transA,
            int m, int k,
            double alpha,
            MatrixStructure structure,
            MatrixTriangleMode triangleMode,
            MatrixDiagonalMode diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            double[] x, int xOffset, int incx,
            double beta,
            double[] y, int yOffset, int incy);

        public abstract
        void Dcscsv(
            TransposeOperation transA,
            int m,
            double alpha,
            MatrixStructure structure, MatrixTriangleMode triangleMode, MatrixDiagonalMode diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            double[] x, int xOffset, int incx,
            double[] y, int yOffset, int incy);


        public abstract
        void Dcscmm(TransposeOperation transA,
            int m, int n, int k,
            double alpha,
            MatrixStructure structure, MatrixTriangleMode triangleMode, MatrixDiagonalMode diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE,
            double[] b, int bOffset, int ldb,
            double beta,
            double[] c, int cOffset, int ldc);
        #endregion
        #region Extended sparse BLAS
        /// <summary>
        /// Returns the sum over i of x[xOffset+i] times the y element at position
        /// indx[indxOffset+i]. If n is zero or negative, the loop never runs and 0 is returned.
        /// Example: x = {2, 3}, indx = {0, 2}, y = {1, 5, 4}, with both offsets 0 and incy 1, gives
        /// 2*1 + 3*4 = 14.
        /// </summary>
        public double Dusdot(int n, double[] x, int xOffset, int[] indx, int indxOffset, double[] y, int yOffset, int incy)
        {
            // Each null argument is handed to ThrowException.ArgumentNull before any element is
            // read.
            if (x == null) { ThrowException.ArgumentNull("x"); }
            if (indx == null) { ThrowException.ArgumentNull("indx"); }
            if (y == null) { ThrowException.ArgumentNull("y"); }

            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                int index = indx[i + indxOffset];
                sum += x[xOffset + i] * y[yOffset + index * incy];
            }

            return sum;
        }

        /// <summary>
        /// Adds alpha times each packed x value into the y element its index names. Duplicate
        /// indices accumulate: if index 1 appears twice with x values 1 and 2 and alpha is 3, that
        /// element grows by 9.
        /// </summary>
        public void Dusaxpy(int n, double alpha, double[] x, int xOffset, int[] indx, int indxOffset, double[] y, int yOffset, int incy)
        {
            if (x == null) { ThrowException.ArgumentNull("x"); }
            if (indx == null) { ThrowException.ArgumentNull("indx"); }
            if (y == null) { ThrowException.ArgumentNull("y"); }

            for (int i = 0; i < n; i++)
            {
                int index = indx[i + indxOffset];
                y[yOffset + index * incy] += alpha * x[xOffset + i];
            }
        }

        /// <summary>
        /// Gathers the y elements named by indx into consecutive x slots and leaves y unchanged.
        /// </summary>
        public void Dusga(int n, double[] y, int yOffset, int incy, double[] x, int xOffset, int[] indx, int indxOffset)
        {
            if (x == null) { ThrowException.ArgumentNull("x"); }
            if (indx == null) { ThrowException.ArgumentNull("indx"); }
            if (y == null) { ThrowException.ArgumentNull("y"); }

            for (int i = 0; i < n; i++)
            {
                x[xOffset + i] = y[yOffset + indx[indxOffset + i] * incy];
            }
        }

        /// <summary>
        /// Gathers like Dusga, then zeroes each y element it read. Because the read comes before
        /// the zeroing, a repeated index copies the real value the first time and 0 on every later
        /// hit.
        /// </summary>
        public void Dusgz(int n, double[] y, int yOffset, int incy, double[] x, int xOffset, int[] indx, int indxOffset)
        {
            if (x == null) { ThrowException.ArgumentNull("x"); }
            if (indx == null) { ThrowException.ArgumentNull("indx"); }
            if (y == null) { ThrowException.ArgumentNull("y"); }

            for (int i = 0; i < n; i++)
            {
                int index = yOffset + indx[indxOffset + i] * incy;
                x[xOffset + i] = y[index];
                y[index] = 0;
            }
        }

        /// <summary>
        /// Scatters the packed x values into their y positions, the inverse of Dusga. Any y element
        /// not named in indx keeps its value.
        /// </summary>
        public void Dussc(int n, double[] x, int xOffset, int[] indx, int indxOffset, double[] y, int yOffset, int incy)
        {
            if (x == null) { ThrowException.ArgumentNull("x"); }
            if (indx == null) { ThrowException.ArgumentNull("indx"); }
            if (y == null) { ThrowException.ArgumentNull("y"); }

            for (int i = 0; i < n; i++)
            {
                // Indices are zero-based here, like the other methods in this class.
                // Index 0 writes y[yOffset], and index 1 writes y[yOffset + incy].
                // Duplicate indices keep the last x value.
                y[yOffset + indx[indxOffset + i] * incy] = x[xOffset + i];
            }
        }
        #endregion
    }
}
