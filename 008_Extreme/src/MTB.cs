/*
 * Computes matrix-vector products on float data held in Array2D, ArraySlice and Array1D, always
 * accumulating into a caller-supplied x after first handing mu and x to ETB.O. The O and Z
 * families work column by column: each column i of a is passed to ETB with the weight alpha*v[i]
 * (or v[i]), so x spans m entries and v spans n. The AB and BB families instead write one entry
 * x[i] per column, from an ETB reduction of column i against v over m entries, so x spans n
 * entries. Overloads differ only in whether v and x are slices or Array1D, which picks the ETB
 * overload used.
 */
using System.Runtime.CompilerServices;
using Extreme.Collections;

namespace Extreme
{
    internal static class MTB
    {
        #region MAT * vector

        /// <summary>
        /// Multiplies the matrix by a vector v and adds the result to a scaled x:
        /// X = mu.X + alpha.A.v
        /// </summary>
        /// <param name="a"></param>
        /// <param name="v"></param>
        /// <param name="alpha"></param>
        /// <param name="x"></param>
        public static void O(int m, int n, float alpha, Array2D<float> a, ArraySlice<float> v, float mu, ArraySlice<float> x)
        {
            // The mu step runs before any column is added, so the column contributions themselves
            // are not scaled by mu; it covers only the first m entries of x.
            ETB.O(m, mu, x);
            // Only the first n columns of a and the first n entries of v are read; with n zero, x
            // just gets the mu step. Example: alpha 2 and v[1] equal to 3 give column 1 the weight
            // 6.
            for (int i = 0; i < n; i++)
            {
                ETB.O(m, x, alpha * v[i], a.Column(i));
            }
        }
        /// <summary>
        /// Same steps as the overload above with v as Array1D; v is read only through v[i].
        /// </summary>
        public static void O(int m, int n, float alpha, Array2D<float> a, Array1D<float> v, float mu, ArraySlice<float> x)
        {
            ETB.O(m, mu, x);
            for (int i = 0; i < n; i++)
            {
                ETB.O(m, x, alpha * v[i], a.Column(i));
            }
        }
        /// <summary>
        /// With x as Array1D, the column loop passes ETB the raw Values arrays and Offsets of x and
        /// of column i rather than the wrappers.
        /// </summary>
        public static void Z(int m, int n, float alpha, Array2D<float> a, ArraySlice<float> v, float mu, Array1D<float> x)
        {
            ETB.O(m, mu, x);
            for (int i = 0; i < n; i++)
            {
                var ai = a.Column(i);
                ETB.O(m, x.Values, x.Offset, alpha * v[i], ai.Values, ai.Offset);
            }
        }
        public static void Z(int m, int n, float alpha, Array2D<float> a, Array1D<float> v, float mu, Array1D<float> x)
        {
            ETB.O(m, mu, x);
            for (int i = 0; i < n; i++)
            {
                var ai = a.Column(i);
                ETB.O(m, x.Values, x.Offset, alpha * v[i], ai.Values, ai.Offset);
            }
        }

        #endregion

        #region VEC * Mat

        /// <summary>
        /// Multiplies the matrix by a vector v and adds the result to a scaled x:
        /// X = mu.X + A.v
        /// </summary>
        /// <param name="v"></param>
        /// <param name="a"></param>
        /// <param name="x"></param>
        public static void O(int m, int n, Array2D<float> a, ArraySlice<float> v, float mu, ArraySlice<float> x)
        {
            // Same as the alpha overload with each weight taken as v[i] unscaled, which matches
            // alpha equal to 1.
            ETB.O(m, mu, x);
            for (int i = 0; i < n; i++)
            {
                ETB.O(m, x, v[i], a.Column(i));
            }
        }
        public static void O(int m, int n, Array2D<float> a, Array1D<float> v, float mu, ArraySlice<float> x)
        {
            ETB.O(m, mu, x);
            for (int i = 0; i < n; i++)
            {
                ETB.O(m, x, v[i], a.Column(i));
            }
        }
        /// <summary>
        /// An Array1D x again goes to ETB as its Values array and Offset; v may be a slice or an
        /// Array1D.
        /// </summary>
        public static void Z(int m, int n, Array2D<float> a, ArraySlice<float> v, float mu, Array1D<float> x)
        {
            ETB.O(m, mu, x);
            for (int i = 0; i < n; i++)
            {
                var ai = a.Column(i);
                ETB.O(m, x.Values, x.Offset, v[i], ai.Values, ai.Offset);
            }
        }
        public static void Z(int m, int n, Array2D<float> a, Array1D<float> v, float mu, Array1D<float> x)
        {
            ETB.O(m, mu, x);
            for (int i = 0; i < n; i++)
            {
                var ai = a.Column(i);
                ETB.O(m, x.Values, x.Offset, v[i], ai.Values, ai.Offset);
            }
        }

