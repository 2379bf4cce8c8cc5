/*
 * Computes matrix-vector products over a float Array2D read column by column. The overloads differ
 * only in whether x and y are ArraySlice or Array1D and whether an alpha factor is taken. Every
 * method first hands y and beta to RSB.O, then walks the n columns of A in order. The plain forms
 * pass each column, with a coefficient built from x[j], to RSB.O together with the first m entries
 * of y. The transposed forms instead add a per-column result to y[j]. No state is kept between
 * calls.
 */
namespace Extreme
{
    internal static class MatrixVectorKernel
    {
        public static void Multiply(int m, int n, float alpha,
            Extreme.Collections.Array2D<float> A,
            Extreme.Collections.ArraySlice<float> x, float beta,
            Extreme.Collections.ArraySlice<float> y)
        {
            // The beta step runs on m entries of y, the length of a column of A, before any column
            // is used; with n equal to 0 the loop below is skipped and this is the only work done.
            RSB.O(m, beta, y);
            // Column j is paired with the single coefficient alpha * x[j]; for example with alpha
            // 2 and x = {1, 3}, column 0 goes in with 2 and column 1 with 6.
            for (int j = 0; j < n; j++)
                RSB.O(m, y, alpha * x[j], A.Column(j));
        }

        public static void Multiply(int m, int n, float alpha,
            Extreme.Collections.Array2D<float> A,
            Extreme.Collections.Array1D<float> x, float beta,
            Extreme.Collections.ArraySlice<float> y)
        {
            RSB.O(m, beta, y);
            for (int j = 0; j < n; j++)
                RSB.O(m, y, alpha * x[j], A.Column(j));
        }

        public static void MultiplyIntoArray(int m, int n, float alpha,
            Extreme.Collections.Array2D<float> A,
            Extreme.Collections.ArraySlice<float> x, float beta,
            Extreme.Collections.Array1D<float> y)
        {
            RSB.O(m, beta, y);
            for (int j = 0; j < n; j++)
            {
                Collections.Array1D<float> column = A.Column(j);
                // Passes the backing arrays of y and of the column with their offsets rather than
                // the Array1D objects, so RSB.O receives Values and Offset for each.
                RSB.O(m, y.Values, y.Offset, alpha * x[j], column.Values, column.Offset);
            }
        }

        public static void MultiplyIntoArray(int m, int n, float alpha,
            Extreme.Collections.Array2D<float> A,
            Extreme.Collections.Array1D<float> x, float beta,
            Extreme.Collections.Array1D<float> y)
        {
            RSB.O(m, beta, y);
            for (int j = 0; j < n; j++)
            {
                Collections.Array1D<float> column = A.Column(j);
                RSB.O(m, y.Values, y.Offset, alpha * x[j], column.Values, column.Offset);
            }
        }

        public static void Multiply(int m, int n,
            Extreme.Collections.Array2D<float> A, Extreme.Collections.ArraySlice<float> x, float beta,
            Extreme.Collections.ArraySlice<float> y)
        {
            RSB.O(m, beta, y);
            // Without alpha the coefficient for column j is x[j] unchanged, as if alpha were 1.
            for (int j = 0; j < n; j++)
                RSB.O(m, y, x[j], A.Column(j));
        }

        public static void Multiply(int m, int n,
            Extreme.Collections.Array2D<float> A, Extreme.Collections.Array1D<float> x, float beta,
            Extreme.Collections.ArraySlice<float> y)
        {
            RSB.O(m, beta, y);
            for (int j = 0; j < n; j++)
                RSB.O(m, y, x[j], A.Column(j));
        }

        public static void MultiplyIntoArray(int m, int n,
            Extreme.Collections.Array2D<float> A, Extreme.Collections.ArraySlice<float> x, float beta,
            Extreme.Collections.Array1D<float> y)
        {
            RSB.O(m, beta, y);
            for (int j = 0; j < n; j++)
            {
                Collections.Array1D<float> column = A.Column(j);
                // Same raw-array form as the alpha overloads, with x[j] alone as the coefficient.
                RSB.O(m, y.Values, y.Offset, x[j], column.Values, column.Offset);
            }
        }

