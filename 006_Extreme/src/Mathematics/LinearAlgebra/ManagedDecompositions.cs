using System;
using Extreme.Mathematics.LinearAlgebra;

// The QR and singular value decompositions that LinearCurveFitter asks of a dense matrix: the provider's when one
// serves the element type, otherwise computed here (Householder reflections; one-sided Jacobi rotations).
namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        /// <summary>The QR decomposition of this matrix.</summary>
        public QRDecomposition<T> GetQRDecomposition() { return GetQRDecomposition(false); }

        /// <summary>The QR decomposition A = Q R of this matrix (Q: m×m orthogonal, R: m×n upper triangular).</summary>
        public virtual QRDecomposition<T> GetQRDecomposition(bool overwriteMatrix)
        {
            if (ProviderDecompositions.Serves<T>()) return new ULB<T>(AsDenseMatrix(), overwriteMatrix);
            Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null) return ProviderDecompositions.Create<QRDecomposition<T>>(typeof(ComplexQRDecomposition<>), part, AsDenseMatrix(), overwriteMatrix);
            return new ManagedQRDecomposition<T>(this, overwriteMatrix);
        }

        /// <summary>The singular value decomposition of this matrix with the requested factors.</summary>
        public virtual SingularValueDecomposition<T> GetSingularValueDecomposition(SingularValueDecompositionFactors requestedFactors, bool overwriteMatrix)
        {
            if (ProviderDecompositions.Serves<T>()) return new XLB<T>(AsDenseMatrix(), requestedFactors, overwriteMatrix);
            Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null) return ProviderDecompositions.Create<SingularValueDecomposition<T>>(typeof(JLB<>), part, AsDenseMatrix(), requestedFactors, overwriteMatrix);
            return new ManagedSingularValueDecomposition<T>(this as LinearAlgebra.DenseMatrix<T> ?? ToDenseMatrix(), requestedFactors, overwriteMatrix);
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    public partial class DenseMatrix<T>
    {
        /// <summary>Divides each column by the matching element of <paramref name="factors"/>.</summary>
        public new DenseMatrix<T> UnscaleColumnsInPlace(Vector<T> factors)
        {
            base.UnscaleColumnsInPlace(factors);
            return this;
        }
    }

    /// <summary>The QR decomposition of a matrix by Householder reflections (no column pivoting).</summary>
    internal sealed class ManagedQRDecomposition<T> : QRDecomposition<T>
    {
        internal ManagedQRDecomposition(Matrix<T> matrix, bool overwrite) : base(matrix, overwrite) { }

        public override void Decompose()
        {
            if (Done) return;
            Matrix<T> matrix = BaseMatrix;
            int m = matrix.RowCount, n = matrix.ColumnCount;
            T[,] a = matrix.ToArray2D();
            T[,] q = new T[m, m];
            for (int i = 0; i < m; i++)
                for (int j = 0; j < m; j++) q[i, j] = i == j ? Operations<T>.One : Operations<T>.Zero;
            for (int k = 0; k < Math.Min(m - 1, n); k++)
            {
                T norm = Operations<T>.Zero;
                for (int i = k; i < m; i++) { T x = Operations<T>.Abs(a[i, k]); norm = Operations<T>.Add(norm, Operations<T>.Multiply(x, x)); }
                norm = Operations<T>.Sqrt(norm);
                if (Operations<T>.IsZero(norm)) continue;
                T absAkk = Operations<T>.Abs(a[k, k]);
                T phase = Operations<T>.IsZero(absAkk) ? Operations<T>.One : Operations<T>.Divide(a[k, k], absAkk);
                T alpha = Operations<T>.Negate(Operations<T>.Multiply(phase, norm));
                // v = column k from row k on, with a[k,k] - alpha in its first place.
                T[] v = new T[m];
                for (int i = k; i < m; i++) v[i] = a[i, k];
                v[k] = Operations<T>.Subtract(v[k], alpha);
                T vnorm = Operations<T>.Zero;
                for (int i = k; i < m; i++) { T x = Operations<T>.Abs(v[i]); vnorm = Operations<T>.Add(vnorm, Operations<T>.Multiply(x, x)); }
                T two = Operations<T>.FromInt32(2);
                // A := H A on the columns right of k, with H = I - 2 v v^H / (v^H v).
                for (int j = k + 1; j < n; j++)
                {
                    T dot = Operations<T>.Zero;
                    for (int i = k; i < m; i++) dot = Operations<T>.Add(dot, Operations<T>.ConjugateMultiply(v[i], a[i, j]));
                    T f = Operations<T>.Divide(Operations<T>.Multiply(two, dot), vnorm);
                    for (int i = k; i < m; i++) a[i, j] = Operations<T>.Subtract(a[i, j], Operations<T>.Multiply(f, v[i]));
                }
                a[k, k] = alpha;
                for (int i = k + 1; i < m; i++) a[i, k] = Operations<T>.Zero;
                // Q := Q H.
                for (int r = 0; r < m; r++)
                {
                    T dot = Operations<T>.Zero;
                    for (int i = k; i < m; i++) dot = Operations<T>.Add(dot, Operations<T>.Multiply(q[r, i], v[i]));
                    T f = Operations<T>.Divide(Operations<T>.Multiply(two, dot), vnorm);
                    for (int i = k; i < m; i++) q[r, i] = Operations<T>.Subtract(q[r, i], Operations<T>.Multiply(f, Operations<T>.Conjugate(v[i])));
                }
            }
            var upper = new TriangularMatrix<T>(MatrixTriangle.Upper, m, n);
            var trimmed = new TriangularMatrix<T>(MatrixTriangle.Upper, n, n);
            for (int j = 0; j < n; j++)
                for (int i = 0; i <= Math.Min(j, m - 1); i++)
                {
                    upper.SetValue(a[i, j], i, j);
                    if (i < n) trimmed.SetValue(a[i, j], i, j);
                }
            var orthogonal = new DenseMatrix<T>(q);
            OrthogonalFactor = orthogonal;
            UpperTriangularFactor = upper;
            TrimmedUpperTriangularFactor = m > n ? trimmed : upper;
            ThinOrthogonalFactor = m > n ? orthogonal.GetSubmatrix(0, m - 1, 0, n - 1) : orthogonal;
            ColumnPermutation = new Permutation(n);
            Done = true;
        }
    }

    public partial class TriangularMatrix<T>
    {
        /// <summary>The inverse, triangular like this matrix, by back (forward) substitution.</summary>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            if (!IsSquare) throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
            int n = RowCount;
            bool upper = MatrixTriangle == MatrixTriangle.Upper;
            var result = new TriangularMatrix<T>(MatrixTriangle, n, n);
            for (int j = 0; j < n; j++)
            {
                T[] x = new T[n];
                for (int step = 0; step < n; step++)
                {
                    int i = upper ? n - 1 - step : step;
                    T s = i == j ? Operations<T>.One : Operations<T>.Zero;
                    int from = upper ? i + 1 : 0, to = upper ? n : i;
                    for (int k = from; k < to; k++) s = Operations<T>.Subtract(s, Operations<T>.Multiply(GetValue(i, k), x[k]));
                    T d = GetValue(i, i);
                    if (Operations<T>.IsZero(d)) throw new MatrixSingularException();
                    x[i] = Operations<T>.Divide(s, d);
                }
                for (int i = 0; i < n; i++)
                    if (upper ? i <= j : i >= j) result.SetValue(x[i], i, j);
            }
            return result;
        }
    }

    /// <summary>The singular value decomposition of a real matrix by one-sided Jacobi rotations.</summary>
    internal sealed class ManagedSingularValueDecomposition<T> : SingularValueDecomposition<T>
    {
        internal ManagedSingularValueDecomposition(DenseMatrix<T> matrix, SingularValueDecompositionFactors requestedFactors, bool overwrite)
            : base(matrix, requestedFactors, overwrite) { }

        public override void Decompose()
        {
            if (Done) return;
            if (!Operations<T>.IsReal) throw new NotSupportedException();
            Matrix<T> a = BaseMatrix;
            bool transposed = a.RowCount < a.ColumnCount;
            int m = Math.Max(a.RowCount, a.ColumnCount), n = Math.Min(a.RowCount, a.ColumnCount);
            // u (m×n) starts as A (or A^T when A is wide), v (n×n) as the identity; rotations orthogonalize u's columns.
            T[,] u = new T[m, n], v = new T[n, n];
            for (int i = 0; i < m; i++)
                for (int j = 0; j < n; j++) u[i, j] = transposed ? a.GetValue(j, i) : a.GetValue(i, j);
            for (int j = 0; j < n; j++) v[j, j] = Operations<T>.One;
            T tolerance = Operations<T>.Multiply(Operations<T>.Epsilon, Operations<T>.FromInt32(m));
            for (int sweep = 0; sweep < 60; sweep++)
            {
                bool rotated = false;
                for (int p = 0; p < n - 1; p++)
                    for (int r = p + 1; r < n; r++)
                    {
                        T alpha = Operations<T>.Zero, beta = Operations<T>.Zero, gamma = Operations<T>.Zero;
                        for (int i = 0; i < m; i++)
                        {
                            alpha = Operations<T>.Add(alpha, Operations<T>.Multiply(u[i, p], u[i, p]));
                            beta = Operations<T>.Add(beta, Operations<T>.Multiply(u[i, r], u[i, r]));
                            gamma = Operations<T>.Add(gamma, Operations<T>.Multiply(u[i, p], u[i, r]));
                        }
                        if (Operations<T>.IsZero(gamma) || !Operations<T>.GreaterThan(Operations<T>.Abs(gamma),
                            Operations<T>.Multiply(tolerance, Operations<T>.Sqrt(Operations<T>.Multiply(alpha, beta)))))
                            continue;
                        rotated = true;
                        T zeta = Operations<T>.Divide(Operations<T>.Subtract(beta, alpha), Operations<T>.Multiply(Operations<T>.FromInt32(2), gamma));
                        T t = Operations<T>.Divide(Operations<T>.FromInt32(Operations<T>.Sign(zeta) < 0 ? -1 : 1),
                            Operations<T>.Add(Operations<T>.Abs(zeta), Operations<T>.Sqrt(Operations<T>.Add(Operations<T>.One, Operations<T>.Multiply(zeta, zeta)))));
                        T c = Operations<T>.Reciprocal(Operations<T>.Sqrt(Operations<T>.Add(Operations<T>.One, Operations<T>.Multiply(t, t))));
                        T s = Operations<T>.Multiply(c, t);
                        Rotate(u, m, p, r, c, s);
                        Rotate(v, n, p, r, c, s);
                    }
                if (!rotated) break;
            }
            // The column norms of u are the singular values; sort them in descending order.
            T[] sigma = new T[n];
            int[] order = new int[n];
            for (int j = 0; j < n; j++)
            {
                T sum = Operations<T>.Zero;
                for (int i = 0; i < m; i++) sum = Operations<T>.Add(sum, Operations<T>.Multiply(u[i, j], u[i, j]));
                sigma[j] = Operations<T>.Sqrt(sum);
                order[j] = j;
            }
            Array.Sort(order, (x, y) => Operations<T>.Compare(sigma[y], sigma[x]));
            bool thin = RequestedFactors == SingularValueDecompositionFactors.Thin;
            var left = new DenseMatrix<T>(m, thin ? n : m);
            var right = new DenseMatrix<T>(n, n);
            var values = new DenseVector<T>(n);
            for (int k = 0; k < n; k++)
            {
                int j = order[k];
                values[k] = sigma[j];
                for (int i = 0; i < m; i++)
                    left.SetValue(Operations<T>.IsZero(sigma[j]) ? Operations<T>.Zero : Operations<T>.Divide(u[i, j], sigma[j]), i, k);
                for (int i = 0; i < n; i++) right.SetValue(v[i, j], i, k);
            }
            CompleteBasis(left, values);
            if (transposed) { var w = left; left = right; right = w; }
            SingularValues = values;
            LeftSingularVectors = left;
            RightSingularVectors = right;
            if (n > 0 && Operations<T>.IsZero(values[n - 1])) SetSingular();
            Done = true;
        }

        static void Rotate(T[,] x, int rows, int p, int r, T c, T s)
        {
            for (int i = 0; i < rows; i++)
            {
                T xp = x[i, p], xr = x[i, r];
                x[i, p] = Operations<T>.Subtract(Operations<T>.Multiply(c, xp), Operations<T>.Multiply(s, xr));
                x[i, r] = Operations<T>.Add(Operations<T>.Multiply(s, xp), Operations<T>.Multiply(c, xr));
            }
        }

        // Columns of zero singular values and the columns past n get orthonormal vectors by Gram-Schmidt
        // against the unit vectors.
        static void CompleteBasis(DenseMatrix<T> left, DenseVector<T> values)
        {
            int m = left.RowCount, e = 0;
            for (int k = 0; k < left.ColumnCount; k++)
            {
                if (k < values.Length && !Operations<T>.IsZero(values[k])) continue;
                while (e < m)
                {
                    T[] w = new T[m];
                    w[e++] = Operations<T>.One;
                    for (int j = 0; j < left.ColumnCount; j++)
                    {
                        if (j == k || (j > k && (j >= values.Length || Operations<T>.IsZero(values[j])))) continue;
                        T dot = Operations<T>.Zero;
                        for (int i = 0; i < m; i++) dot = Operations<T>.Add(dot, Operations<T>.Multiply(left.GetValue(i, j), w[i]));
                        for (int i = 0; i < m; i++) w[i] = Operations<T>.Subtract(w[i], Operations<T>.Multiply(dot, left.GetValue(i, j)));
                    }
                    T norm = Operations<T>.Zero;
                    for (int i = 0; i < m; i++) norm = Operations<T>.Add(norm, Operations<T>.Multiply(w[i], w[i]));
                    norm = Operations<T>.Sqrt(norm);
                    if (!Operations<T>.GreaterThan(norm, Operations<T>.FromDouble(1e-8))) continue;
                    for (int i = 0; i < m; i++) left.SetValue(Operations<T>.Divide(w[i], norm), i, k);
                    break;
                }
            }
        }
    }
}
