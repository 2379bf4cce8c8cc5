using Extreme.Collections;

namespace Extreme
{
    /// <summary>
    /// Provides methods that mirror the BLAS Level 2 functions for multiplication of a matrix by a vector.
    /// </summary>
    internal static class LX
    {
        #region gemv:

        #region produkt = αC·b + βd

        // C is a r-by-c matrix; b is a vector of size c; d is a vector of size r (or produkt)
        public static void O(int r, int c, double α,
               Array2D<double> C, ArraySlice<double> b,
               double β, ArraySlice<double> d)
        {
                // The order matters: d is scaled by β before any column is accumulated, so the old
                // contents count once, as β·d, and the new terms are never scaled. If β is 0 and d
                // already holds NaN, the result depends on how JX.O scales.
                JX.O(r, β, d);

                for (int j = 0; j < c; j++)
                {
                    // This is a column-oriented product. Each column j of C is added to d with
                    // weight α·b[j], so C is read one column at a time. For example, with α = 2
                    // and b[j] = 3, column j is added six times over.
                    JX.O(r, d,
                        α * b[j], C.Column(j));
                }
        }

        public static void O(int r, int c, double α,
                Array2D<double> C, Array1D<double> b,
                double β, ArraySlice<double> d)
        {
                JX.O(r, β, d);

                for (int j = 0; j < c; j++)
                {
                    JX.O(r, d,
                        α * b[j], C.Column(j));
                }
        }

        public static void V(int r, int c, double α,
               Array2D<double> C, ArraySlice<double> b,
               double β, Array1D<double> d)
        {
                JX.O(r, β, d);
                
                for (int j = 0; j < c; j++)
                {
                    // avoid extraction with lots of bounds checking:
                    Array1D<double> column = C.Column(j);
                    // This passes the backing arrays and offsets directly, so d and the column are
                    // both assumed to be laid out contiguously from Offset for r elements. A
                    // strided view would be read wrongly here.
                    JX.O(r, d.Values, d.Offset,
                        α * b[j], column.Values, column.Offset);
                }
        }

        public static void V(int r, int c, double α,
                Array2D<double> C, Array1D<double> b,
                double β, Array1D<double> d)
        {
            // When c is 0, only the scaling runs, and d ends up as β·d.
            JX.O(r, β, d);

            for (int j = 0; j < c; j++)
            {
                // avoid extraction with lots of bounds checking:
                Array1D<double> column = C.Column(j);
                JX.O(r, d.Values, d.Offset,
                    α * b[j], column.Values, column.Offset);
            }
        }
        #endregion

        #region produkt = C·b + βd

        // C is a r-by-c matrix; b is a vector of size c; d is a vector of size r (or produkt)
        public static void O(int r, int c, Array2D<double> C,
                ArraySlice<double> b,
                double β, ArraySlice<double> d)
        {
                // This overload has no α, so it behaves as if α = 1. It has the same
                // scale-then-accumulate order as the α form: d is scaled by β first, then each
                // column j is added with weight b[j].
                JX.O(r, β, d);

                for (int j = 0; j < c; j++)
                {
                    JX.O(r, d, b[j], C.Column(j));
                }
        }

        public static void O(int r, int c, Array2D<double> C,
                Array1D<double> b,
                double β, ArraySlice<double> d)
        {
                JX.O(r, β, d);

                for (int j = 0; j < c; j++)
                {
                    JX.O(r, d, b[j], C.Column(j));
                }
        }

        public static void V(int r, int c, Array2D<double> C,
                ArraySlice<double> b,
                double β, Array1D<double> d)
        {
                JX.O(r, β, d);

                for (int j = 0; j < c; j++)
                {
                    // avoid extraction with lots of bounds checking:
                    Array1D<double> column = C.Column(j);
                    JX.O(r, d.Values, d.Offset,
                        b[j], column.Values, column.Offset);
                }
        }