        public static void MultiplyIntoArray(int m, int n,
            Extreme.Collections.Array2D<float> A, Extreme.Collections.Array1D<float> x, float beta,
            Extreme.Collections.Array1D<float> y)
        {
            RSB.O(m, beta, y);
            for (int j = 0; j < n; j++)
            {
                Collections.Array1D<float> column = A.Column(j);
                RSB.O(m, y.Values, y.Offset, x[j], column.Values, column.Offset);
            }
        }

        public static void MultiplyTransposed(int m, int n, float alpha,
            Extreme.Collections.Array2D<float> A,
            Extreme.Collections.ArraySlice<float> x, float beta,
            Extreme.Collections.ArraySlice<float> y)
        {
            // Here the beta step covers n entries of y, one per column of A, since y is indexed by
            // column below; with m = 3 and n = 2 only y[0] and y[1] are touched.
            RSB.O(n, beta, y);
            // Must follow the beta step because += reads y[j] back; RSB.Z gets m entries of column
            // j and x, and its result times alpha is added to y[j].
            for (int j = 0; j < n; j++)
                y[j] += alpha * RSB.Z(m, A.Column(j), x);
        }

        public static void MultiplyTransposed(int m, int n, float alpha,
            Extreme.Collections.Array2D<float> A,
            Extreme.Collections.Array1D<float> x, float beta,
            Extreme.Collections.ArraySlice<float> y)
        {
            RSB.O(n, beta, y);
            // With x as Array1D the per-column value comes from the RSB.O overload taking the
            // column and x, in place of RSB.Z.
            for (int j = 0; j < n; j++)
                y[j] += alpha * RSB.O(m, A.Column(j), x);
        }

        public static void MultiplyTransposedIntoArray(int m, int n, float alpha,
            Extreme.Collections.Array2D<float> A,
            Extreme.Collections.ArraySlice<float> x, float beta,
            Extreme.Collections.Array1D<float> y)
        {
            RSB.O(n, beta, y);
            // Same as the ArraySlice-y form above; only the type of y differs, and y[j] is written
            // through its indexer.
            for (int j = 0; j < n; j++)
                y[j] += alpha * RSB.Z(m, A.Column(j), x);
        }

        public static void MultiplyTransposedIntoArray(int m, int n, float alpha,
            Extreme.Collections.Array2D<float> A,
            Extreme.Collections.Array1D<float> x, float beta,
            Extreme.Collections.Array1D<float> y)
        {
            RSB.O(n, beta, y);
            for (int j = 0; j < n; j++)
                y[j] += alpha * RSB.O(m, A.Column(j), x);
        }

        public static void MultiplyTransposed(int m, int n,
            Extreme.Collections.Array2D<float> A, Extreme.Collections.ArraySlice<float> x, float beta,
            Extreme.Collections.ArraySlice<float> y)
        {
            RSB.O(n, beta, y);
            // Same accumulation without alpha: the per-column result is added to y[j] unscaled.
            for (int j = 0; j < n; j++)
                y[j] += RSB.Z(m, A.Column(j), x);
        }

        public static void MultiplyTransposed(int m, int n,
            Extreme.Collections.Array2D<float> A, Extreme.Collections.Array1D<float> x, float beta,
            Extreme.Collections.ArraySlice<float> y)
        {
            RSB.O(n, beta, y);
            for (int j = 0; j < n; j++)
                y[j] += RSB.O(m, A.Column(j), x);
        }

        public static void MultiplyTransposedIntoArray(int m, int n,
            Extreme.Collections.Array2D<float> A, Extreme.Collections.ArraySlice<float> x, float beta,
            Extreme.Collections.Array1D<float> y)
        {
            RSB.O(n, beta, y);
            for (int j = 0; j < n; j++)
                y[j] += RSB.Z(m, A.Column(j), x);
        }

        public static void MultiplyTransposedIntoArray(int m, int n,
            Extreme.Collections.Array2D<float> A, Extreme.Collections.Array1D<float> x, float beta,
            Extreme.Collections.Array1D<float> y)
        {
            RSB.O(n, beta, y);
            // Each y[j] depends only on column j and x, so the entries of y are filled one at a
            // time in column order.
            for (int j = 0; j < n; j++)
                y[j] += RSB.O(m, A.Column(j), x);
        }
    }
}
