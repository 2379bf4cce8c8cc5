using System;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.Generic;

namespace Extreme
{
    partial class ManagedImplementation
    {
        /// <summary>
        /// ZHETRF computes the factorization of a complex Hermitian matrix A
        /// using the Bunch-Kaufman diagonal pivoting method:
        ///
        ///    A = U*D*U**H  or  A = L*D*L**H
        ///
        /// where U (or L) is a product of permutation and unit upper (lower)
        /// triangular matrices, and D is Hermitian and block diagonal with
        /// 1-by-1 and 2-by-2 diagonal blocks.
        ///
        /// This is the blocked version of the algorithm, calling Level 3 BLAS.
        /// </summary>
        /// <param name='uplo'>
        /// Specifies whether the upper or lower triangular part of the
        /// described symmetric matrix is stored:
        /// = MatrixTriangle.Upper: Upper triangular
        /// = MatrixTriangle.Lower: Lower triangular
        /// </param>
        /// <param name='n'>
        /// The number of columns in the matrix.
        /// N &gt;= 0.
        /// </param>
        /// <param name="a">
        /// The Hermitian matrix A.
        /// If <paramref name="uplo"/> = MatrixTriangle.Upper, the leading
        /// N-by-N upper triangular part of A contains the upper
        /// triangular part of the matrix A, and the strictly lower
        /// triangular part of A is not referenced.  If
        /// <paramref name="uplo"/> = MatrixTriangle.Lower, the leading
        /// N-by-N lower triangular part of A contains the lower
        /// triangular part of the matrix A, and the strictly upper
        /// triangular part of A is not referenced.
        ///
        /// On exit, the block diagonal matrix D and the multipliers used
        /// to obtain the factor U or L (see below for further details).
        /// </param>
        /// <param name="ipiv">
        /// Details of the interchanges and the block structure of D.
        /// If ipiv(k) &gt; 0, then rows and columns k and ipiv(k) were
        /// interchanged and d(k,k) is a 1-by-1 diagonal block.
        /// If ipiv(k) &lt; 0 and uplo = MatrixTriangle.Upper,
        /// then rows and columns k-1 and -ipiv(k) were interchanged and
        /// d(k-1:k,k-1:k) is a 2-by-2 diagonal block.
        /// If ipiv(k) &lt; 0 and uplo = MatrixTriangle.Lower, then
        /// rows and columns k+1 and -ipiv(k) were interchanged
        /// and d(k:k+1,k:k+1) is a 2-by-2 diagonal block.
        /// </param>
        public static void ZHETRF(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, Array1D<Complex<double>> work, int lwork, out int info)
        {
            info = 0;

            // Test the input parameters.
            bool lquery = lwork == -1;
            if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (a.LeadingDimension < Math.Max(1, n))
                info = -4;
            else if (lwork < 1 && !lquery)
                info = -7;

            int nb = 0, lworkopt = 0;
            if (info == 0)
            {
                // Determine the block size.
                nb = ILAENV(1, "ZHETRF", ManagedLapack.Encode(uplo).ToString(),
                    n, -1, -1, -1
                    );
                // This is the size reported to a workspace query (lwork == -1). Example: n=100 and
                // nb=32 give 3200.
                lworkopt = n * nb;
                work[0] = new Complex<double>(lworkopt);
            }

            if (info != 0)
            {
                // Errors are reported with the 1-based position of the bad argument, hence the
                // negation.
                ManagedLapack.ReportError("ZHETRF", -info);
                return;
            }
            else if (lquery)
                return;

            // The workspace is used as an n-by-nb column-major array, which is why lworkopt is
            // n*nb.
            int ldwork = n;
            int nbmin = 2;

            int iws;
            if (nb > 1 && nb < n)
            {
                iws = ldwork * nb;
                if (lwork < iws)
                {
                    // If the workspace is too small for the preferred block, nb shrinks to the
                    // columns that fit. Example: n=100 and lwork=1000 give nb=10.
                    nb = Math.Max(lwork / ldwork, 1);
                    nbmin = Math.Max(2, ILAENV(2, "ZHETRF", ManagedLapack.Encode(uplo).ToString(),
                        n, -1, -1, -1));
                }
            }
            else
                iws = 1;
            // Setting nb to n makes both branches below always take the unblocked path for the
            // whole matrix.
            if (nb < nbmin)
                nb = n;

            if (uplo == MatrixTriangle.Upper)
            {
                // Factorize A as U*D*U**H using the upper triangle of A

                // K is the main loop index, decreasing from N to 1 in steps of
                // KB, where KB is the number of columns factorized by ZLAHEF;
                // KB is either NB or NB-1, or K for the last block

                int k = n - 1;
                while (k >= 0)
                {
                    int kb, iinfo;
                    // k+1 columns remain, and blocked code is used only while more than nb remain.
                    if (k + 1 > nb)
                    {
                        // Factorize columns k-kb+1:k of A and use blocked code to
                        // update columns 1:k-kb
                        ZLAHEF(uplo, k + 1, nb, out kb, a, ipiv, work.AsArray2DFrom(0, ldwork), out iinfo);
                    }
                    else
                    {
                        // Use unblocked code to factorize columns 1:k of A
                        ZHETF2(uplo, k + 1, a, ipiv, out iinfo);
                        kb = k + 1;
                    }
                    // In the upper form every submatrix starts at row 0, so iinfo is already a
                    // global index. Only the first zero pivot is kept.
                    if (info == 0 && iinfo > 0)
                        info = iinfo;

                    // kb can be nb-1 when ZLAHEF avoids splitting a 2x2 block across the block
                    // boundary.
                    k -= kb;
                }
            }
            else
            {
                // Factorize A as L*D*L**H using the lower triangle of A

                // K is the main loop index, increasing from 1 to N in steps of
                // KB, where KB is either NB or NB-1, or N-K+1 for the last block

                int k = 0;
                while (k < n)
                {
                    int kb, iinfo;
                    // More than nb columns remain from k onward.
                    if (k < n - nb)
                    {
                        ZLAHEF(uplo, n - k, nb, out kb, a.From(k, k), ipiv.From(k),
                            work.AsArray2DFrom(0, ldwork), out iinfo);
                    }
                    else
                    {
                        ZHETF2(uplo, n - k, a.From(k, k), ipiv.From(k), out iinfo);
                        kb = n - k;
                    }
                    // The submatrix starts at row k, so the local index of the first zero pivot is
                    // shifted to a global one. Only the first one found is kept.
                    if (info == 0 && iinfo > 0)
                        info = iinfo + k;

                    // Adjust IPIV
                    int j = k;
                    // ZLAHEF and ZHETF2 see only the trailing submatrix, so their 1-based pivots
                    // are local. Shifting them away from zero by k keeps the sign that marks 2x2
                    // blocks. Example: k=64 turns 3 into 67 and -3 into -67.
                    for (; j < k + kb; j++)
                    {
                        if (ipiv[j] > 0)
                            ipiv[j] += k;
                        else
                            ipiv[j] -= k;
                    }
                    k += kb;
                }
            }

            // The factorization uses work as scratch, so the optimal size is stored again on exit.
            work[0] = new Complex<double>(lworkopt);
        }