        public static void V(int r, int c, Array2D<double> C,
                Array1D<double> b,
                double β, Array1D<double> d)
        {
                JX.O(r, β, d);

                for (int j = 0; j < c; j++)
                {
                    // avoid extraction with lots of bounds checking:
                    Array1D<double> column = C.Column(j);
                    JX.O(r, d.Values, d.Offset,
                        b[j], column.Values, column.Offset);
                }
        }
        #endregion

        #endregion

        #region transposed gemv:

        #region produkt = αC'·b + βd

        // C is a r-by-c matrix; b is a vector of size r; d is a vector of size c (or produkt)
        public static void Z(int r, int c, double α,
               Array2D<double> C, ArraySlice<double> b,
               double β, ArraySlice<double> d)
        {
                // For the transpose, d has length c, not r, so the scaling covers c elements. The
                // loop below then adds one dot product per entry, rather than accumulating
                // columns.
                JX.O(c, β, d);

                // Entry i of C'·b is the dot product of column i of C with b, computed over r
                // elements. So b must hold at least r values and d at least c values.
                for (int i = 0; i < c; i++)
                {
                    // d[i] = αC.Column(i)·b + βd[i];
                    d[i] += α * JX.V(r, C.Column(i), b);
                }
        }

        public static void Z(int r, int c, double α,
                Array2D<double> C, Array1D<double> b,
                double β, ArraySlice<double> d)
        {
                JX.O(c, β, d);

                for (int i = 0; i < c; i++)
                {
                    // d[i] = αC.Column(i)·b + βd[i];
                    d[i] += α * JX.O(r, C.Column(i), b);
                }
        }

        public static void AB(int r, int c, double α,
               Array2D<double> C, ArraySlice<double> b,
               double β, Array1D<double> d)
        {
                // When r is 0, every dot product is 0, so d ends up as β·d.
                JX.O(c, β, d);

                for (int i = 0; i < c; i++)
                {
                    // d[i] = αC.Column(i)·b + βd[i];
                    d[i] += α * JX.V(r, C.Column(i), b);
                }
        }

        public static void AB(int r, int c, double α,
                Array2D<double> C, Array1D<double> b,
                double β, Array1D<double> d)
        {
                JX.O(c, β, d);

                for (int i = 0; i < c; i++)
                {
                    // d[i] = αC.Column(i)·b + βd[i];
                    d[i] += α * JX.O(r, C.Column(i), b);
                }
        }
        #endregion

        #region produkt = C'·b + βd

        // C is a r-by-c matrix; b is a vector of size r; d is a vector of size c (or produkt)
        public static void Z(int r, int c, Array2D<double> C,
                ArraySlice<double> b,
                double β, ArraySlice<double> d)
        {       
                // This overload has no α, so it behaves as if α = 1. Each dot product is added
                // unscaled after d has been multiplied by β.
                JX.O(c, β, d);

                for (int i = 0; i < c; i++)
                {
                    d[i] += JX.V(r, C.Column(i), b);
                }
        }

        public static void Z(int r, int c, Array2D<double> C,
                Array1D<double> b,
                double β, ArraySlice<double> d)
        {
                JX.O(c, β, d);

                for (int i = 0; i < c; i++)
                {
                    d[i] += JX.O(r, C.Column(i), b);
                }
        }

        public static void AB(int r, int c, Array2D<double> C,
                ArraySlice<double> b,
                double β, Array1D<double> d)
        {
                JX.O(c, β, d);

                for (int i = 0; i < c; i++)
                {
                    d[i] += JX.V(r, C.Column(i), b);
                }
        }

        public static void AB(int r, int c, Array2D<double> C,
                Array1D<double> b,
                double β, Array1D<double> d)
        {
                JX.O(c, β, d);

                for (int i = 0; i < c; i++)
                {
                    d[i] += JX.O(r, C.Column(i), b);
                }
        }
        #endregion

        #endregion
    }
}
