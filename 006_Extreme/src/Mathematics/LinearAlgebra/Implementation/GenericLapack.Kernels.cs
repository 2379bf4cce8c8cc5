using System;
using Extreme.Collections;

// The LAPACK routines of the generic decomposition operations that no file holds, written once for both element
// kinds: E is the real type T or Complex<T>, and every operation goes through Operations<E>, so a Quad or BigFloat
// matrix keeps its own precision. Arrays are column major and zero-based; pivots are one-based, as LAPACK's; info
// codes are LAPACK's (-i: argument i is wrong; i > 0: the failure the routine describes).
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        internal static partial class Kernel<E>
        {
            internal static readonly bool IsComplex = typeof(E) != typeof(T);
            internal static readonly E Zero = Operations<E>.Zero, One = Operations<E>.One;

            internal static E Add(E a, E b) { return Operations<E>.Add(a, b); }
            internal static E Sub(E a, E b) { return Operations<E>.Subtract(a, b); }
            internal static E Mul(E a, E b) { return Operations<E>.Multiply(a, b); }
            internal static E Div(E a, E b) { return Operations<E>.Divide(a, b); }
            internal static E Neg(E a) { return Operations<E>.Negate(a); }
            internal static E Conj(E a) { return Operations<E>.Conjugate(a); }
            internal static bool IsZero(E a) { return Operations<E>.IsZero(a); }
            internal static Real<T> Re(E a) { return IsComplex ? ((Complex<T>)(object)a).Re : (T)(object)a; }
            internal static Real<T> Im(E a) { return IsComplex ? ((Complex<T>)(object)a).Im : Operations<T>.Zero; }
            internal static E FromReal(Real<T> x) { return IsComplex ? (E)(object)new Complex<T>(x.Value) : (E)(object)x.Value; }
            internal static E Scale(Real<T> s, E a) { return Mul(FromReal(s), a); }
            /// <summary>|re| + |im|, the magnitude LAPACK's complex pivot searches use (|a| for real a).</summary>
            internal static Real<T> Abs1(E a) { return IsComplex ? Real<T>.Abs(Re(a)) + Real<T>.Abs(Im(a)) : Real<T>.Abs(Re(a)); }
            /// <summary>The modulus |a|.</summary>
            internal static Real<T> Abs(E a) { return IsComplex ? (Real<T>)A.VE<T>.bu(Re(a), Im(a)) : Real<T>.Abs(Re(a)); }
            /// <summary>a·conj(b) summed: Σ conj(x(i))·y(i), LAPACK's ZDOTC (DDOT for real elements).</summary>
            internal static E DotC(int n, Func<int, E> x, Func<int, E> y)
            {
                E sum = Zero;
                for (int i = 0; i < n; i++)
                    sum = Add(sum, Mul(Conj(x(i)), y(i)));
                return sum;
            }

            internal static void Report(string routine, int info) { ManagedLapack.Xerbla(routine, -info); }

            internal static bool Transposed(TransposeOperation trans) { return trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose; }
            /// <summary>The element of op(A) at (i, j) for trans None, Transpose or ConjugateTranspose.</summary>
            internal static E Op(TransposeOperation trans, Array2D<E> a, int i, int j)
            {
                if (trans == TransposeOperation.None) return a[i, j];
                return trans == TransposeOperation.ConjugateTranspose ? Conj(a[j, i]) : a[j, i];
            }

            #region LU

            /// <summary>GETF2: the LU factorization P·A = L·U of the m-by-n matrix a with partial pivoting (largest |re| + |im|).</summary>
            internal static void Getrf(int m, int n, Array2D<E> a, Array1D<int> ipiv, out int info)
            {
                info = 0;
                if (m < 0) info = -1;
                else if (n < 0) info = -2;
                else if (a.LeadingDimension < Math.Max(1, m)) info = -4;
                if (info != 0) { Report(IsComplex ? "ZGETRF" : "DGETRF", info); return; }
                for (int j = 0; j < Math.Min(m, n); j++)
                {
                    int p = j;
                    for (int i = j + 1; i < m; i++)
                        if (Abs1(a[i, j]) > Abs1(a[p, j])) p = i;
                    ipiv[j] = p + 1;
                    if (!IsZero(a[p, j]))
                    {
                        if (p != j)
                            for (int c = 0; c < n; c++) { E t = a[j, c]; a[j, c] = a[p, c]; a[p, c] = t; }
                        for (int i = j + 1; i < m; i++)
                            a[i, j] = Div(a[i, j], a[j, j]);
                    }
                    else if (info == 0)
                        info = j + 1;
                    for (int c = j + 1; c < n; c++)
                    {
                        E ajc = a[j, c];
                        if (IsZero(ajc)) continue;
                        for (int i = j + 1; i < m; i++)
                            a[i, c] = Sub(a[i, c], Mul(a[i, j], ajc));
                    }
                }
            }

            /// <summary>LASWP: the row interchanges ipiv(k1..k2-1) (zero-based k) applied to the columns of b, forward or backward.</summary>
            internal static void Laswp(int ncols, Array2D<E> b, int k1, int k2, Array1D<int> ipiv, bool forward)
            {
                for (int s = 0; s < k2 - k1; s++)
                {
                    int k = forward ? k1 + s : k2 - 1 - s;
                    int p = ipiv[k] - 1;
                    if (p != k)
                        for (int c = 0; c < ncols; c++) { E t = b[k, c]; b[k, c] = b[p, c]; b[p, c] = t; }
                }
            }

            /// <summary>
            /// The triangular solve op(A)·X = B in place in b (TRSM from the left), for the triangle of a given by uplo.
            /// </summary>
            internal static void TriangularSolve(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<E> a, Array2D<E> b)
            {
                bool unit = diag == MatrixDiagonal.UnitDiagonal;
                // op(A) is lower triangular when A is lower and not transposed, or upper and transposed.
                bool lower = (uplo == MatrixTriangle.Lower) != Transposed(trans);
                for (int c = 0; c < nrhs; c++)
                {
                    if (lower)
                        for (int i = 0; i < n; i++)
                        {
                            E sum = b[i, c];
                            for (int k = 0; k < i; k++)
                                sum = Sub(sum, Mul(Op(trans, a, i, k), b[k, c]));
                            b[i, c] = unit ? sum : Div(sum, Op(trans, a, i, i));
                        }
                    else
                        for (int i = n - 1; i >= 0; i--)
                        {
                            E sum = b[i, c];
                            for (int k = i + 1; k < n; k++)
                                sum = Sub(sum, Mul(Op(trans, a, i, k), b[k, c]));
                            b[i, c] = unit ? sum : Div(sum, Op(trans, a, i, i));
                        }
                }
            }

            /// <summary>GETRS: solves op(A)·X = B with the LU factors and pivots of GETRF; b is overwritten with X.</summary>
            internal static void Getrs(TransposeOperation trans, int n, int nrhs, Array2D<E> a, Array1D<int> ipiv, Array2D<E> b, out int info)
            {
                info = 0;
                if (trans != TransposeOperation.None && !Transposed(trans)) info = -1;
                else if (n < 0) info = -2;
                else if (nrhs < 0) info = -3;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
                else if (b.LeadingDimension < Math.Max(1, n)) info = -8;
                if (info != 0) { Report(IsComplex ? "ZGETRS" : "DGETRS", info); return; }
                if (n == 0 || nrhs == 0) return;
                if (trans == TransposeOperation.None)
                {
                    Laswp(nrhs, b, 0, n, ipiv, true);
                    TriangularSolve(MatrixTriangle.Lower, trans, MatrixDiagonal.UnitDiagonal, n, nrhs, a, b);
                    TriangularSolve(MatrixTriangle.Upper, trans, MatrixDiagonal.NonUnitDiagonal, n, nrhs, a, b);
                }
                else
                {
                    TriangularSolve(MatrixTriangle.Upper, trans, MatrixDiagonal.NonUnitDiagonal, n, nrhs, a, b);
                    TriangularSolve(MatrixTriangle.Lower, trans, MatrixDiagonal.UnitDiagonal, n, nrhs, a, b);
                    Laswp(nrhs, b, 0, n, ipiv, false);
                }
            }

            /// <summary>TRTRI (TRTI2): the inverse of a triangular matrix in place; info = i &gt; 0 when a(i, i) is zero.</summary>
            internal static void Trtri(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<E> a, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper, unit = diag == MatrixDiagonal.UnitDiagonal;
                if (!upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (!unit && diag != MatrixDiagonal.NonUnitDiagonal) info = -2;
                else if (n < 0) info = -3;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
                if (info != 0) { Report(IsComplex ? "ZTRTRI" : "DTRTRI", info); return; }
                if (!unit)
                    for (int i = 0; i < n; i++)
                        if (IsZero(a[i, i])) { info = i + 1; return; }
                if (upper)
                    for (int j = 0; j < n; j++)
                    {
                        E ajj;
                        if (!unit) { a[j, j] = Div(One, a[j, j]); ajj = Neg(a[j, j]); }
                        else ajj = Neg(One);
                        // Column j above the diagonal: x := T(0:j-1, 0:j-1)·x, then scaled by -a(j, j).
                        for (int i = 0; i < j; i++)
                        {
                            E sum = unit ? a[i, j] : Mul(a[i, i], a[i, j]);
                            for (int k = i + 1; k < j; k++)
                                sum = Add(sum, Mul(a[i, k], a[k, j]));
                            a[i, j] = sum;
                        }
                        for (int i = 0; i < j; i++)
                            a[i, j] = Mul(a[i, j], ajj);
                    }
                else
                    for (int j = n - 1; j >= 0; j--)
                    {
                        E ajj;
                        if (!unit) { a[j, j] = Div(One, a[j, j]); ajj = Neg(a[j, j]); }
                        else ajj = Neg(One);
                        for (int i = n - 1; i > j; i--)
                        {
                            E sum = unit ? a[i, j] : Mul(a[i, i], a[i, j]);
                            for (int k = j + 1; k < i; k++)
                                sum = Add(sum, Mul(a[i, k], a[k, j]));
                            a[i, j] = sum;
                        }
                        for (int i = j + 1; i < n; i++)
                            a[i, j] = Mul(a[i, j], ajj);
                    }
            }

            /// <summary>GETRI: the inverse of A from its LU factorization (GETRF); info = i &gt; 0 when U(i, i) is zero.</summary>
            internal static void Getri(int n, Array2D<E> a, Array1D<int> ipiv, Array1D<E> work, int lwork, out int info)
            {
                info = 0;
                if (n < 0) info = -1;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -3;
                else if (lwork < Math.Max(1, n) && lwork != -1) info = -6;
                if (info != 0) { Report(IsComplex ? "ZGETRI" : "DGETRI", info); return; }
                work[0] = Operations<E>.FromInt32(Math.Max(1, n));
                if (lwork == -1 || n == 0) return;
                Trtri(MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal, n, a, out info);
                if (info > 0) return;
                // Solve inv(A)·L = inv(U) for inv(A), column by column from the right.
                var column = new E[n];
                for (int j = n - 1; j >= 0; j--)
                {
                    for (int i = j + 1; i < n; i++) { column[i] = a[i, j]; a[i, j] = Zero; }
                    for (int i = 0; i < n; i++)
                    {
                        E sum = a[i, j];
                        for (int k = j + 1; k < n; k++)
                            sum = Sub(sum, Mul(a[i, k], column[k]));
                        a[i, j] = sum;
                    }
                }
                // The column interchanges, in reverse order.
                for (int j = n - 2; j >= 0; j--)
                {
                    int jp = ipiv[j] - 1;
                    if (jp != j)
                        for (int i = 0; i < n; i++) { E t = a[i, j]; a[i, j] = a[i, jp]; a[i, jp] = t; }
                }
            }

            #endregion

            #region Condition estimates

            /// <summary>
            /// LACN2 (written straight, not by reverse communication): an estimate of the 1-norm of the n-by-n matrix B
            /// of which only the products B·x (<paramref name="apply"/>) and Bᴴ·x (<paramref name="applyAdjoint"/>) are
            /// known, by Higham's refinement of Hager's method (at most five iterations and the alternating test vector).
            /// </summary>
            internal static Real<T> EstimateOneNorm(int n, Action<E[]> apply, Action<E[]> applyAdjoint)
            {
                var x = new E[n];
                E start = FromReal(Real<T>.One / Real<T>.FromInt(n));
                for (int i = 0; i < n; i++) x[i] = start;
                apply(x);
                if (n == 1)
                    return Abs(x[0]);
                Real<T> est = SumAbs(x);
                var sign = new E[n];
                Signs(x, sign);
                Array.Copy(sign, x, n);
                applyAdjoint(x);
                int j = MaxAbs(x);
                for (int iter = 2; ; iter++)
                {
                    for (int i = 0; i < n; i++) x[i] = Zero;
                    x[j] = One;
                    apply(x);
                    Real<T> estold = est;
                    est = SumAbs(x);
                    bool repeated = true;
                    if (!IsComplex)
                    {
                        var newSign = new E[n];
                        Signs(x, newSign);
                        for (int i = 0; i < n && repeated; i++)
                            repeated = Operations<E>.EqualTo(newSign[i], sign[i]);
                        sign = newSign;
                    }
                    else
                        repeated = false;
                    if (repeated || est <= estold)
                    {
                        est = Real<T>.Max(est, estold);
                        break;
                    }
                    if (IsComplex) Signs(x, sign);
                    Array.Copy(sign, x, n);
                    applyAdjoint(x);
                    int jlast = j;
                    j = MaxAbs(x);
                    if ((IsComplex ? Abs(x[jlast]) : Re(x[jlast])) == Abs(x[j]) || iter >= 5)
                        break;
                }
                // The alternating vector guards against the cases the iteration misses.
                Real<T> altsgn = Real<T>.One;
                for (int i = 0; i < n; i++)
                {
                    x[i] = FromReal(altsgn * (Real<T>.One + Real<T>.FromInt(i) / Real<T>.FromInt(n - 1)));
                    altsgn = -altsgn;
                }
                apply(x);
                Real<T> temp = 2.0 * (SumAbs(x) / Real<T>.FromInt(3 * n));
                return temp > est ? temp : est;
            }

            static Real<T> SumAbs(E[] x)
            {
                Real<T> sum = Real<T>.Zero;
                for (int i = 0; i < x.Length; i++) sum = sum + Abs(x[i]);
                return sum;
            }

            static int MaxAbs(E[] x)
            {
                int j = 0;
                for (int i = 1; i < x.Length; i++)
                    if (Abs(x[i]) > Abs(x[j])) j = i;
                return j;
            }

            // sign(x): ±1 for real elements, x/|x| for complex ones (1 where x is zero).
            static void Signs(E[] x, E[] sign)
            {
                for (int i = 0; i < x.Length; i++)
                {
                    Real<T> r = Abs(x[i]);
                    if (!IsComplex)
                        sign[i] = Re(x[i]) >= Real<T>.Zero ? One : Neg(One);
                    else
                        sign[i] = r.IsZero ? One : Scale(Real<T>.One / r, x[i]);
                }
            }

            /// <summary>
            /// The reciprocal condition number rcond = 1/(‖A‖·‖A⁻¹‖) in the 1-norm (OneNorm) or infinity norm, ‖A⁻¹‖
            /// estimated from solves with A (<paramref name="solve"/>) and Aᴴ (<paramref name="solveAdjoint"/>).
            /// </summary>
            internal static Real<T> ReciprocalCondition(MatrixNorm norm, int n, Real<T> anorm, Action<E[]> solve, Action<E[]> solveAdjoint)
            {
                if (n == 0) return Real<T>.One;
                if (anorm.IsZero) return Real<T>.Zero;
                Real<T> ainvnm = norm == MatrixNorm.InfinityNorm ? EstimateOneNorm(n, solveAdjoint, solve) : EstimateOneNorm(n, solve, solveAdjoint);
                return ainvnm.IsZero ? Real<T>.Zero : (Real<T>.One / ainvnm) / anorm;
            }

            internal static int CheckNorm(MatrixNorm norm) { return norm == MatrixNorm.OneNorm || norm == MatrixNorm.InfinityNorm ? 0 : -1; }

            /// <summary>Runs a right-hand-side solver on a vector held in an array.</summary>
            internal static Action<E[]> OnVector(int n, Action<Array2D<E>> solve)
            {
                return x => solve(new Array2D<E>(x, 0, Math.Max(1, n)));
            }

            /// <summary>GECON: rcond of A from its LU factors (GETRF) and the norm anorm of A.</summary>
            internal static void Gecon(MatrixNorm norm, int n, Array2D<E> a, Real<T> anorm, out T rcond, out int info)
            {
                rcond = Operations<T>.Zero;
                info = CheckNorm(norm);
                if (info == 0 && n < 0) info = -2;
                else if (info == 0 && a.LeadingDimension < Math.Max(1, n)) info = -4;
                else if (info == 0 && anorm < Real<T>.Zero) info = -5;
                if (info != 0) { Report(IsComplex ? "ZGECON" : "DGECON", info); return; }
                // A = P·L·U and the row permutation leaves the 1-norm of A⁻¹ = U⁻¹·L⁻¹·Pᵀ as it is, so U⁻¹·L⁻¹ is estimated.
                rcond = ReciprocalCondition(norm, n, anorm,
                    OnVector(n, x => { TriangularSolve(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, 1, a, x); TriangularSolve(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, n, 1, a, x); }),
                    OnVector(n, x => { TriangularSolve(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, n, 1, a, x); TriangularSolve(MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, n, 1, a, x); }));
            }

            /// <summary>TRCON: rcond of a triangular matrix, with its own norm.</summary>
            internal static void Trcon(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<E> a, out T rcond, out int info)
            {
                rcond = Operations<T>.Zero;
                info = CheckNorm(norm);
                if (info == 0 && uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower) info = -2;
                else if (info == 0 && n < 0) info = -4;
                else if (info == 0 && a.LeadingDimension < Math.Max(1, n)) info = -6;
                if (info != 0) { Report(IsComplex ? "ZTRCON" : "DTRCON", info); return; }
                if (n == 0) { rcond = Operations<T>.One; return; }
                Real<T> anorm = TriangularNorm(norm, uplo, diag, n, a);
                rcond = ReciprocalCondition(norm, n, anorm,
                    OnVector(n, x => TriangularSolve(uplo, TransposeOperation.None, diag, n, 1, a, x)),
                    OnVector(n, x => TriangularSolve(uplo, TransposeOperation.ConjugateTranspose, diag, n, 1, a, x)));
            }

            /// <summary>The 1-norm or infinity norm of a triangular matrix (the diagonal counted as ones when it is unit).</summary>
            internal static Real<T> TriangularNorm(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<E> a)
            {
                var sums = new Real<T>[n];
                for (int i = 0; i < n; i++) sums[i] = Real<T>.Zero;
                for (int j = 0; j < n; j++)
                    for (int i = 0; i < n; i++)
                    {
                        if (uplo == MatrixTriangle.Upper ? i > j : i < j) continue;
                        Real<T> v = i == j && diag == MatrixDiagonal.UnitDiagonal ? Real<T>.One : Abs(a[i, j]);
                        int k = norm == MatrixNorm.InfinityNorm ? i : j;
                        sums[k] = sums[k] + v;
                    }
                Real<T> max = Real<T>.Zero;
                for (int i = 0; i < n; i++) max = Real<T>.Max(max, sums[i]);
                return max;
            }

            #endregion

            #region Cholesky

            /// <summary>POTF2: the Cholesky factorization A = Uᴴ·U (upper) or L·Lᴴ (lower); info = i &gt; 0 when the leading minor of order i is not positive definite.</summary>
            internal static void Potrf(MatrixTriangle uplo, int n, Array2D<E> a, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper;
                if (!upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -4;
                if (info != 0) { Report(IsComplex ? "ZPOTRF" : "DPOTRF", info); return; }
                for (int j = 0; j < n; j++)
                {
                    Real<T> ajj = Re(a[j, j]);
                    for (int k = 0; k < j; k++)
                    {
                        E x = upper ? a[k, j] : a[j, k];
                        ajj = ajj - Re(Mul(Conj(x), x));
                    }
                    if (ajj <= Real<T>.Zero || Operations<T>.IsNaN(ajj))
                    {
                        a[j, j] = FromReal(ajj);
                        info = j + 1;
                        return;
                    }
                    ajj = Real<T>.Sqrt(ajj);
                    a[j, j] = FromReal(ajj);
                    for (int c = j + 1; c < n; c++)
                    {
                        if (upper)
                        {
                            E sum = a[j, c];
                            for (int k = 0; k < j; k++)
                                sum = Sub(sum, Mul(Conj(a[k, j]), a[k, c]));
                            a[j, c] = Scale(Real<T>.One / ajj, sum);
                        }
                        else
                        {
                            E sum = a[c, j];
                            for (int k = 0; k < j; k++)
                                sum = Sub(sum, Mul(a[c, k], Conj(a[j, k])));
                            a[c, j] = Scale(Real<T>.One / ajj, sum);
                        }
                    }
                }
            }

            /// <summary>POTRS: solves A·X = B with the Cholesky factor of POTRF.</summary>
            internal static void Potrs(MatrixTriangle uplo, int n, int nrhs, Array2D<E> a, Array2D<E> b, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper;
                if (!upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (nrhs < 0) info = -3;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
                else if (b.LeadingDimension < Math.Max(1, n)) info = -7;
                if (info != 0) { Report(IsComplex ? "ZPOTRS" : "DPOTRS", info); return; }
                if (n == 0 || nrhs == 0) return;
                if (upper)
                {
                    TriangularSolve(uplo, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, n, nrhs, a, b);
                    TriangularSolve(uplo, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, n, nrhs, a, b);
                }
                else
                {
                    TriangularSolve(uplo, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, n, nrhs, a, b);
                    TriangularSolve(uplo, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, n, nrhs, a, b);
                }
            }

            /// <summary>LAUU2: U·Uᴴ (upper) or Lᴴ·L (lower) in place in the triangle of a.</summary>
            internal static void Lauum(MatrixTriangle uplo, int n, Array2D<E> a)
            {
                if (uplo == MatrixTriangle.Upper)
                    for (int i = 0; i < n; i++)
                        for (int j = i; j < n; j++)
                        {
                            E sum = Zero;
                            for (int k = j; k < n; k++)
                                sum = Add(sum, Mul(a[i, k], Conj(a[j, k])));
                            a[i, j] = sum;
                        }
                else
                    for (int j = 0; j < n; j++)
                        for (int i = j; i < n; i++)
                        {
                            E sum = Zero;
                            for (int k = i; k < n; k++)
                                sum = Add(sum, Mul(Conj(a[k, i]), a[k, j]));
                            a[i, j] = sum;
                        }
            }

            /// <summary>POTRI: the inverse of A from its Cholesky factor (POTRF), in the same triangle.</summary>
            internal static void Potri(MatrixTriangle uplo, int n, Array2D<E> a, out int info)
            {
                info = 0;
                if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -4;
                if (info != 0) { Report(IsComplex ? "ZPOTRI" : "DPOTRI", info); return; }
                if (n == 0) return;
                Trtri(uplo, MatrixDiagonal.NonUnitDiagonal, n, a, out info);
                if (info > 0) return;
                Lauum(uplo, n, a);
            }

            /// <summary>POCON: rcond of a Hermitian positive definite matrix from its Cholesky factor and its 1-norm anorm.</summary>
            internal static void Pocon(MatrixTriangle uplo, int n, Array2D<E> a, Real<T> anorm, out T rcond, out int info)
            {
                rcond = Operations<T>.Zero;
                info = 0;
                if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower) info = -1;
                else if (n < 0) info = -2;
                else if (a.LeadingDimension < Math.Max(1, n)) info = -4;
                else if (anorm < Real<T>.Zero) info = -5;
                if (info != 0) { Report(IsComplex ? "ZPOCON" : "DPOCON", info); return; }
                Action<E[]> solve = OnVector(n, x => Potrs(uplo, n, 1, a, x, out _));
                rcond = ReciprocalCondition(MatrixNorm.OneNorm, n, anorm, solve, solve);
            }

            #endregion
        }
    }
}
