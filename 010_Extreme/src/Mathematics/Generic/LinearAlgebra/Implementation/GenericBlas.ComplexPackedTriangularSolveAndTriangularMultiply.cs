/*
 * Complex-valued triangular kernels for a generic element type: a solve against a triangle stored
 * in packed form, a triangular matrix times a rectangular block, and a triangular matrix times a
 * vector. Each overwrites its right-hand operand in place. Every method first checks its enum and
 * size arguments in a fixed order, reports the first failing position through XERBLA and returns,
 * then returns early on empty sizes. Each then picks a loop nest by triangle, transpose mode and,
 * for vectors, stride, ordering the loops so that every entry is read before it is overwritten.
 * Element arithmetic goes through Operations<Complex<T>> and BlasKernels<T>.
 */
#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics.Implementation;

#endregion

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    /// <summary>
    /// Provides the specialized implementation of BLAS functions via simple generics.
    /// </summary>
    public partial class GenericBlas<T>
        : LinearAlgebraOperations<T, Complex<T>>, ILinearAlgebraOperations<T>, ILinearAlgebraOperations<Complex<T>>, IImplementation, IParallelized
    {
        /// <summary>
        /// Solves A*x = b, A**T*x = b or A**H*x = b in place, where x enters holding b. A is an
        /// n-by-n triangle stored column by column in ap, keeping only the selected triangle: upper
        /// column j holds j+1 entries ending at its diagonal, and lower column j holds n-j entries
        /// starting at its diagonal. For n=3, upper ap is a00,a01,a11,a02,a12,a22 and lower ap is
        /// a00,a10,a20,a11,a21,a22.
        /// </summary>
        public void PackedTriangularSolveInPlace(
            MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
            int n, Array1D<Complex<T>> ap, ArraySlice<Complex<T>> x)
        {
            // Reused as the known x entry in the column sweeps and as the running accumulator in
            // the row sweeps.
            Complex<T> TEMP = Complex<T>.Zero;
            // Strided branches index X directly with positions built from KX and INCX; unit-stride
            // branches use X[J] as is.
            Array1D<Complex<T>> X = x.AsArray1D();
            int INCX = x.Stride;

            // Tests the input parameters.
            int INFO = 0;
            if (uplo != MatrixTriangle.Upper
                && uplo != MatrixTriangle.Lower)
                INFO = 1;
            else if (trans != TransposeOperation.NoTranspose &&
            trans != TransposeOperation.Transpose &&
            trans != TransposeOperation.ConjugateTranspose)
                INFO = 2;
            else if (diag != MatrixDiagonal.UnitDiagonal &&
                diag != MatrixDiagonal.NonUnitDiagonal)
                INFO = 3;
            else if (n < 0)
                INFO = 4;
            else if (INCX == 0)
                INFO = 7;
            if (INFO != 0)
            {
                // Nothing in x is touched when validation fails.
                XERBLA("ZTPSV ", INFO);
                return;
            }

            // Quick return if possible.
            if (n == 0) return;

            // Read only in the transposed branches: true for a plain transpose, false for a
            // conjugate transpose.
            bool NOCONJ = trans == TransposeOperation.Transpose;
            bool NOUNIT = diag == MatrixDiagonal.NonUnitDiagonal;

            // Set up the start point in X if the increment is not unity.
            int KX = 0;
            // KX is a 1-based start position, so KX-1 is the physical index of logical element 0.
            // For n=3 and INCX=-2, KX=5, so logical element 0 lives at X[4] and logical element 2
            // at X[0]. For a positive non-unit stride KX=1, so logical element 0 sits at X[0].
            if (INCX <= 0)
                KX = 1 - (n - 1) * INCX;
            else if (INCX != 1)
                KX = 1;

            int KK, JX, IX, K;
            // Column-oriented substitution: once an entry of x is final, its multiple of the rest
            // of its column is removed from the entries not yet solved. This is back substitution
            // for upper and forward substitution for lower.
            if (trans == TransposeOperation.NoTranspose)
            {
                // Form  x := inv( A )*x.
                if (uplo == MatrixTriangle.Upper)
                {
                    // KK tracks the packed index of the diagonal of column J, starting at the last
                    // packed entry (5 for n=3).
                    KK = n * (n + 1) / 2 - 1;
                    if (INCX == 1)
                    {
                        for (int J = n - 1; J >= 0; J--)
                        {
                            // A zero x_J contributes nothing to the other rows, so both its
                            // division and its column update are skipped.
                            if (!Object.Equals(X[J], Complex<T>.Zero))
                            {
                                if (NOUNIT)
                                    X[J] = Operations<Complex<T>>.Divide(X[J], ap[KK]);
                                TEMP = X[J];
                                // Walking K down from KK-1 visits A[J-1,J], then A[J-2,J], down to
                                // A[0,J] at KK-J.
                                K = KK - 1;
                                for (int I = J - 1; I >= 0; I--)
                                {
                                    X[I] = Operations<Complex<T>>.Subtract(X[I], Operations<Complex<T>>.Multiply(TEMP, ap[K]));
                                    K--;
                                }
                            }
                            // Column J holds J+1 entries, so the previous diagonal is J+1 earlier;
                            // for n=3, KK goes 5, 2, 0.
                            KK = KK - J - 1;
                        }
                    }
                    else
                    {
                        // Physical index of logical element n-1. For n=3 this is 4 when INCX=2 and
                        // 0 when INCX=-2.
                        JX = KX + (n - 1) * INCX - 1;
                        for (int J = n - 1; J >= 0; J--)
                        {
                            if (!Object.Equals(X[JX], Complex<T>.Zero))
                            {
                                if (NOUNIT)
                                    X[JX] = Operations<Complex<T>>.Divide(X[JX], ap[KK]);
                                TEMP = X[JX];
                                IX = JX;
                                // Runs the J entries above the diagonal, KK-1 down to KK-J, while
                                // IX steps back one logical element before each write.
                                for (K = KK - 1; K >= KK - J; K--)
                                {
                                    IX -= INCX;
                                    X[IX] = Operations<Complex<T>>.Subtract(X[IX], Operations<Complex<T>>.Multiply(TEMP, ap[K]));
                                }
                            }
                            JX -= INCX;
                            KK = KK - J - 1;
                        }
                    }
                }
                else
                {
                    // Lower forward substitution starts at the diagonal of column 0, which is
                    // ap[0].
                    KK = 0;
                    if (INCX == 1)
                    {
                        for (int J = 0; J < n; J++)
                        {
                            if (!Object.Equals(X[J], Complex<T>.Zero))
                            {
                                if (NOUNIT)
                                    X[J] = Operations<Complex<T>>.Divide(X[J], ap[KK]);
                                TEMP = X[J];
                                // ap[KK+1] onward holds A[J+1,J], A[J+2,J] and so on down to row
                                // n-1.
                                K = KK + 1;
                                for (int I = J + 1; I < n; I++)
                                {
                                    X[I] = Operations<Complex<T>>.Subtract(X[I], Operations<Complex<T>>.Multiply(TEMP, ap[K]));
                                    K++;
                                }
                            }
                            // Column J holds n-J entries, so the next diagonal is n-J further; for
                            // n=3, KK goes 0, 3, 5.
                            KK = KK + n - J;
                        }
                    }
                    else
                    {
                        // Starts at the physical index of logical element 0.
                        JX = KX - 1;
                        for (int J = 0; J < n; J++)
                        {
                            if (!Object.Equals(X[JX], Complex<T>.Zero))
                            {
                                if (NOUNIT)
                                    X[JX] = Operations<Complex<T>>.Divide(X[JX], ap[KK]);
                                TEMP = X[JX];
                                IX = JX;
                                // Covers the n-J-1 entries below the diagonal of column J.
                                for (K = KK + 1; K < KK + n - J; K++)
                                {
                                    IX += INCX;
                                    X[IX] = Operations<Complex<T>>.Subtract(X[IX], Operations<Complex<T>>.Multiply(TEMP, ap[K]));
                                }
                            }
                            JX += INCX;
                            KK = KK + n - J;
                        }
                    }
                }
            }
            else
            {
                // Form  x := inv( A**T )*x  or  x := inv( A**H )*x.
                if (uplo == MatrixTriangle.Upper)
                {
                    // Column J of the stored upper triangle is row J of A**T, so this is forward
                    // substitution. KK is the packed start of column J.
                    KK = 0;
                    if (INCX == 1)
                    {
                        for (int J = 0; J < n; J++)
                        {
                            // TEMP starts at b_J, loses the dot product of column J above its
                            // diagonal with the already-solved x_0..x_{J-1}, and is then divided
                            // by the diagonal.
                            TEMP = X[J];
                            K = KK;
                            if (NOCONJ)
                            {
                                for (int I = 0; I < J; I++)
                                {
                                    TEMP = Operations<Complex<T>>.Subtract(TEMP, Operations<Complex<T>>.Multiply(ap[K], X[I]));
                                    K++;
                                }
                                // The diagonal of column J sits J places after the column start.
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Divide(TEMP, ap[KK + J]);
                            }
                            else
                            {
                                for (int I = 0; I < J; I++)
                                {
                                    // The conjugate branch applies A**H by feeding A entries
                                    // through ConjugateMultiply and dividing by the conjugated
                                    // diagonal.
                                    TEMP = Operations<Complex<T>>.Subtract(TEMP, Operations<Complex<T>>.ConjugateMultiply(ap[K], X[I]));
                                    K++;
                                }
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Divide(TEMP, Complex<T>.Conjugate(ap[KK + J]));
                            }
                            X[J] = TEMP;
                            // Column J holds J+1 entries; for n=3 the column starts are 0, 1, 3.
                            KK = KK + J + 1;
                        }
                    }
                    else
                    {
                        JX = KX - 1;
                        for (int J = 0; J < n; J++)
                        {
                            TEMP = X[JX];
                            // IX restarts at logical element 0 for every column because the dot
                            // product always runs over x_0..x_{J-1}.
                            IX = KX - 1;
                            if (NOCONJ)
                            {
                                // Packed entries KK to KK+J-1 are A[0..J-1, J], paired in order
                                // with x_0..x_{J-1}.
                                for (K = KK; K < KK + J; K++)
                                {
                                    TEMP = Operations<Complex<T>>.Subtract(TEMP, Operations<Complex<T>>.Multiply(ap[K], X[IX]));
                                    IX += INCX;
                                }
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Divide(TEMP, ap[KK + J]);
                            }
                            else
                            {
                                for (K = KK; K < KK + J; K++)
                                {
                                    TEMP = Operations<Complex<T>>.Subtract(TEMP, Operations<Complex<T>>.ConjugateMultiply(ap[K], X[IX]));
                                    IX += INCX;
                                }
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Divide(TEMP, Complex<T>.Conjugate(ap[KK + J]));
                            }
                            X[JX] = TEMP;
                            JX += INCX;
                            KK = KK + J + 1;
                        }
                    }
                }
                else
                {
                    // Row J of A**T is the lower column J, which needs the later x entries, so
                    // this is back substitution. KK is the packed index of A[n-1,J].
                    KK = n * (n + 1) / 2 - 1;
                    if (INCX == 1)
                    {
                        for (int J = n - 1; J >= 0; J--)
                        {
                            TEMP = X[J];
                            K = KK;
                            if (NOCONJ)
                            {
                                for (int I = n - 1; I >= J + 1; I--)
                                {
                                    TEMP = Operations<Complex<T>>.Subtract(TEMP, Operations<Complex<T>>.Multiply(ap[K], X[I]));
                                    K--;
                                }
                                // The diagonal is n-J-1 places before KK; for n=3 and J=1, KK=4
                                // and the diagonal is at 3.
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Divide(TEMP, ap[KK - n + J + 1]);
                            }
                            else
                            {
                                for (int I = n - 1; I >= J + 1; I--)
                                {
                                    TEMP = Operations<Complex<T>>.Subtract(TEMP, Operations<Complex<T>>.ConjugateMultiply(ap[K], X[I]));
                                    K--;
                                }
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Divide(TEMP, Complex<T>.Conjugate(ap[KK - n + J + 1]));
                            }
                            X[J] = TEMP;
                            // KK-n+J is one before this column's diagonal, which is the last entry
                            // of column J-1; for n=3, KK goes 5, 4, 2.
                            KK = KK - n + J;
                        }
                    }
                    else
                    {
                        // KX now names the 1-based position of logical element n-1, where IX
                        // restarts for every column.
                        KX += (n - 1) * INCX;
                        JX = KX - 1;
                        for (int J = n - 1; J >= 0; J--)
                        {
                            TEMP = X[JX];
                            IX = KX - 1;
                            if (NOCONJ)
                            {
                                // Runs n-J-1 times, once per row below the diagonal, from KK
                                // downward.
                                for (K = KK; K >= KK - (n - J) + 2; K--)
                                {
                                    TEMP = Operations<Complex<T>>.Subtract(TEMP, Operations<Complex<T>>.Multiply(ap[K], X[IX]));
                                    IX -= INCX;
                                }
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Divide(TEMP, ap[KK - n + J + 1]);
                            }
                            else
                            {
                                for (K = KK; K >= KK - (n - J) + 2; K--)
                                {
                                    TEMP = Operations<Complex<T>>.Subtract(TEMP, Operations<Complex<T>>.ConjugateMultiply(ap[K], X[IX]));
                                    IX -= INCX;
                                }
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Divide(TEMP, Complex<T>.Conjugate(ap[KK - n + J + 1]));
                            }
                            X[JX] = TEMP;
                            JX -= INCX;
                            KK = KK - n + J;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes B := alpha*op(A)*B when side is Left, or B := alpha*B*op(A) when side is Right,
        /// overwriting the m-by-n block B. A is m-by-m for Left and n-by-n for Right, and only its
        /// selected triangle is read. Its diagonal is read only for NonUnitDiagonal.
        /// </summary>
        public override void TriangularMultiplyInPlace(
            MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag,
            int m, int n,
            Complex<T> alpha, Array2D<Complex<T>> a,
            Array2D<Complex<T>> b)
        {
            Complex<T> TEMP = Complex<T>.Zero;

            // NROW is the order of A and is used only in the leading-dimension check.
            int NROW;
            bool LSIDE = side == MatrixOperationSide.Left;
            if (LSIDE)
                NROW = m;
            else
                NROW = n;
            // These flags are computed before validation but read only after it passes.
            bool NOCONJ = transa == TransposeOperation.Transpose;
            bool NOUNIT = diag == MatrixDiagonal.NonUnitDiagonal;
            bool UPPER = uplo == MatrixTriangle.Upper;

            // Tests the input parameters.
            int INFO = 0;
            // Checks run in a fixed order; 9 and 11 mark leading dimensions too small for A and B.
            if (side != MatrixOperationSide.Left
                && side != MatrixOperationSide.Right)
                INFO = 1;
            else if (uplo != MatrixTriangle.Upper
                && uplo != MatrixTriangle.Lower)
                INFO = 2;
            else if (transa != TransposeOperation.NoTranspose &&
            transa != TransposeOperation.Transpose &&
            transa != TransposeOperation.ConjugateTranspose)
                INFO = 3;
            else if (diag != MatrixDiagonal.UnitDiagonal &&
                diag != MatrixDiagonal.NonUnitDiagonal)
                INFO = 4;
            else if (m < 0)
                INFO = 5;
            else if (n < 0)
                INFO = 6;
            else if (a.LeadingDimension < Math.Max(1, NROW))
                INFO = 9;
            else if (b.LeadingDimension < Math.Max(1, m))
                INFO = 11;
            if (INFO != 0)
            {
                XERBLA("ZTRMM ", INFO);
                return;
            }

            // Quick return if possible.
            if (m == 0 || n == 0) return;

            // When alpha.eq.zero.
            if (Object.Equals(alpha, Complex<T>.Zero))
            {
                // With alpha zero, every column of B becomes zero without reading A.
                for (int J = 0; J < n; J++)
                {
                    var bCol = b.Column(J);
                    BlasKernels<Complex<T>>.Fill(m, Complex<T>.Zero, bCol);
                }
                return;
            }

            if (LSIDE)
            {
                if (transa == TransposeOperation.NoTranspose)
                {
                    // Form  B := alpha*A*B.
                    if (UPPER)
                    {
                        // For upper A, new B[i,J] is alpha times the sum of A[i,k]*B[k,J] over
                        // k>=i. Ascending K leaves row K untouched until step K reads it, because
                        // it only adds into rows above K.
                        for (int J = 0; J < n; J++)
                        {
                            var bCol = b.Column(J);
                            for (int K = 0; K < m; K++)
                            {
                                var aCol = a.Column(K);
                                if (!Object.Equals(bCol[K], Complex<T>.Zero))
                                {
                                    TEMP = Operations<Complex<T>>.Multiply(alpha, bCol[K]);
                                    // This adds TEMP times A[0..K-1, K] into rows 0..K-1 of column
                                    // J, before row K itself is replaced.
                                    BlasKernels<T>.Axpy(K, bCol, TEMP, aCol);
                                    if (NOUNIT)
                                        TEMP = Operations<Complex<T>>.Multiply(TEMP, a[K, K]);
                                    bCol[K] = TEMP;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int J = 0; J < n; J++)
                        {
                            var bCol = b.Column(J);
                            // For lower A, updates flow into rows below K, so descending K keeps
                            // each B[K,J] original when it is read.
                            for (int K = m - 1; K >= 0; K--)
                            {
                                var aCol = a.Column(K);
                                if (!Object.Equals(bCol[K], Complex<T>.Zero))
                                {
                                    TEMP = Operations<Complex<T>>.Multiply(alpha, bCol[K]);
                                    // TEMP is kept before the diagonal factor is applied, so the
                                    // rows below receive alpha*B[K,J]*A[i,K] without it.
                                    bCol[K] = TEMP;
                                    if (NOUNIT)
                                        bCol[K] = Operations<Complex<T>>.Multiply(bCol[K], a[K, K]);
                                    BlasKernels<T>.Axpy(m - K - 1, bCol.From(K + 1), TEMP, aCol.From(K + 1));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Form  B := alpha*A**T*B  or  B := alpha*A**H*B.
                    if (UPPER)
                    {
                        for (int J = 0; J < n; J++)
                        {
                            var bCol = b.Column(J);
                            for (int I = m - 1; I >= 0; I--)
                            {
                                var aCol = a.Column(I);
                                TEMP = bCol[I];
                                if (NOCONJ)
                                {
                                    if (NOUNIT)
                                        TEMP = Operations<Complex<T>>.Multiply(TEMP, a[I, I]);
                                    // This is the dot product of A[0..I-1, I] with rows 0..I-1 of
                                    // column J of B.
                                    TEMP = Operations<Complex<T>>.Add(TEMP, BlasKernels<T>.Dot(I, aCol, bCol));
                                }
                                else
                                {
                                    if (NOUNIT)
                                        TEMP = Operations<Complex<T>>.ConjugateMultiply(a[I, I], TEMP);
                                    TEMP = Operations<Complex<T>>.Add(TEMP, BlasKernels<T>.ConjugateDot(I, aCol, bCol));
                                }
                                // alpha is applied once, after the diagonal term and the dot
                                // product are summed.
                                bCol[I] = Operations<Complex<T>>.Multiply(alpha, TEMP);
                            }
                        }
                    }
                    else
                    {
                        for (int J = 0; J < n; J++)
                        {
                            var bCol = b.Column(J);
                            for (int I = 0; I < m; I++)
                            {
                                var aCol = a.Column(I);
                                TEMP = bCol[I];
                                if (NOCONJ)
                                {
                                    if (NOUNIT)
                                        TEMP = Operations<Complex<T>>.Multiply(TEMP, a[I, I]);
                                    TEMP = Operations<Complex<T>>.Add(TEMP, BlasKernels<T>.Dot(m - I - 1, aCol.From(I + 1), bCol.From(I + 1)));
                                }
                                else
                                {
                                    if (NOUNIT)
                                        TEMP = Operations<Complex<T>>.ConjugateMultiply(a[I, I], TEMP);
                                    TEMP = Operations<Complex<T>>.Add(TEMP, BlasKernels<T>.ConjugateDot(m - I - 1, aCol.From(I + 1), bCol.From(I + 1)));
                                }
                                bCol[I] = Operations<Complex<T>>.Multiply(alpha, TEMP);
                            }
                        }
                    }
                }
            }
            else
            {
                if (transa == TransposeOperation.NoTranspose)
                {
                    // Form  B := alpha*B*A.
                    if (UPPER)
                    {
                        // New column J is alpha times the sum of A[K,J] times column K, over K<=J.
                        // Descending J keeps columns K<J original while they are read.
                        for (int J = n - 1; J >= 0; J--)
                        {
                            var bCol = b.Column(J);
                            var aCol = a.Column(J);
                            TEMP = alpha;
                            if (NOUNIT)
                                TEMP = Operations<Complex<T>>.Multiply(TEMP, a[J, J]);
                            // Column J is scaled by its own diagonal term first, then gets the
                            // contributions of earlier columns.
                            BlasKernels<T>.Scale(m, TEMP, bCol);
                            for (int K = 0; K < J; K++)
                            {
                                var bColK = b.Column(K);
                                // A zero entry of A adds nothing, so that column update is
                                // skipped.
                                if (!Object.Equals(aCol[K], Complex<T>.Zero))
                                {
                                    TEMP = Operations<Complex<T>>.Multiply(alpha, aCol[K]);
                                    BlasKernels<T>.Axpy(m, bCol, TEMP, bColK);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Lower A pulls in columns K>J, so ascending J keeps them original.
                        for (int J = 0; J < n; J++)
                        {
                            var bCol = b.Column(J);
                            var aCol = a.Column(J);
                            TEMP = alpha;
                            if (NOUNIT)
                                TEMP = Operations<Complex<T>>.Multiply(TEMP, a[J, J]);
                            BlasKernels<T>.Scale(m, TEMP, bCol);
                            for (int K = J + 1; K < n; K++)
                            {
                                var bColK = b.Column(K);
                                if (!Object.Equals(aCol[K], Complex<T>.Zero))
                                {
                                    TEMP = Operations<Complex<T>>.Multiply(alpha, aCol[K]);
                                    BlasKernels<T>.Axpy(m, bCol, TEMP, bColK);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Form  B := alpha*B*A**T  or  B := alpha*B*A**H.
                    if (UPPER)
                    {
                        // New column J is alpha times the sum of A[J,K] times column K, over K>=J.
                        // Each column K is pushed into the earlier columns while still original,
                        // then scaled in place.
                        for (int K = 0; K < n; K++)
                        {
                            var aCol = a.Column(K);
                            var bColK = b.Column(K);
                            for (int J = 0; J < K; J++)
                            {
                                var bCol = b.Column(J);
                                if (!Object.Equals(aCol[J], Complex<T>.Zero))
                                {
                                    // For A**H the entry of A goes through ConjugateMultiply with
                                    // alpha; a plain transpose multiplies directly.
                                    if (NOCONJ)
                                        TEMP = Operations<Complex<T>>.Multiply(alpha, aCol[J]);
                                    else
                                        TEMP = Operations<Complex<T>>.ConjugateMultiply(aCol[J], alpha);
                                    BlasKernels<T>.Axpy(m, bCol, TEMP, bColK);
                                }
                            }
                            TEMP = alpha;
                            if (NOUNIT)
                            {
                                if (NOCONJ)
                                    TEMP = Operations<Complex<T>>.Multiply(TEMP, a[K, K]);
                                else
                                    TEMP = Operations<Complex<T>>.ConjugateMultiply(a[K, K], TEMP);
                            }
                            // Scaling is skipped when the factor is exactly one, as with a unit
                            // diagonal and alpha equal to one.
                            if (!Object.Equals(TEMP, Complex<T>.One))
                                BlasKernels<T>.Scale(m, TEMP, bColK);
                        }
                    }
                    else
                    {
                        // Lower A pushes column K into later columns J>K, so descending K keeps
                        // column K original until it is pushed.
                        for (int K = n - 1; K >= 0; K--)
                        {
                            var aCol = a.Column(K);
                            var bColK = b.Column(K);
                            for (int J = K + 1; J < n; J++)
                            {
                                var bCol = b.Column(J);
                                if (!Object.Equals(aCol[J], Complex<T>.Zero))
                                {
                                    if (NOCONJ)
                                        TEMP = Operations<Complex<T>>.Multiply(alpha, aCol[J]);
                                    else
                                        TEMP = Operations<Complex<T>>.ConjugateMultiply(aCol[J], alpha);
                                    BlasKernels<T>.Axpy(m, bCol, TEMP, bColK);
                                }
                            }
                            TEMP = alpha;
                            if (NOUNIT)
                            {
                                if (NOCONJ)
                                    TEMP = Operations<Complex<T>>.Multiply(TEMP, a[K, K]);
                                else
                                    TEMP = Operations<Complex<T>>.ConjugateMultiply(a[K, K], TEMP);
                            }
                            if (!Object.Equals(TEMP, Complex<T>.One))
                                BlasKernels<T>.Scale(m, TEMP, bColK);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes x := A*x, x := A**T*x or x := A**H*x in place, where A is an n-by-n triangle in
        /// full two-dimensional storage. Only the selected triangle is read, and the diagonal only
        /// for NonUnitDiagonal.
        /// </summary>
        public override void TriangularMultiplyInPlace(
            MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
            int n, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x)
        {
            Complex<T> TEMP = Complex<T>.Zero;
            // Strided branches compute physical positions in X from KX and INCX; unit-stride
            // branches use J directly.
            Array1D<Complex<T>> X = x.AsArray1D();
            int INCX = x.Stride;

            // Tests the input parameters.
            int INFO = 0;
            // Checks run in a fixed order; 6 marks a leading dimension of A below max(1, n) and 8
            // marks a zero stride.
            if (uplo != MatrixTriangle.Upper
                && uplo != MatrixTriangle.Lower)
                INFO = 1;
            else if (trans != TransposeOperation.NoTranspose &&
            trans != TransposeOperation.Transpose &&
            trans != TransposeOperation.ConjugateTranspose)
                INFO = 2;
            else if (diag != MatrixDiagonal.UnitDiagonal &&
                diag != MatrixDiagonal.NonUnitDiagonal)
                INFO = 3;
            else if (n < 0)
                INFO = 4;
            else if (a.LeadingDimension < Math.Max(1, n))
                INFO = 6;
            else if (INCX == 0)
                INFO = 8;
            if (INFO != 0)
            {
                XERBLA("ZTRMV ", INFO);
                return;
            }

            // Quick return if possible.
            if (n == 0) return;

            bool NOCONJ = trans == TransposeOperation.Transpose;
            bool NOUNIT = diag == MatrixDiagonal.NonUnitDiagonal;

            // Set up the start point in X if the increment is not unity.
            int KX = 0;
            // Same 1-based start convention as in the packed solve: for n=3 and INCX=-2, logical
            // element 0 is X[4].
            if (INCX <= 0)
                KX = 1 - (n - 1) * INCX;
            else if (INCX != 1)
                KX = 1;

            int JX, IX;
            if (trans == TransposeOperation.NoTranspose)
            {
                // Form  x := A*x.
                if (uplo == MatrixTriangle.Upper)
                {
                    if (INCX == 1)
                    {
                        // New x_i is the sum of A[i,j]*x_j over j>=i. Ascending J reads each x_J
                        // before any later step adds into it.
                        for (int J = 0; J < n; J++)
                        {
                            var aCol = a.Column(J);
                            if (!Object.Equals(X[J], Complex<T>.Zero))
                            {
                                TEMP = X[J];
                                // This is the unit-stride form of the explicit loop in the strided
                                // branch below: it adds TEMP times A[0..J-1, J] into x_0..x_{J-1}.
                                BlasKernels<T>.Axpy(J, x, TEMP, aCol);
                                if (NOUNIT)
                                    X[J] = Operations<Complex<T>>.Multiply(X[J], a[J, J]);
                            }
                        }
                    }
                    else
                    {
                        JX = KX - 1;
                        for (int J = 0; J < n; J++)
                        {
                            var aCol = a.Column(J);
                            if (!Object.Equals(X[JX], Complex<T>.Zero))
                            {
                                TEMP = X[JX];
                                // IX restarts at logical element 0 for each column.
                                IX = KX - 1;
                                for (int I = 0; I < J; I++)
                                {
                                    X[IX] = Operations<Complex<T>>.Add(X[IX], Operations<Complex<T>>.Multiply(TEMP, aCol[I]));
                                    IX += INCX;
                                }
                                if (NOUNIT)
                                    X[JX] = Operations<Complex<T>>.Multiply(X[JX], a[J, J]);
                            }
                            JX += INCX;
                        }
                    }
                }
                else
                {
                    if (INCX == 1)
                    {
                        // Lower A sends each x_J into the rows below it, so descending J keeps x_J
                        // original until it is read.
                        for (int J = n - 1; J >= 0; J--)
                        {
                            var aCol = a.Column(J);
                            if (!Object.Equals(X[J], Complex<T>.Zero))
                            {
                                TEMP = X[J];
                                for (int I = n - 1; I >= J + 1; I--)
                                {
                                    X[I] = Operations<Complex<T>>.Add(X[I], Operations<Complex<T>>.Multiply(TEMP, aCol[I]));
                                }
                                if (NOUNIT)
                                    X[J] = Operations<Complex<T>>.Multiply(X[J], a[J, J]);
                            }
                        }
                    }
                    else
                    {
                        // KX now names the 1-based position of logical element n-1; IX restarts
                        // there for each column and walks backward.
                        KX += (n - 1) * INCX;
                        JX = KX - 1;
                        for (int J = n - 1; J >= 0; J--)
                        {
                            var aCol = a.Column(J);
                            if (!Object.Equals(X[JX], Complex<T>.Zero))
                            {
                                TEMP = X[JX];
                                IX = KX - 1;
                                for (int I = n - 1; I >= J + 1; I--)
                                {
                                    X[IX] = Operations<Complex<T>>.Add(X[IX], Operations<Complex<T>>.Multiply(TEMP, aCol[I]));
                                    IX -= INCX;
                                }
                                if (NOUNIT)
                                    X[JX] = Operations<Complex<T>>.Multiply(X[JX], a[J, J]);
                            }
                            JX -= INCX;
                        }
                    }
                }
            }
            else
            {
                // Form  x := A**T*x  or  x := A**H*x.
                if (uplo == MatrixTriangle.Upper)
                {
                    if (INCX == 1)
                    {
                        // New x_J is the sum of A[i,J]*x_i over i<=J. Descending J keeps
                        // x_0..x_{J-1} original while they are read.
                        for (int J = n - 1; J >= 0; J--)
                        {
                            var aCol = a.Column(J);
                            TEMP = X[J];
                            if (NOCONJ)
                            {
                                // The diagonal product is formed first, then the terms above the
                                // diagonal are added.
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Multiply(TEMP, a[J, J]);
                                for (int I = J - 1; I >= 0; I--)
                                {
                                    TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.Multiply(aCol[I], X[I]));
                                }
                            }
                            else
                            {
                                // The conjugate branch applies A**H by feeding A entries through
                                // ConjugateMultiply.
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.ConjugateMultiply(a[J, J], TEMP);
                                for (int I = J - 1; I >= 0; I--)
                                {
                                    TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.ConjugateMultiply(aCol[I], X[I]));
                                }
                            }
                            X[J] = TEMP;
                        }
                    }
                    else
                    {
                        // The physical index of logical element n-1; IX steps back from it before
                        // each read.
                        JX = KX + (n - 1) * INCX - 1;
                        for (int J = n - 1; J >= 0; J--)
                        {
                            var aCol = a.Column(J);
                            TEMP = X[JX];
                            IX = JX;
                            if (NOCONJ)
                            {
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Multiply(TEMP, a[J, J]);
                                for (int I = J - 1; I >= 0; I--)
                                {
                                    IX -= INCX;
                                    TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.Multiply(aCol[I], X[IX]));
                                }
                            }
                            else
                            {
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.ConjugateMultiply(a[J, J], TEMP);
                                for (int I = J - 1; I >= 0; I--)
                                {
                                    IX -= INCX;
                                    TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.ConjugateMultiply(aCol[I], X[IX]));
                                }
                            }
                            X[JX] = TEMP;
                            JX -= INCX;
                        }
                    }
                }
                else
                {
                    if (INCX == 1)
                    {
                        // New x_J needs x_{J+1}..x_{n-1}, so ascending J keeps them original.
                        for (int J = 0; J < n; J++)
                        {
                            var aCol = a.Column(J);
                            TEMP = X[J];
                            if (NOCONJ)
                            {
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Multiply(TEMP, a[J, J]);
                                // This is the dot product of A[J+1..n-1, J] with x_{J+1}..x_{n-1},
                                // matching the explicit loop in the strided branch.
                                TEMP = Operations<Complex<T>>.Add(TEMP, BlasKernels<T>.Dot(n - J - 1, aCol.From(J + 1), x.From(J + 1)));
                            }
                            else
                            {
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.ConjugateMultiply(a[J, J], TEMP);
                                TEMP = Operations<Complex<T>>.Add(TEMP, BlasKernels<T>.ConjugateDot(n - J - 1, aCol.From(J + 1), x.From(J + 1)));
                            }
                            X[J] = TEMP;
                        }
                    }
                    else
                    {
                        // Starts at logical element 0; IX steps forward from JX before each read
                        // below the diagonal.
                        JX = KX - 1;
                        for (int J = 0; J < n; J++)
                        {
                            var aCol = a.Column(J);
                            TEMP = X[JX];
                            IX = JX;
                            if (NOCONJ)
                            {
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.Multiply(TEMP, a[J, J]);
                                for (int I = J + 1; I < n; I++)
                                {
                                    IX += INCX;
                                    TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.Multiply(aCol[I], X[IX]));
                                }
                            }
                            else
                            {
                                if (NOUNIT)
                                    TEMP = Operations<Complex<T>>.ConjugateMultiply(a[J, J], TEMP);
                                for (int I = J + 1; I < n; I++)
                                {
                                    IX += INCX;
                                    TEMP = Operations<Complex<T>>.Add(TEMP, Operations<Complex<T>>.ConjugateMultiply(aCol[I], X[IX]));
                                }
                            }
                            X[JX] = TEMP;
                            JX += INCX;
                        }
                    }
                }
            }
        }
    }
}
