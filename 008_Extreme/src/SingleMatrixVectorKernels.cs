using Extreme.Collections;

namespace Extreme
{
    /// <summary>
    /// Every overload applies beta to y first and then adds one term per column of A. The rows and
    /// columns arguments, not the lengths of the arrays, set how much of each vector is read and
    /// written.
    /// </summary>
    internal static class SingleMatrixVectorKernels
    {
        /// <summary>
        /// Performs y = beta*y + alpha*A*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void MultiplyAdd(int rows, int columns, float alpha, Array2D<float> a, ArraySlice<float> x,
            float beta, ArraySlice<float> y)
        {
            // y must be scaled by beta before any column is added. If this step came later, beta
            // would also scale the A*x terms. With columns = 0, this scaling is the whole result.
            SSB.O(rows, beta, y);
            // Going column by column follows the column-major layout, so each pass reads one
            // column of A as a single run of rows values.
            for (int j = 0; j < columns; j++)
            {
                // alpha * x[j] is computed once per column rather than once per element. For
                // example, with alpha = 2 and x[j] = 3, column j is added to y with weight 6.
                SSB.O(rows, y, alpha * x[j], a.Column(j));
            }
        }

        /// <summary>
        /// Performs y = beta*y + alpha*A*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void MultiplyAdd(int rows, int columns, float alpha, Array2D<float> a, Array1D<float> x,
            float beta, ArraySlice<float> y)
        {
            SSB.O(rows, beta, y);
            for (int j = 0; j < columns; j++)
            {
                SSB.O(rows, y, alpha * x[j], a.Column(j));
            }
        }

        /// <summary>
        /// Performs y = beta*y + alpha*A*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void MultiplyAdd(int rows, int columns, float alpha, Array2D<float> a, ArraySlice<float> x,
            float beta, Array1D<float> y)
        {
            // y here is an Array1D, so the per-column call below passes the backing arrays and
            // offsets of y and of the column directly.
            SSB.O(rows, beta, y);
            for (int j = 0; j < columns; j++)
            {
                Array1D<float> column = a.Column(j);
                // Only the first rows entries from y.Offset and column.Offset are touched. Both
                // backing arrays must hold at least that many values past their offsets.
                SSB.O(rows, y.Values, y.Offset, alpha * x[j], column.Values, column.Offset);
            }
        }

        /// <summary>
        /// Performs y = beta*y + alpha*A*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void MultiplyAdd(int rows, int columns, float alpha, Array2D<float> a, Array1D<float> x,
            float beta, Array1D<float> y)
        {
            SSB.O(rows, beta, y);
            for (int j = 0; j < columns; j++)
            {
                Array1D<float> column = a.Column(j);
                SSB.O(rows, y.Values, y.Offset, alpha * x[j], column.Values, column.Offset);
            }
        }

        /// <summary>
        /// Performs y = beta*y + A*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void MultiplyAdd(int rows, int columns, Array2D<float> a, ArraySlice<float> x,
            float beta, ArraySlice<float> y)
        {
            // This overload computes the same result as the alpha overloads with alpha = 1,
            // without the extra multiplication.
            SSB.O(rows, beta, y);
            for (int j = 0; j < columns; j++)
            {
                SSB.O(rows, y, x[j], a.Column(j));
            }
        }

        /// <summary>
        /// Performs y = beta*y + A*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void MultiplyAdd(int rows, int columns, Array2D<float> a, Array1D<float> x,
            float beta, ArraySlice<float> y)
        {
            SSB.O(rows, beta, y);
            for (int j = 0; j < columns; j++)
            {
                SSB.O(rows, y, x[j], a.Column(j));
            }
        }

        /// <summary>
        /// Performs y = beta*y + A*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void MultiplyAdd(int rows, int columns, Array2D<float> a, ArraySlice<float> x,
            float beta, Array1D<float> y)
        {
            SSB.O(rows, beta, y);
            for (int j = 0; j < columns; j++)
            {
                Array1D<float> column = a.Column(j);
                SSB.O(rows, y.Values, y.Offset, x[j], column.Values, column.Offset);
            }
        }

        /// <summary>
        /// Performs y = beta*y + A*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void MultiplyAdd(int rows, int columns, Array2D<float> a, Array1D<float> x,
            float beta, Array1D<float> y)
        {
            SSB.O(rows, beta, y);
            for (int j = 0; j < columns; j++)
            {
                Array1D<float> column = a.Column(j);
                SSB.O(rows, y.Values, y.Offset, x[j], column.Values, column.Offset);
            }
        }

        /// <summary>
        /// Performs y = beta*y + alpha*A'*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void TransposeMultiplyAdd(int rows, int columns, float alpha, Array2D<float> a, ArraySlice<float> x,
            float beta, ArraySlice<float> y)
        {
            // In the transposed product, y has one entry per column and x has one entry per row.
            // For a 2 x 3 matrix, y is scaled over 3 entries and x supplies 2 values per column.
            // That is why columns is passed here, not rows.
            SSB.O(columns, beta, y);
            for (int j = 0; j < columns; j++)
            {
                // Entry j of A'*x pairs column j of A with x over rows entries, scaled by alpha.
                // The sum is added onto the beta-scaled y[j], so each y[j] is written exactly once
                // after scaling.
                y[j] += alpha * SSB.Z(rows, a.Column(j), x);
            }
        }

        /// <summary>
        /// Performs y = beta*y + alpha*A'*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void TransposeMultiplyAdd(int rows, int columns, float alpha, Array2D<float> a, Array1D<float> x,
            float beta, ArraySlice<float> y)
        {
            // As with the slice overload, y is scaled over columns entries before the column
            // results are added.
            SSB.O(columns, beta, y);
            for (int j = 0; j < columns; j++)
            {
                // The value returned for column j and x over rows entries becomes the A'*x
                // contribution to y[j], scaled by alpha.
                y[j] += alpha * SSB.O(rows, a.Column(j), x);
            }
        }

        /// <summary>
        /// Performs y = beta*y + alpha*A'*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void TransposeMultiplyAdd(int rows, int columns, float alpha, Array2D<float> a, ArraySlice<float> x,
            float beta, Array1D<float> y)
        {
            SSB.O(columns, beta, y);
            for (int j = 0; j < columns; j++)
            {
                y[j] += alpha * SSB.Z(rows, a.Column(j), x);
            }
        }

        /// <summary>
        /// Performs y = beta*y + alpha*A'*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void TransposeMultiplyAdd(int rows, int columns, float alpha, Array2D<float> a, Array1D<float> x,
            float beta, Array1D<float> y)
        {
            SSB.O(columns, beta, y);
            for (int j = 0; j < columns; j++)
            {
                y[j] += alpha * SSB.O(rows, a.Column(j), x);
            }
        }

        /// <summary>
        /// Performs y = beta*y + A'*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void TransposeMultiplyAdd(int rows, int columns, Array2D<float> a, ArraySlice<float> x,
            float beta, ArraySlice<float> y)
        {
            // This overload computes the same result as the alpha transposed overloads with alpha
            // = 1. The order is unchanged: scale y over columns entries, then add one value per
            // column.
            SSB.O(columns, beta, y);
            for (int j = 0; j < columns; j++)
            {
                y[j] += SSB.Z(rows, a.Column(j), x);
            }
        }

        /// <summary>
        /// Performs y = beta*y + A'*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void TransposeMultiplyAdd(int rows, int columns, Array2D<float> a, Array1D<float> x,
            float beta, ArraySlice<float> y)
        {
            SSB.O(columns, beta, y);
            for (int j = 0; j < columns; j++)
            {
                y[j] += SSB.O(rows, a.Column(j), x);
            }
        }

        /// <summary>
        /// Performs y = beta*y + A'*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void TransposeMultiplyAdd(int rows, int columns, Array2D<float> a, ArraySlice<float> x,
            float beta, Array1D<float> y)
        {
            SSB.O(columns, beta, y);
            for (int j = 0; j < columns; j++)
            {
                y[j] += SSB.Z(rows, a.Column(j), x);
            }
        }

        /// <summary>
        /// Performs y = beta*y + A'*x
        /// | ARows    = rows
        /// | AColumns = columns
        /// All matrices must be column major.
        /// </summary>
        public static void TransposeMultiplyAdd(int rows, int columns, Array2D<float> a, Array1D<float> x,
            float beta, Array1D<float> y)
        {
            // Here y and x are both Array1D. Indexing y[j] goes through the Array1D indexer rather
            // than a raw backing array.
            SSB.O(columns, beta, y);
            for (int j = 0; j < columns; j++)
            {
                y[j] += SSB.O(rows, a.Column(j), x);
            }
        }
    }
}