        /// <summary>
        /// ZHETRS solves a system of linear equations A*X = B with a complex
        /// Hermitian matrix A using the factorization A = U*D*U**H or
        /// A = L*D*L**H computed by ZHETRF.
        /// </summary>
        public static void ZHETRS(MatrixTriangle uplo, int n, int nhrs, Array2D<Complex<double>> a, Array1D<int> ipiv, Array2D<Complex<double>> b, out int info)
        {
            // Test the input parameters.
            info = 0;
            if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (nhrs < 0)
                info = -3;
            else if (a.LeadingDimension < Math.Max(1, n))
                info = -5;
            else if (b.LeadingDimension < Math.Max(1, n))
                info = -8;

            if (info != 0)
            {
                ManagedLapack.ReportError("ZHETRS", -info);
                return;
            }

            // Quick return if possible
            if (n == 0 || nhrs == 0)
                return;

            var levelThree = CoreImplementations<double>.LinearAlgebra;

            Complex<double> one = Complex<double>.One,
                    negOne = -Complex<double>.One;

            if (uplo == MatrixTriangle.Upper)
            {
                // Solve A*X = B where A = U*D*U'.

                // First solve U*D*X = B, overwriting B with X.
                //
                // K is the main loop index, decreasing from N to 1 in steps of
                // 1 or 2, depending on the size of the diagonal blocks.
                int k = n - 1;
                while (k >= 0)
                {
                    if (ipiv[k] > 0)
                    {
                        // 1 x 1 diagonal block
                        //
                        // Interchange rows K and IPIV(K).
                        int kp = ipiv[k] - 1;
                        if (kp != k)
                            levelThree.Swap(nhrs, b.Row(k), b.Row(kp));

                        // Multiply by inv(U(K)), where U(K) is the transformation
                        // stored in column K of A.
                        levelThree.RankUpdate(k, nhrs, -one, a.Column(k),
                            b.Row(k), b.From(0, 0));

                        // Multiply by the inverse of the diagonal block.
                        double s = one.Re / a[k, k].Re;
                        levelThree.MultiplyInPlace(nhrs, s, b.Row(k));

                        // Decrease k by one
                        k -= 1;
                    }
                    else
                    {
                        // 2 x 2 diagonal block
                        //
                        // Interchange rows K-1 and -IPIV(K).
                        int kp = -ipiv[k] - 1;
                        // In the upper form a 2x2 block pivots its first row, k-1, rather than k.
                        if (kp + 1 != k)
                            levelThree.Swap(nhrs, b.Row(k - 1), b.Row(kp));

                        // Multiply by inv(U(K)), where U(K) is the transformation
                        // stored in columns K-1 and K of A.
                        levelThree.RankUpdate(k - 1, nhrs, negOne, a.Column(k),
                            b.Row(k), b.From(0, 0));
                        levelThree.RankUpdate(k - 1, nhrs, negOne, a.Column(k - 1),
                            b.Row(k - 1), b.From(0, 0));

                        // Multiply by the inverse of the diagonal block.
                        Complex<double> akm1k = a[k - 1, k],
                                akm1 = ComplexDoubleOperations.Divide(a[k - 1, k - 1], akm1k),
                                ak = ComplexDoubleOperations.Divide(a[k, k], Complex<double>.Conjugate(akm1k)),
                                denom = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(akm1, ak), one);

                        for (int i = 0; i < nhrs; i++)
                        {
                            // Both scaled right-hand sides are read before either row of b is
                            // overwritten, because each new value needs both old ones.
                            Complex<double> bkm1 = ComplexDoubleOperations.Divide(b[k - 1, i], akm1k),
                                    bk = ComplexDoubleOperations.Divide(b[k, i], Complex<double>.Conjugate(akm1k));
                            b[k - 1, i] = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(ak, bkm1), bk), denom);
                            b[k, i] = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(akm1, bk), bkm1), denom);
                        }

