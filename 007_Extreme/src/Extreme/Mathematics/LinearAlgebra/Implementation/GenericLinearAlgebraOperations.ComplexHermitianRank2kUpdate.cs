/*
 * Applies the Hermitian rank-2k update `C <- alpha*A*B^H + conj(alpha)*B*A^H + beta*C` (or its
 * conjugate-transpose form) to C, using generic complex arithmetic. Only the triangle of C chosen
 * by uplo is read or written. The method first checks its arguments and reports the first bad
 * one's position to ManagedLapack.Xerbla. It then returns early when C cannot change, or only
 * scales C when alpha is zero. Otherwise the NoTranspose path adds scaled columns of A and B into
 * each column of C, while the ConjugateTranspose path computes each entry from two dot products.
 * Every path stores a real diagonal, as a Hermitian matrix needs.
 */
using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {
        /// <summary>
        /// Updates a complex Hermitian matrix <c>C</c> by 
        /// adding a rank-<c>2k</c> matrix.
        /// </summary>
        /// <remarks>
        /// If <c>trans</c> is <see cref="TransposeOperation.NoTranspose" />, the 
        /// matrix sum has the form
        /// <code>
        /// C <- alpha A B^H + conj(alpha) B A^H + beta C,
        /// </code>
        /// while for <c>trans</c> <see cref="TransposeOperation.ConjugateTranspose" /> 
        /// the matrix sum has the form 
        /// <code>
        /// C <- alpha A^H B + conj(alpha) B^H A + beta C,
        /// </code>
        /// where <c>A</c> and <c>B</c> are <c>n</c> by <c>k</c> matrices in the first
        /// case and <c>k</c> by <c>n</c> matrices in the second case.
        /// </remarks>
        public override void HermitianRankUpdate(
            MatrixTriangle uplo, TransposeOperation trans, int n, int k,
            Complex<T> alpha, Array2D<Complex<T>> a,
            Array2D<Complex<T>> b, T beta, Array2D<Complex<T>> c)
        {
            // In the NoTranspose path these hold the two per-l scale factors applied to columns of
            // A and B. In the ConjugateTranspose path they hold the two dot-product sums for one
            // entry of C.
            Complex<T> temp1 = Complex<T>.Zero, temp2 = Complex<T>.Zero;
            int i = 0, j = 0, l = 0, info, nrowa;
            bool upper;
            // The leading dimensions are used only in the argument checks below; element access
            // goes through the Array2D indexers and views.
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;
            // nrowa is the stored row count of A and B: n when they are n by k, and k when they
            // are k by n. For example, NoTranspose with n=4, k=2 requires lda and ldb of at least
            // 4.
            if (trans == TransposeOperation.NoTranspose)
                nrowa = n;
            else
                nrowa = k;
            upper = (uplo == MatrixTriangle.Upper);
            // Test the input parameters.
            info = 0;
            // The codes are argument positions in BLAS order (uplo=1, trans=2, n=3, k=4, lda=7,
            // ldb=9, ldc=12). The else-if chain reports only the first failing check.
            if (!upper && uplo != MatrixTriangle.Lower)
                info = 1;
            else if ((trans != TransposeOperation.NoTranspose) &&
                (trans != TransposeOperation.ConjugateTranspose))
                info = 2;
            else if (n < 0)
                info = 3;
            else if (k < 0)
                info = 4;
            else if (lda < Math.Max(1, nrowa))
                info = 7;
            else if (ldb < Math.Max(1, nrowa))
                info = 9;
            else if (ldc < Math.Max(1, n))
                info = 12;
            // If Xerbla returns, the method exits without having touched C.
            if (info != 0)
            {
                ManagedLapack.Xerbla("HERK", info);
                return;
            }
            // Quick return if possible.
            if ((n == 0) ||
                ((Complex<T>.Equals(alpha, Complex<T>.Zero) || (k == 0)) &&
                Operations<Complex<T>>.Equals(beta, Operations<Complex<T>>.One)))
                return;
            // And when  alpha.eq.zero.
            if (Complex<T>.Equals(alpha, Complex<T>.Zero))
            {
                // With alpha zero, A, B and k play no part and the update reduces to `C <- beta*C`
                // on the stored triangle.
                if (upper)
                {
                    // Filling writes exact zeros whatever C held, whereas multiplying by zero
                    // would carry NaN or infinite entries of a floating-point C into the result.
                    if (Complex<T>.Equals(beta, Complex<T>.Zero.Re))
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> cj = c.Column(j);
                            // The first j+1 entries of column j are rows 0..j, the upper part
                            // including the diagonal; for j=2 that clears rows 0, 1 and 2.
                            ManagedVectorMethods<Complex<T>>.Fill(j + 1,
                                Complex<T>.Zero, cj);
                            l = (j + 1);
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> cj = c.Column(j);
                            // Only the j entries strictly above the diagonal are scaled as complex
                            // numbers. The diagonal is rebuilt from beta times its real part,
                            // which drops any imaginary part it held.
                            ManagedVectorMethods<Complex<T>>.Scale(j, (Complex<T>)beta, cj);
                            l = j; c[j, j] = new Complex<T>(
                                Operations<T>.Multiply(beta, c[j, j].Re));
                        }
                    }
                }
                else
                {
                    if (Complex<T>.Equals(beta, Complex<T>.Zero.Re))
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> cj = c.Column(j);
                            // The n-j entries from row j run from the diagonal to the bottom; for
                            // n=4, j=1 they are rows 1, 2 and 3.
                            ManagedVectorMethods<Complex<T>>.Fill(n - j,
                            Complex<T>.Zero, cj.From(j));
                            l = n;
                        }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> cj = c.Column(j);
                            c[j, j] = new Complex<T>(
                                Operations<T>.Multiply(beta, c[j, j].Re));
                            // The n-j-1 entries start just below the diagonal, since the diagonal
                            // was set to a real value on the previous statement.
                            ManagedVectorMethods<Complex<T>>.Scale(n - j - 1, (Complex<T>)beta,
                                cj.From(j + 1));
                            l = n;
                        }
                    }
                }
                return;
            }
            // Start the operations.
            if (trans == TransposeOperation.NoTranspose)
            {
                // Form C  := alpha*A*B^H + conjg( alpha )*B*A^H + C.
                if (upper)
                {
                    // The loop scales column j by beta first, then adds, for each l, column l of A
                    // times temp1 and column l of B times temp2. Both factors depend only on row j
                    // of A and B and on alpha.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> ccj = c.Column(j);
                        // Row j of A and B supplies the entries A[j,l] and B[j,l] that form the
                        // conjugated factors of A*B^H and B*A^H.
                        ArraySlice<Complex<T>> aj = a.Row(j);
                        ArraySlice<Complex<T>> bj = b.Row(j);
                        // There are three cases. Beta zero clears the upper part of the column.
                        // Any beta other than one scales it, with a real diagonal. Beta one leaves
                        // the off-diagonal entries alone but still strips the diagonal's imaginary
                        // part.
                        if (Complex<T>.Equals(beta, Complex<T>.Zero.Re))
                        {
                            ManagedVectorMethods<Complex<T>>.Fill(j + 1,
                                Complex<T>.Zero, ccj);
                            l = (j + 1);
                        }
                        else if (!Operations<Complex<T>>.Equals(beta,
                                     Operations<Complex<T>>.One))
                        {
                            ManagedVectorMethods<Complex<T>>.Scale(j, (Complex<T>)beta, ccj);
                            l = (j); c[j, j] = new Complex<T>(Operations<T>.Multiply(
                                beta, c[j, j].Re));
                        }
                        else
                            c[j, j] = new Complex<T>(c[j, j].Re);
                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> a_l = a.Column(l);
                            Array1D<Complex<T>> b_l = b.Column(l);
                            // When A[j,l] and B[j,l] are both zero, both factors vanish and column
                            // j gets nothing from column l, so the step is skipped.
                            if ((!Complex<T>.Equals(aj[l], Complex<T>.Zero)) ||
                                (!Complex<T>.Equals(bj[l], Complex<T>.Zero)))
                            {
                                // temp2 is the conjugate of alpha*A[j,l], which is the coefficient
                                // of B[i,l] in the conj(alpha)*B*A^H term.
                                temp1 = Operations<Complex<T>>.ConjugateMultiply(bj[l], alpha);
                                temp2 = Complex<T>.Conjugate(
                                    Operations<Complex<T>>.Multiply(alpha, aj[l]));
                                // This loop updates only rows strictly above the diagonal; the
                                // diagonal entry is handled separately next.
                                for (i = 0; i < j; i++)
                                    ccj[i] = Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Add(ccj[i],
                                            Operations<Complex<T>>.Multiply(a_l[i], temp1)),
                                        Operations<Complex<T>>.Multiply(b_l[i], temp2));
                                // On the diagonal, the two products are complex conjugates of each
                                // other in exact arithmetic (z + conj(z)), so their sum is real.
                                // Keeping only the real part discards rounding residue.
                                ccj[j] = new Complex<T>(Operations<T>.Add(
                                    ccj[j].Re, Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Multiply(
                                            aj[l], temp1),
                                        Operations<Complex<T>>.Multiply(bj[l], temp2)).Re));
                            }
                        }
                    }
                }
                else
                {
                    // The lower triangle mirrors the upper case, except that each column covers
                    // the diagonal and the rows below it.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> cj = c.Column(j);
                        ArraySlice<Complex<T>> aj = a.Row(j);
                        ArraySlice<Complex<T>> bj = b.Row(j);
                        if (Complex<T>.Equals(beta, Complex<T>.Zero.Re))
                        {
                            ManagedVectorMethods<Complex<T>>.Fill(n - j,
                                Complex<T>.Zero, cj.From(j));
                            l = n;
                        }
                        else if (!Operations<Complex<T>>.Equals(beta,
                                     Operations<Complex<T>>.One))
                        {
                            // This scales the entries strictly below the diagonal; the diagonal is
                            // scaled next through its real part only.
                            ManagedVectorMethods<Complex<T>>.Scale(n - j - 1,
                                (Complex<T>)beta, cj.From(j + 1)); l = n;
                            c[j, j] = new Complex<T>(Operations<T>.Multiply(
                                beta, c[j, j].Re));
                        }
                        else
                            c[j, j] = new Complex<T>(c[j, j].Re);
                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> a_l = a.Column(l);
                            Array1D<Complex<T>> b_l = b.Column(l);
                            if ((!Complex<T>.Equals(aj[l], Complex<T>.Zero)) ||
                                (!Complex<T>.Equals(bj[l], Complex<T>.Zero)))
                            {
                                temp1 = Operations<Complex<T>>.ConjugateMultiply(bj[l], alpha);
                                temp2 = Complex<T>.Conjugate(
                                    Operations<Complex<T>>.Multiply(alpha, aj[l]));
                                // Rows j+1..n-1 are the strictly lower part of column j; c[j, j]
                                // below is the same element as cj[j].
                                for (i = j + 1; i < n; i++)
                                    cj[i] = Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Add(cj[i],
                                            Operations<Complex<T>>.Multiply(a_l[i], temp1)),
                                        Operations<Complex<T>>.Multiply(b_l[i], temp2));
                                c[j, j] = new Complex<T>(Operations<T>.Add(
                                    c[j, j].Re, Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Multiply(
                                            aj[l], temp1),
                                        Operations<Complex<T>>.Multiply(
                                            bj[l], temp2)).Re));
                            }
                        }
                    }
                }
            }
            else
            {
                // Form C := alpha*A^H*B + conjg( alpha )*B^H*A + C.
                if (upper)
                {
                    // A and B are k by n here, so entry (i,j) combines columns i and j of both.
                    // temp1 sums conj(A[l,i])*B[l,j], temp2 sums the same with A and B swapped,
                    // and beta is applied in the same store, so no separate scaling pass runs.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> bj = b.Column(j);
                        Array1D<Complex<T>> aj = a.Column(j);
                        Array1D<Complex<T>> ccj = c.Column(j);
                        // For the upper triangle, rows 0..j of column j are computed.
                        for (i = 0; i < (j + 1); i++)
                        {
                            Array1D<Complex<T>> ai = a.Column(i);
                            Array1D<Complex<T>> bi = b.Column(i);
                            // The sums restart for each entry of C. With k zero both stay zero and
                            // the entry becomes beta times its old value.
                            temp1 = Complex<T>.Zero; temp2 = Complex<T>.Zero;
                            for (l = 0; l < k; l++)
                            {
                                temp1 = Operations<Complex<T>>.Add(temp1,
                                    Operations<Complex<T>>.ConjugateMultiply(ai[l], bj[l]));
                                temp2 = Operations<Complex<T>>.Add(temp2,
                                    Operations<Complex<T>>.ConjugateMultiply(bi[l], aj[l]));
                            }
                            // The diagonal again keeps only the real part of alpha*temp1 +
                            // conj(alpha)*temp2, and the old diagonal contributes only its real
                            // part scaled by beta.
                            if (i == j)
                            {
                                // When beta is zero the old value of C is never read, so whatever
                                // C held has no effect on the result.
                                if (Complex<T>.Equals(beta, Complex<T>.Zero.Re))
                                    ccj[j] = new Complex<T>(Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Multiply(alpha, temp1),
                                        Operations<Complex<T>>.ConjugateMultiply(alpha, temp2)).Re);
                                else
                                    ccj[j] = new Complex<T>(Operations<T>.Add(Operations<T>.Multiply(
                                        beta, ccj[j].Re), Operations<Complex<T>>.Add(
                                            Operations<Complex<T>>.Multiply(alpha, temp1),
                                            Operations<Complex<T>>.ConjugateMultiply(alpha, temp2)).Re));
                            }
                            else
                            {
                                // Off-diagonal entries keep their complex value: beta*C[i,j] +
                                // alpha*temp1 + conj(alpha)*temp2.
                                if (Complex<T>.Equals(beta, Complex<T>.Zero.Re))
                                    ccj[i] = Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Multiply(alpha, temp1),
                                        Operations<Complex<T>>.ConjugateMultiply(alpha, temp2));
                                else
                                    ccj[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Multiply((Complex<T>)beta, ccj[i]),
                                        Operations<Complex<T>>.Multiply(alpha, temp1)),
                                        Operations<Complex<T>>.ConjugateMultiply(alpha, temp2));
                            }
                        }
                    }
                }
                else
                {
                    // The lower triangle uses the same per-entry dot products, taken over rows
                    // j..n-1 of column j.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> bj = b.Column(j);
                        Array1D<Complex<T>> aj = a.Column(j);
                        Array1D<Complex<T>> ccj = c.Column(j);
                        for (i = j; i < n; i++)
                        {
                            Array1D<Complex<T>> ai = a.Column(i);
                            Array1D<Complex<T>> bi = b.Column(i);
                            temp1 = Complex<T>.Zero; temp2 = Complex<T>.Zero;
                            for (l = 0; l < k; l++)
                            {
                                temp1 = Operations<Complex<T>>.Add(temp1,
                                    Operations<Complex<T>>.ConjugateMultiply(ai[l], bj[l]));
                                temp2 = Operations<Complex<T>>.Add(temp2,
                                    Operations<Complex<T>>.ConjugateMultiply(bi[l], aj[l]));
                            }
                            // As in the upper case, i equal to j marks the diagonal, which is
                            // stored as a real number.
                            if (i == j)
                            {
                                if (Complex<T>.Equals(beta, Complex<T>.Zero.Re))
                                    ccj[j] = new Complex<T>(Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Multiply(alpha, temp1),
                                        Operations<Complex<T>>.ConjugateMultiply(alpha, temp2)).Re);
                                else
                                    ccj[j] = new Complex<T>(Operations<T>.Add(Operations<T>.Multiply(
                                        beta, ccj[j].Re), Operations<Complex<T>>.Add(
                                            Operations<Complex<T>>.Multiply(alpha, temp1),
                                            Operations<Complex<T>>.ConjugateMultiply(alpha, temp2)).Re));
                            }
                            else
                            {
                                if (Complex<T>.Equals(beta, Complex<T>.Zero.Re))
                                    ccj[i] = Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Multiply(alpha, temp1),
                                        Operations<Complex<T>>.ConjugateMultiply(alpha, temp2));
                                else
                                    ccj[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Multiply((Complex<T>)beta, ccj[i]),
                                        Operations<Complex<T>>.Multiply(alpha, temp1)),
                                        Operations<Complex<T>>.ConjugateMultiply(alpha, temp2));
                            }
                        }
                    }
                }
            }
        }
    }
}