        #endregion

        #region ALPHA * MAT * vector

        /// <summary>
        /// Multiplies a vector v by the matrix and adds the result to a scaled x:
        /// X = mu.X + alpha.v.A
        /// </summary>
        /// <param name="a"></param>
        /// <param name="v"></param>
        /// <param name="alpha"></param>
        /// <param name="x"></param>
        public static void AB(int m, int n, float alpha, Array2D<float> a, ArraySlice<float> v, float mu, ArraySlice<float> x)
        {
            // Here mu is applied to the first n entries of x, since the result has one entry per
            // column of a rather than one per row.
            ETB.O(n, mu, x);
            for (int i = 0; i < n; i++)
            {
                // Each column i of a, m entries long, is reduced against v by ETB.Z, and the
                // result, scaled by alpha, is added to x[i] on top of its mu-scaled value.
                // Example: alpha 0.5 and a reduction of 8 add 4 to x[i].
                x[i] += alpha * ETB.Z(m, a.Column(i), v); ;
            }
        }
        public static void AB(int m, int n, float alpha, Array2D<float> a, Array1D<float> v, float mu, ArraySlice<float> x)
        {
            ETB.O(n, mu, x);
            for (int i = 0; i < n; i++)
            {
                // An Array1D v routes the reduction through ETB.O instead of ETB.Z; the update of
                // x[i] is otherwise identical.
                x[i] += alpha * ETB.O(m, a.Column(i), v); ;
            }
        }
        /// <summary>
        /// BB mirrors AB with x as Array1D, indexed directly as x[i] rather than through Values and
        /// Offset.
        /// </summary>
        public static void BB(int m, int n, float alpha, Array2D<float> a, ArraySlice<float> v, float mu, Array1D<float> x)
        {
            ETB.O(n, mu, x);
            for (int i = 0; i < n; i++)
            {
                x[i] += alpha * ETB.Z(m, a.Column(i), v); ;
            }
        }
        public static void BB(int m, int n, float alpha, Array2D<float> a, Array1D<float> v, float mu, Array1D<float> x)
        {
            ETB.O(n, mu, x);
            for (int i = 0; i < n; i++)
            {
                x[i] += alpha * ETB.O(m, a.Column(i), v); ;
            }
        }

        #endregion

        #region ALPHA * VEC * mat

        /// <summary>
        /// Multiplies a vector v by the matrix and adds the result to a scaled x:
        /// X = mu.X + v.A
        /// </summary>
        /// <param name="a"></param>
        /// <param name="v"></param>
        /// <param name="x"></param>
        public static void AB(int m, int n, Array2D<float> a, ArraySlice<float> v, float mu, ArraySlice<float> x)
        {
            // Same as the alpha form of AB with each reduction added unscaled.
            ETB.O(n, mu, x);
            for (int i = 0; i < n; i++)
            {
                x[i] += ETB.Z(m, a.Column(i), v);
            }
        }
        public static void AB(int m, int n, Array2D<float> a, Array1D<float> v, float mu, ArraySlice<float> x)
        {
            ETB.O(n, mu, x);
            for (int i = 0; i < n; i++)
            {
                x[i] += ETB.O(m, a.Column(i), v);
            }
        }
        /// <summary>
        /// BB without alpha: an Array1D x, with the reduction overload chosen by v's type as in AB.
        /// </summary>
        public static void BB(int m, int n, Array2D<float> a, ArraySlice<float> v, float mu, Array1D<float> x)
        {
            ETB.O(n, mu, x);
            for (int i = 0; i < n; i++)
            {
                x[i] += ETB.Z(m, a.Column(i), v);
            }
        }
        public static void BB(int m, int n, Array2D<float> a, Array1D<float> v, float mu, Array1D<float> x)
        {
            ETB.O(n, mu, x);
            for (int i = 0; i < n; i++)
            {
                x[i] += ETB.O(m, a.Column(i), v);
            }
        }

        #endregion

    }
}