                        // Decrease k by 2
                        k -= 2;
                    }
                }

                // Next solve U'*X = B, overwriting B with X.
                k = 0;
                while (k < n)
                {
                    if (ipiv[k] > 0)
                    {
                        // 1 x 1 diagonal block

                        if (k > 0)
                        {
                            // Conjugating row k before and after the conjugate-transpose product
                            // gives B(k,:) -= A(0:k-1,k)^H * B(0:k-1,:), which one product into a
                            // row target cannot express directly.
                            ZLACGV(nhrs, b.Row(k));
                            // Multiply by inv(U'(K)), where U(K) is the transformation
                            // stored in column K of A.
                            levelThree.MultiplyAndAddInPlace(
                                TransposeOperation.ConjugateTranspose,
                                k, nhrs, negOne, b, a.Column(k), one, b.Row(k));
                            ZLACGV(nhrs, b.Row(k));
                        }

                        // Interchange rows K and IPIV(K).
                        int kp = ipiv[k] - 1;
                        if (kp != k)
                            levelThree.Swap(nhrs, b.Row(k), b.Row(kp));

                        // Increase k by one
                        k += 1;
                    }
                    else
                    {
                        // 2 x 2 diagonal block

                        if (k > 0)
                        {
                            // Multiply by inv(U'(K+1)), where U(K+1) is the transformation
                            // stored in columns K and K+1 of A.  
                            ZLACGV(nhrs, b.Row(k));
                            levelThree.MultiplyAndAddInPlace(
                                TransposeOperation.ConjugateTranspose,
                                k, nhrs, negOne, b, a.Column(k), one, b.Row(k));
                            ZLACGV(nhrs, b.Row(k));

                            ZLACGV(nhrs, b.Row(k + 1));
                            levelThree.MultiplyAndAddInPlace(
                                TransposeOperation.ConjugateTranspose,
                                k, nhrs, negOne, b, a.Column(k + 1), one, b.Row(k + 1));
                            ZLACGV(nhrs, b.Row(k + 1));
                        }

                        // Interchange rows K and -IPIV(K)
                        int kp = -ipiv[k] - 1;
                        // Here k is the first row of the 2x2 block, the row that the first pass
                        // swapped with kp, so this swap undoes it in reverse order.
                        if (kp != k)
                            levelThree.Swap(nhrs, b.Row(k), b.Row(kp));

                        // Increase k by two
                        k += 2;
                    }
                }
            }
            else
            {
                // Solve A*X = B, where A = L*D*L'.

                // First solve L*D*X = B, overwriting B with X.
                //
                // K is the main loop index, increasing from 1 to N in steps of
                // 1 or 2, depending on the size of the diagonal blocks.
                int k = 0;
                while (k < n)
                {
                    if (ipiv[k] > 0)
                    {
                        // 1 x 1 diagonal block
                        //
                        // Interchange rows K and IPIV(K).
                        int kp = ipiv[k] - 1;
                        if (kp != k)
                            levelThree.Swap(nhrs, b.Row(k), b.Row(kp));

                        // Multiply by inv(L(K)), where L(K) is the transformation
                        // stored in column K of A.
                        if (k < n - 1)
                            levelThree.RankUpdate(n - k - 1, nhrs, -one,
                                a.ColumnFrom(k + 1, k), b.Row(k),
                                b.From(k + 1, 0));

                        // Multiply by the inverse of the diagonal block.
                        double s = one.Re / a[k, k].Re;
                        levelThree.MultiplyInPlace(nhrs, s, b.Row(k));

                        // Increase k by one
                        k += 1;
                    }
                    else
                    {
                        // 2 x 2 diagonal block
                        //
                        // Interchange rows K+1 and -IPIV(K).
                        int kp = -ipiv[k] - 1;
                        // In the lower form a 2x2 block pivots its second row, k+1.
                        if (kp != k + 1)
                            levelThree.Swap(nhrs, b.Row(k + 1), b.Row(kp));

                        // Multiply by inv(L(K)), where L(K) is the transformation
                        // stored in columns K and K+1 of A.
                        if (k < n - 2)
                        {
                            levelThree.RankUpdate(n - k - 2, nhrs, -one,
                                a.ColumnFrom(k + 2, k), b.Row(k),
                                b.From(k + 2, 0));
                            levelThree.RankUpdate(n - k - 2, nhrs, -one,
                                a.ColumnFrom(k + 2, k + 1), b.Row(k + 1),
                                b.From(k + 2, 0));
                        }

                        // Multiply by the inverse of the diagonal block.
                        Complex<double> akm1k = a[k + 1, k],
                                ak = ComplexDoubleOperations.Divide(a[k, k], Complex<double>.Conjugate(akm1k)),
                                akm1 = ComplexDoubleOperations.Divide(a[k + 1, k + 1], akm1k),
                                denom = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(ak, akm1), one);

                        for (int i = 0; i < nhrs; i++)
                        {
                            Complex<double> bk = ComplexDoubleOperations.Divide(b[k, i], Complex<double>.Conjugate(akm1k)),
                                    bkp1 = ComplexDoubleOperations.Divide(b[k + 1, i], akm1k);
                            b[k, i] = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(akm1, bk), bkp1), denom);
                            b[k + 1, i] = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(ak, bkp1), bk), denom);
                        }

                        // Increase k by 2
                        k += 2;
                    }
                }

                // Next solve L'*X = B, overwriting B with X.
                k = n - 1;
                while (k >= 0)
                {
                    if (ipiv[k] > 0)
                    {
                        // 1 x 1 diagonal block

                        if (k < n - 1)
                        {
                            ZLACGV(nhrs, b.Row(k));
                            // Multiply by inv(L'(K)), where L(K) is the transformation
                            // stored in column K of A.
                            levelThree.MultiplyAndAddInPlace(
                                TransposeOperation.ConjugateTranspose,
                                n - k - 1, nhrs, negOne,
                                b.From(k + 1, 0),
                                a.ColumnFrom(k + 1, k),
                                one, b.Row(k));
                            ZLACGV(nhrs, b.Row(k));
                        }

                        // Interchange rows K and IPIV(K).
                        int kp = ipiv[k] - 1;
                        if (kp != k)
                            levelThree.Swap(nhrs, b.Row(k), b.Row(kp));

                        // Decrease k by one
                        k -= 1;
                    }
                    else
                    {
                        // 2 x 2 diagonal block
 
                        if (k < n - 1)
                        {
                            // Multiply by inv(L'(K-1)), where L(K-1) is the transformation
                            // stored in columns K-1 and K of A.
                            ZLACGV(nhrs, b.Row(k));
                            levelThree.MultiplyAndAddInPlace(
                                TransposeOperation.ConjugateTranspose,
                                n - k - 1, nhrs, negOne,
                                b.From(k + 1, 0),
                                a.ColumnFrom(k + 1, k),
                                one, b.Row(k));
                            ZLACGV(nhrs, b.Row(k));

                            ZLACGV(nhrs, b.Row(k - 1));
                            levelThree.MultiplyAndAddInPlace(
                                TransposeOperation.ConjugateTranspose,
                                n - k - 1, nhrs, negOne,
                                b.From(k + 1, 0),
                                a.ColumnFrom(k + 1, k - 1),
                                one, b.Row(k - 1));
                            ZLACGV(nhrs, b.Row(k - 1));
                        }

                        // Interchange rows K and -IPIV(K)
                        int kp = -ipiv[k] - 1;
                        if (kp != k)
                            levelThree.Swap(nhrs, b.Row(k), b.Row(kp));

                        // Decrease k by two
                        k -= 2;
                    }
                }
            }
        }

        /// <summary>
        /// ZHETRI computes the inverse of a complex Hermitian indefinite matrix
        /// A using the factorization A = U*D*U**H or A = L*D*L**H computed by
        /// ZHETRF.
        /// </summary>
        /// <param name="work">Workspace of length at least N.</param>
        public static void ZHETRI(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, Array1D<Complex<double>> work, out int info)
        {
            // Test the input parameters.
            info = 0;
            var levelThree = CoreImplementations<double>.LinearAlgebra;
            Complex<double> one = Complex<double>.One,
                zero = Complex<double>.Zero,
                temp;
            bool upper = uplo == MatrixTriangle.Upper;
            if (!upper && uplo != MatrixTriangle.Lower)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (a.LeadingDimension < Math.Max(1, n))
                info = -4;

            if (info != 0)
            {
                ManagedLapack.ReportError("ZHETRI", -info);
                return;
            }

            // Quick return if possible
            if (n == 0)
                return;

            // Check that the diagonal matrix D is nonsingular.
            if (upper)
            {
                // The loop leaves info at the 1-based index of a zero 1x1 pivot, and returning
                // there reports a singular D. Example: a zero at a[2,2] with ipiv[2] > 0 returns
                // info = 3.
                for (info = n; info >= 1; info--)
                    if (ipiv[info - 1] > 0 && a[info - 1, info - 1] == zero)
                        return;
            }
            else
            {
                for (info = 1; info <= n; info++)
                    if (ipiv[info - 1] > 0 && a[info - 1, info - 1] == zero)
                        return;
            }
            // No zero pivot was found, so the scan value is cleared.
            info = 0;

            if (upper)
            {
                // Compute inv(A) from the factorization A = U*D*U'.
                //
                // K is the main loop index, increasing from 1 to N in steps of
                // 1 or 2, depending on the size of the diagonal blocks.
                int k = 0;
                while (k < n)
                {
                    int kstep;
                    if (ipiv[k] > 0)
                    {
                        // 1 x 1 diagonal block
                        //
                        // Invert the diagonal block.
                        a[k, k] = new Complex<double>(1.0 / a[k, k].Re);

                        // Compute column K of the inverse.
                        if (k > 0)
                        {
                            // The leading k-by-k block already holds its part of the inverse, so
                            // the column can be transformed by it. The copy is needed because the
                            // result is written back into the same column.
                            levelThree.Copy(k, a.Column(k), work);
                            levelThree.HermitianMultiplyAndAddInPlace(uplo, k, -one, a, work, zero, a.Column(k));
                            a[k, k] -= levelThree.ConjugateDotProduct(k, work, a.Column(k)).Re;
                        }
                        kstep = 1;
                    }
                    else
                    {
                        // 2 x 2 diagonal block
                        //
                        // Invert the diagonal block.
                        double t = Complex<double>.Abs(a[k, k + 1]);
                        double ak = a[k, k].Re / t;
                        double akp1 = a[k + 1, k + 1].Re / t;
                        Complex<double> akkp1 = ComplexDoubleOperations.Divide(a[k, k + 1], t);
                        double d = t * (ak * akp1 - 1.0);
                        a[k, k] = new Complex<double>(akp1 / d);
                        a[k + 1, k + 1] = new Complex<double>(ak / d);
                        a[k, k + 1] = -ComplexDoubleOperations.Divide(akkp1, d);

                        // Compute columns K and K+1 of the inverse.
                        if (k > 0)
                        {
                            // The copy must come first, because the product below overwrites
                            // column k with -inv(leading block) times its old contents. The
                            // diagonal then drops by old column^H times new column.
                            levelThree.Copy(k, a.Column(k), work);
                            levelThree.HermitianMultiplyAndAddInPlace(uplo, k, -one, a, work, zero, a.Column(k));
                            a[k, k] -= levelThree.ConjugateDotProduct(k, work, a.Column(k)).Re;
                            // This uses the already updated column k and the not yet updated
                            // column k+1, so it must run before column k+1 is overwritten below.
                            a[k, k + 1] -= levelThree.ConjugateDotProduct(k, a.Column(k), a.Column(k + 1));
                            levelThree.Copy(k, a.Column(k + 1), work);
                            levelThree.HermitianMultiplyAndAddInPlace(uplo, k, -one, a, work, zero, a.Column(k + 1));
                            a[k + 1, k + 1] -= levelThree.ConjugateDotProduct(k, work, a.Column(k + 1)).Re;
                        }
                        kstep = 2;
                    }

                    // Interchange rows and columns K and KP in the leading
                    // submatrix A(1:k+1,1:k+1)
                    int kp = Math.Abs(ipiv[k]) - 1;
                    if (kp != k)
                    {
                        // Rows above kp are plain swaps between columns k and kp, with no
                        // conjugation because both entries stay in the upper triangle.
                        levelThree.Swap(kp, a.Column(k), a.Column(kp));
                        // Only one triangle is stored. Entries between kp and k move from column k
                        // into row kp and back, so each one is conjugated as it changes sides of
                        // the diagonal.
                        for (int j = kp + 1; j < k; j++)
                        {
                            temp = Complex<double>.Conjugate(a[j, k]);
                            a[j, k] = Complex<double>.Conjugate(a[kp, j]);
                            a[kp, j] = temp;
                        }
                        // a[kp,k] stays in place but now stands for the transposed pair, so it is
                        // conjugated.
                        a[kp, k] = Complex<double>.Conjugate(a[kp, k]);
                        temp = a[k, k];
                        a[k, k] = a[kp, kp];
                        a[kp, kp] = temp;
                        // For a 2x2 block, the off-diagonal entry in column k+1 belongs to the
                        // pivoted row, so it moves with it.
                        if (kstep == 2)
                        {
                            temp = a[k, k + 1];
                            a[k, k + 1] = a[kp, k + 1];
                            a[kp, k + 1] = temp;
                        }
                    }

                    k += kstep;
                }
            }
            else
            {
                // Compute inv(A) from the factorization A = L*D*L'.
                //
                // K is the main loop index, decreasing from N to 1 in steps of
                // 1 or 2, depending on the size of the diagonal blocks.
                int k = n - 1;
                while (k >= 0)
                {
                    int kstep;
                    if (ipiv[k] > 0)
                    {
                        // 1 x 1 diagonal block
                        //
                        // Invert the diagonal block.
                        a[k, k] = new Complex<double>(1.0 / a[k, k].Re);

                        // Compute column K of the inverse.
                        if (k < n - 1)
                        {
                            levelThree.Copy(n - k - 1, a.ColumnFrom(k + 1, k), work);
                            levelThree.HermitianMultiplyAndAddInPlace(uplo, n - k - 1, -one, a.From(k + 1, k + 1), work, zero, a.ColumnFrom(k + 1, k));
                            a[k, k] -= levelThree.ConjugateDotProduct(n - k - 1, work, a.ColumnFrom(k + 1, k)).Re;
                        }
                        kstep = 1;
                    }
                    else
                    {
                        // 2 x 2 diagonal block
                        //
                        // Invert the diagonal block.
                        double t = Complex<double>.Abs(a[k, k - 1]);
                        double akm1 = a[k - 1, k - 1].Re / t;
                        double ak = a[k, k].Re / t;
                        Complex<double> akkm1 = ComplexDoubleOperations.Divide(a[k, k - 1], t);
                        double d = t * (akm1 * ak - 1.0);
                        a[k - 1, k - 1] = new Complex<double>(ak / d);
                        a[k, k] = new Complex<double>(akm1 / d);
                        a[k, k - 1] = -ComplexDoubleOperations.Divide(akkm1, d);

                        // Compute columns K-1 and K of the inverse.
                        if (k < n - 1)
                        {
                            levelThree.Copy(n - k - 1, a.ColumnFrom(k + 1, k), work);
                            levelThree.HermitianMultiplyAndAddInPlace(uplo, n - k - 1, -one, a.From(k + 1, k + 1), work, zero, a.ColumnFrom(k + 1, k));
                            a[k, k] -= levelThree.ConjugateDotProduct(n - k - 1, work, a.ColumnFrom(k + 1, k)).Re;
                            a[k, k - 1] -= levelThree.ConjugateDotProduct(n - k - 1, a.ColumnFrom(k + 1, k), a.ColumnFrom(k + 1, k - 1));
                            levelThree.Copy(n - k - 1, a.ColumnFrom(k + 1, k - 1), work);
                            levelThree.HermitianMultiplyAndAddInPlace(uplo, n - k - 1, -one, a.From(k + 1, k + 1), work, zero, a.ColumnFrom(k + 1, k - 1));
                            a[k - 1, k - 1] -= levelThree.ConjugateDotProduct(n - k - 1, work, a.ColumnFrom(k + 1, k - 1)).Re;
                        }
                        kstep = 2;
                    }

                    // Interchange rows and columns K and KP in the trailing
                    // submatrix A(k:n,k:n)
                    int kp = Math.Abs(ipiv[k]) - 1;
                    if (kp != k)
                    {
                        // In the lower case the plain swap covers the rows below kp. Nothing is
                        // left to swap when kp is the last row.
                        if (kp < n - 1)
                            levelThree.Swap(n - kp - 1, a.ColumnFrom(kp + 1, k), a.ColumnFrom(kp + 1, kp));
                        for (int j = k + 1; j < kp; j++)
                        {
                            temp = Complex<double>.Conjugate(a[j, k]);
                            a[j, k] = Complex<double>.Conjugate(a[kp, j]);
                            a[kp, j] = temp;
                        }
                        a[kp, k] = Complex<double>.Conjugate(a[kp, k]);
                        temp = a[k, k];
                        a[k, k] = a[kp, kp];
                        a[kp, kp] = temp;
                        if (kstep == 2)
                        {
                            temp = a[k, k - 1];
                            a[k, k - 1] = a[kp, k - 1];
                            a[kp, k - 1] = temp;
                        }
                    }

                    k -= kstep;
                }
            }
        }

        /// <summary>
        /// ZHECON estimates the reciprocal of the condition number (in the
        /// 1-norm) of a complex Hermitian matrix A using the factorization
        /// A = U*D*U' or A = L*D*L' computed by ZHETRF.
        /// 
        /// An estimate is obtained for norm(inv(A)), and the reciprocal of the
        /// condition number is computed as RCOND = 1 / (ANORM * norm(inv(A))).
        /// </summary>
        public static void ZHECON(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, double anorm, out double rcond, Array1D<Complex<double>> work, out int info)
        {
            // rcond is 0 on every error return.
            rcond = 0;

            // Test the input parameters.
            info = 0;
            bool upper = uplo == MatrixTriangle.Upper;
            if (!upper && uplo != MatrixTriangle.Lower)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (a.LeadingDimension < Math.Max(1, n))
                info = -4;
            else if (anorm < 0.0)
                info = -6;

            if (info != 0)
            {
                ManagedLapack.ReportError("ZHECON", -info);
                return;
            }

            // Quick return if possible
            rcond = 0.0;
            if (n == 0)
            {
                // An empty matrix is treated as perfectly conditioned.
                rcond = 1.0;
                return;
            }

            // A zero norm leaves rcond at 0.
            if (anorm <= 0.0)
                return;

            // Check that the diagonal matrix D is nonsingular.
            if (upper)
            {
                // A zero 1x1 pivot makes A singular. rcond stays 0 and info stays 0.
                for (int i = n - 1; i >= 0; --i)
                    if (ipiv[i] > 0 && a[i, i] == Complex<double>.Zero)
                        return;
            }
            else
            {
                for (int i = 0; i < n; ++i)
                    if (ipiv[i] > 0 && a[i, i] == Complex<double>.Zero)
                        return;
            }

            // Estimate the 1-norm of inv(A)
            int kase = 0;
            double ainvnm = 0.0;
            var isave = new Array1D<int>(3);
            while (true)
            {
                // The estimator works by reverse communication. A nonzero kase asks for the first
                // n entries of work to be multiplied by inv(A), and isave keeps its state between
                // calls. work.From(n) is its scratch space, so work must hold 2n entries.
                ZLACN2(n, work.From(n), work, ref ainvnm, ref kase, isave);
                if (kase == 0)
                    break;

                // Multiply by inv(L*D*L') or inv(U*D*U').
                ZHETRS(uplo, n, 1, a, ipiv, work.AsArray2DFrom(0, n), out info);
            }

            // Compute the estimate of the reciprocal condition number.
            if (ainvnm != 0.0)
                rcond = (1.0 / ainvnm) / anorm;
        }
    }
}
