/*
 * Solves, inverts and estimates the reciprocal condition number of a complex single-precision
 * Hermitian matrix already factored as U*D*U**H or L*D*L**H, where D has 1x1 and 2x2 diagonal
 * blocks. The first overload overwrites B with X, the second overwrites the stored factor in A
 * with the same triangle of inv(A), and the third loops over calls to another O overload and
 * solves with the first overload to get RCOND. All three read IPIV the same way: a positive entry
 * is the 1-based row interchanged at a 1x1 block, and a negative entry marks a 2x2 block whose
 * negated value is the 1-based interchange row. Each checks its arguments in order, reports the
 * first failure through ManagedLapack.ReportError, and returns early on an empty problem.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class FUB
    {
        /// <summary>
        /// Solves A*X = B for NRHS right-hand sides from the factor in the UPLO triangle of A and
        /// the pivots in IPIV, overwriting B with X. It makes two passes. The first applies
        /// inv(U*D) or inv(L*D), interchanging rows of B before eliminating. The second applies
        /// inv(U**H) or inv(L**H), eliminating first and then undoing the interchanges in the
        /// reverse order. INFO is 0 on success or minus the position of the first bad argument.
        /// </summary>
        public static void O(MatrixTriangle UPLO, int N, int NRHS, Array2D<Complex<float>> A, Array1D<int> IPIV, Array2D<Complex<float>> B, out int INFO)
        {
            INFO = 0;
            // Supplies the vector kernels used below: swaps, rank-one updates of B, matrix-vector
            // products and scaling.
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            Complex<float> ONE = Complex<float>.One;
            bool UPPER = false;
            int J = 0;
            int K = 0;
            int KP = 0;
            float S = 0f;
            Complex<float> AK = Complex<float>.Zero;
            Complex<float> AKM1 = Complex<float>.Zero;
            Complex<float> AKM1K = Complex<float>.Zero;
            Complex<float> BK = Complex<float>.Zero;
            Complex<float> BKM1 = Complex<float>.Zero;
            Complex<float> DENOM = Complex<float>.Zero;
            int LDA = A.LeadingDimension;
            int LDB = B.LeadingDimension;
            //
            //  Test the input parameters.
            //
            INFO = 0;
            UPPER = UPLO == MatrixTriangle.Upper;
            // Only Upper or Lower is accepted. Because the checks form an else-if chain, INFO
            // names only the first bad argument.
            if (!UPPER && UPLO != MatrixTriangle.Lower)
            {
                INFO = -1;
            }
            else if (N < 0)
            {
                INFO = -2;
            }
            else if (NRHS < 0)
            {
                INFO = -3;
            }
            else if (LDA < Math.Max(1, N))
            {
                INFO = -5;
            }
            else if (LDB < Math.Max(1, N))
            {
                INFO = -8;
            }
            if (INFO != 0)
            {
                // The error is reported with the positive argument position, while the caller
                // still sees the negative INFO.
                ManagedLapack.ReportError("CHETRS", -INFO);
                return;
            }
            //
            //     Quick return if possible
            //
            if (N == 0 || NRHS == 0)
            {
                // There is nothing to solve, so B is left unchanged and INFO stays 0.
                return;
            }
            if (UPPER)
            {
                //
                //        Solve A*X = B, where A = U*D*U**H.
                //
                //        First solve U*D*X = B, overwriting B with X.
                //
                //        K is the main loop index, decreasing from N to 1 in steps of
                //        1 or 2, depending on the size of the diagonal blocks.
                //
                K = N - 1;
                // Runs bottom-up so that each elimination changes only rows above K, which are
                // handled later. Example: N = 3 and IPIV = {1, -1, -1}. At K = 2 the entry is
                // negative, so rows 1..2 form a 2x2 block and rows 1 and 0 are swapped. The next
                // step is K = 0, a 1x1 block with no swap.
                while (K >= 0)
                {
                    if (IPIV[K] > 0)
                    {
                        // Converts the 1-based pivot to 0-based. The interchange comes before the
                        // elimination in this pass; the second pass undoes it afterwards.
                        KP = IPIV[K] - 1;
                        if (KP != K)
                        {
                            ops.Swap(NRHS, B.Row(K), B.Row(KP));
                        }
                        // Computes B(0:K-1, :) -= A(0:K-1, K) * B(K, :), using the multipliers
                        // stored above the diagonal in column K.
                        ops.RankUpdate(K, NRHS, -ONE, A.Column(K), B.Row(K), B.From(0, 0));
                        // A 1x1 block of D is real, so only the real part is used; for example,
                        // A[K,K] = 4 scales row K by S = 0.25.
                        S = ONE.Re / A[K, K].Re;
                        ops.MultiplyInPlace(NRHS, S, B.Row(K));
                        K -= 1;
                    }
                    else
                    {
                        // The 2x2 block covers rows K-1 and K, and the partner row is swapped with
                        // row K-1. The swap is skipped when KP is K-1 itself.
                        KP = -IPIV[K] - 1;
                        if (KP + 1 != K)
                        {
                            ops.Swap(NRHS, B.Row(K - 1), B.Row(KP));
                        }
                        // Both block columns are eliminated from rows 0..K-2 only. Row K-1 is left
                        // out because it belongs to the block.
                        ops.RankUpdate(K - 1, NRHS, -ONE, A.Column(K), B.Row(K), B.From(0, 0));
                        ops.RankUpdate(K - 1, NRHS, -ONE, A.Column(K - 1), B.Row(K - 1), B.From(0, 0));
                        // Solves [[a, b], [conj(b), c]] [x; y] = [p; q] with b = A[K-1,K], after
                        // dividing a and p by b and c and q by conj(b). DENOM then equals (a*c -
                        // |b|^2)/|b|^2. Example: a = 2, c = 3, b = 1 gives AKM1 = 2, AK = 3, DENOM
                        // = 5; for (p, q) = (1, 1), x = (3 - 1)/5 = 0.4 and y = (2 - 1)/5 = 0.2.
                        AKM1K = A[K - 1, K];
                        AKM1 = A[K - 1, K - 1] / AKM1K;
                        AK = A[K, K] / Complex<float>.Conjugate(AKM1K);
                        DENOM = (AKM1 * AK) - ONE;
                        // Both scaled inputs are read before either row is written, so the two
                        // writes do not feed each other.
                        for (J = 0; J < NRHS; J++)
                        {
                            BKM1 = B[K - 1, J] / AKM1K;
                            BK = B[K, J] / Complex<float>.Conjugate(AKM1K);
                            B[K - 1, J] = ((AK * BKM1) - BK) / DENOM;
                            B[K, J] = ((AKM1 * BK) - BKM1) / DENOM;
                        }
                        K -= 2;
                    }
                }
                //
                //        Next solve U**H *X = B, overwriting B with X.
                //
                //        K is the main loop index, increasing from 1 to N in steps of
                //        1 or 2, depending on the size of the diagonal blocks.
                //
                K = 0;
                // Runs top-down, the reverse of the first pass, so row K is reduced with rows
                // 0..K-1 that already hold their values from this pass.
                while (K < N)
                {
                    if (IPIV[K] > 0)
                    {
                        //
                        //           1 x 1 diagonal block
                        //
                        //           Multiply by inv(U**H(K)), where U(K) is the transformation
                        //           stored in column K of A.
                        //
                        if (K + 1 > 1)
                        {
                            // Row 0 has no rows above it, so the product is skipped when K is 0.
                            gf(NRHS, B.Row(K));
                            // Reduces row K with rows 0..K-1 of B and the multipliers above the
                            // diagonal in column K, in conjugate-transpose form. This happens
                            // before the interchange, the reverse of the first pass.
                            ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, K, NRHS, -ONE, B, A.Column(K), ONE, B.Row(K));
                            gf(NRHS, B.Row(K));
                        }
                        //
                        //           Interchange rows K and IPIV(K).
                        //
                        KP = IPIV[K] - 1;
                        // Interchanges are undone in the reverse of the order in which the first
                        // pass applied them.
                        if (KP != K)
                        {
                            ops.Swap(NRHS, B.Row(K), B.Row(KP));
                        }
                        K += 1;
                    }
                    else
                    {
                        //
                        //           2 x 2 diagonal block
                        //
                        //           Multiply by inv(U**H(K+1)), where U(K+1) is the transformation
                        //           stored in columns K and K+1 of A.
                        //
                        if (K + 1 > 1)
                        {
                            // A 2x2 block starting at row K needs rows K and K+1 reduced with the
                            // same rows 0..K-1, using columns K and K+1 of A.
                            gf(NRHS, B.Row(K));
                            ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, K, NRHS, -ONE, B, A.Column(K), ONE, B.Row(K));
                            gf(NRHS, B.Row(K));
                            gf(NRHS, B.Row(K + 1));
                            ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, K, NRHS, -ONE, B, A.Column(K + 1), ONE, B.Row(K + 1));
                            gf(NRHS, B.Row(K + 1));
                        }
                        //
                        //           Interchange rows K and -IPIV(K).
                        //
                        KP = -IPIV[K] - 1;
                        // For a 2x2 block the partner is read from IPIV[K], the upper row of the
                        // block, and is swapped with row K.
                        if (KP != K)
                        {
                            ops.Swap(NRHS, B.Row(K), B.Row(KP));
                        }
                        K += 2;
                    }
                }
            }
            else
            {
                //
                //     Solve A*X = B, where A = L*D*L**H.
                //
                //     First solve L*D*X = B, overwriting B with X.
                //
                //     K is the main loop index, increasing from 1 to N in steps of
                //     1 or 2, depending on the size of the diagonal blocks.
                //
                K = 0;
                // Runs top-down, mirroring the upper case. The multipliers lie below the diagonal,
                // so each elimination changes only rows after the current block.
                while (K < N)
                {
                    if (IPIV[K] > 0)
                    {
                        KP = IPIV[K] - 1;
                        if (KP != K)
                        {
                            ops.Swap(NRHS, B.Row(K), B.Row(KP));
                        }
                        // The last row has no rows below it to update.
                        if (K + 1 < N)
                        {
                            // Computes B(K+1:N-1, :) -= A(K+1:N-1, K) * B(K, :).
                            ops.RankUpdate(N - K - 1, NRHS, -ONE, A.ColumnFrom(K + 1, K), B.Row(K), B.From(K + 1, 0));
                        }
                        S = ONE.Re / A[K, K].Re;
                        ops.MultiplyInPlace(NRHS, S, B.Row(K));
                        K += 1;
                    }
                    else
                    {
                        // Here the 2x2 block covers rows K and K+1, and the partner is swapped
                        // with row K+1. The test skips the swap when KP equals K+1.
                        KP = -IPIV[K] - 1;
                        if (KP + 1 != K + 2)
                        {
                            ops.Swap(NRHS, B.Row(K + 1), B.Row(KP));
                        }
                        // Rows after the block exist only when K+1 < N-1; otherwise the block is
                        // the last two rows.
                        if (K + 1 < N - 1)
                        {
                            ops.RankUpdate(N - K - 2, NRHS, -ONE, A.ColumnFrom(K + 2, K), B.Row(K), B.From(K + 2, 0));
                            ops.RankUpdate(N - K - 2, NRHS, -ONE, A.ColumnFrom(K + 2, K + 1), B.Row(K + 1), B.From(K + 2, 0));
                        }
                        // Same 2x2 solve as the upper case, but with b = A[K+1,K] below the
                        // diagonal, so b and conj(b) trade places in the scalings.
                        AKM1K = A[K + 1, K];
                        AKM1 = A[K, K] / Complex<float>.Conjugate(AKM1K);
                        AK = A[K + 1, K + 1] / AKM1K;
                        DENOM = (AKM1 * AK) - ONE;
                        for (J = 0; J < NRHS; J++)
                        {
                            BKM1 = B[K, J] / Complex<float>.Conjugate(AKM1K);
                            BK = B[K + 1, J] / AKM1K;
                            B[K, J] = ((AK * BKM1) - BK) / DENOM;
                            B[K + 1, J] = ((AKM1 * BK) - BKM1) / DENOM;
                        }
                        K += 2;
                    }
                }
                //
                //     Next solve L**H *X = B, overwriting B with X.
                //
                //     K is the main loop index, decreasing from N to 1 in steps of
                //     1 or 2, depending on the size of the diagonal blocks.
                //
                K = N - 1;
                // Runs bottom-up, the reverse of the forward pass. Each row is reduced with the
                // rows below it before its interchange is undone.
                while (K >= 0)
                {
                    if (IPIV[K] > 0)
                    {
                        if (K + 1 < N)
                        {
                            gf(NRHS, B.Row(K));
                            ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, N - K - 1, NRHS, -ONE, B.From(K + 1, 0), A.ColumnFrom(K + 1, K), ONE, B.Row(K));
                            gf(NRHS, B.Row(K));
                        }
                        KP = IPIV[K] - 1;
                        if (KP != K)
                        {
                            ops.Swap(NRHS, B.Row(K), B.Row(KP));
                        }
                        K -= 1;
                    }
                    else
                    {
                        // K is the lower row of a 2x2 block on rows K-1 and K. Both rows are
                        // reduced with rows K+1..N-1, using columns K and K-1.
                        if (K + 1 < N)
                        {
                            gf(NRHS, B.Row(K));
                            ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, N - K - 1, NRHS, -ONE, B.From(K + 1, 0), A.ColumnFrom(K + 1, K), ONE, B.Row(K));
                            gf(NRHS, B.Row(K));
                            gf(NRHS, B.Row(K - 1));
                            ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, N - K - 1, NRHS, -ONE, B.From(K + 1, 0), A.ColumnFrom(K + 1, K - 1), ONE, B.Row(K - 1));
                            gf(NRHS, B.Row(K - 1));
                        }
                        // The partner is read at the lower row of the block and swapped with row
                        // K.
                        KP = -IPIV[K] - 1;
                        if (KP != K)
                        {
                            ops.Swap(NRHS, B.Row(K), B.Row(KP));
                        }
                        K -= 2;
                    }
                }
            }
        }
        /// <summary>
        /// Overwrites the factor in the UPLO triangle of A with the same triangle of inv(A), one
        /// diagonal block at a time. The inverted part grows from the top-left (Upper) or
        /// bottom-right (Lower) corner. WORK receives copies of multiplier columns of at most N-1
        /// entries. INFO &gt; 0 means a 1x1 block of D is exactly zero, and A is then left
        /// unchanged.
        /// </summary>
        public static void O(MatrixTriangle UPLO, int N, Array2D<Complex<float>> A, Array1D<int> IPIV, Array1D<Complex<float>> WORK, out int INFO)
        {
            INFO = 0;
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            Complex<float> ONE = Complex<float>.One;
            Complex<float> ZERO = Complex<float>.Zero;
            bool UPPER = false;
            int J = 0;
            int K = 0;
            int KP = 0;
            int KSTEP = 0;
            float AK = 0f;
            float AKP1 = 0f;
            float D = 0f;
            float T = 0f;
            Complex<float> AKKP1 = Complex<float>.Zero;
            Complex<float> TEMP = Complex<float>.Zero;
            int LDA = A.LeadingDimension;
            //
            //     Test the input parameters.
            //
            INFO = 0;
            UPPER = UPLO == MatrixTriangle.Upper;
            if (!UPPER && UPLO != MatrixTriangle.Lower)
            {
                INFO = -1;
            }
            else if (N < 0)
            {
                INFO = -2;
            }
            else if (LDA < Math.Max(1, N))
            {
                INFO = -4;
            }
            if (INFO != 0)
            {
                ManagedLapack.ReportError("CHETRI", -INFO);
                return;
            }
            //
            //     Quick return if possible
            //
            if (N == 0)
            {
                return;
            }
            //
            //     Check that the diagonal matrix D is nonsingular.
            //
            if (UPPER)
            {
                //
                //        Upper triangular storage: examine D from bottom to top
                //
                for (INFO = N; INFO >= 1; INFO--)
                {
                    // The loop variable is INFO itself, so an early return leaves the 1-based
                    // index of the zero pivot. This bottom-up scan reports the largest such index,
                    // and only 1x1 blocks are tested.
                    if (IPIV[INFO - 1] > 0)
                    {
                        if (A[INFO - 1, INFO - 1] == ZERO)
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                //
                //        Lower triangular storage: examine D from top to bottom.
                //
                for (INFO = 1; INFO <= N; INFO++)
                {
                    // This scan runs top-down, so the smallest zero index is reported.
                    if (IPIV[INFO - 1] > 0)
                    {
                        if (A[INFO - 1, INFO - 1] == ZERO)
                        {
                            return;
                        }
                    }
                }
            }
            // Reset needed because a completed scan leaves INFO at 0 (Upper) or N + 1 (Lower).
            INFO = 0;
            if (UPPER)
            {
                //
                //        Compute inv(A) = inv(U**H)*inv(D)*inv(U).
                //
                //        K is the main loop index, increasing from 1 to N in steps of
                //        1 or 2, depending on the size of the diagonal blocks.
                //
                K = 0;
                // Each step relies on the leading K x K block already holding its part of the
                // inverse.
                while (K < N)
                {
                    if (IPIV[K] > 0)
                    {
                        //
                        //           1 x 1 diagonal block
                        //
                        //           Invert the diagonal block.
                        //
                        A[K, K] = new Complex<float>(1f / A[K, K].Re);
                        //
                        //           Compute column K of the inverse.
                        //
                        if (K + 1 > 1)
                        {
                            // The multipliers above the diagonal are copied out because the
                            // Hermitian product below overwrites column K while it still needs
                            // them.
                            ops.Copy(K, A.Column(K), WORK);
                            // Sets column K above the diagonal to -(already inverted leading K x K
                            // block) * w, where w is the copy in WORK.
                            ops.HermitianMultiplyAndAddInPlace(UPLO, K, -ONE, A, WORK, ZERO, A.Column(K));
                            // The diagonal entry is reduced by the product of w with the new
                            // column. Only the real part is kept, since the diagonal of a
                            // Hermitian inverse is real.
                            A[K, K] -= ops.ConjugateDotProduct(K, WORK, A.Column(K)).Re;
                        }
                        KSTEP = 1;
                    }
                    else
                    {
                        //
                        //           2 x 2 diagonal block
                        //
                        //           Invert the diagonal block.
                        //
                        T = Complex<float>.Abs(A[K, K + 1]);
                        // For the block [[a, b], [conj(b), c]] with b = A[K,K+1], dividing by T =
                        // |b| gives D = (a*c - |b|^2)/|b|, and the stored inverse is [[c, -b], [.,
                        // a]] / (a*c - |b|^2). Example: a = 2, c = 3, b = 1 gives T = 1, D = 5,
                        // and stored values 0.6, 0.4 and -0.2.
                        AK = A[K, K].Re / T;
                        AKP1 = A[K + 1, K + 1].Re / T;
                        AKKP1 = A[K, K + 1] / T;
                        D = T * ((AK * AKP1) - 1f);
                        A[K, K] = new Complex<float>(AKP1 / D);
                        A[K + 1, K + 1] = new Complex<float>(AK / D);
                        A[K, K + 1] = -(AKKP1 / D);
                        //
                        //           Compute columns K and K+1 of the inverse.
                        //
                        if (K + 1 > 1)
                        {
                            ops.Copy(K, A.Column(K), WORK);
                            ops.HermitianMultiplyAndAddInPlace(UPLO, K, -ONE, A, WORK, ZERO, A.Column(K));
                            A[K, K] -= ops.ConjugateDotProduct(K, WORK, A.Column(K)).Re;
                            // This step uses the updated column K and the still-original column
                            // K+1, so it must run between the two column updates.
                            A[K, K + 1] -= ops.ConjugateDotProduct(K, A.Column(K), A.Column(K + 1));
                            ops.Copy(K, A.Column(K + 1), WORK);
                            ops.HermitianMultiplyAndAddInPlace(UPLO, K, -ONE, A, WORK, ZERO, A.Column(K + 1));
                            A[K + 1, K + 1] -= ops.ConjugateDotProduct(K, WORK, A.Column(K + 1)).Re;
                        }
                        KSTEP = 2;
                    }
                    // |IPIV[K]| - 1 gives the 0-based partner for both block kinds.
                    KP = Math.Abs(IPIV[K]) - 1;
                    if (KP != K)
                    {
                        //
                        //           Interchange rows and columns K and KP in the leading
                        //           submatrix A(1:k+1,1:k+1)
                        //
                        ops.Swap(KP, A.Column(K), A.Column(KP));
                        // Rows above KP were swapped whole. Entries strictly between KP and K move
                        // between column K and row KP, conjugated, because only the upper triangle
                        // is stored.
                        for (J = KP + 1; J < K; J++)
                        {
                            TEMP = Complex<float>.Conjugate(A[J, K]);
                            A[J, K] = Complex<float>.Conjugate(A[KP, J]);
                            A[KP, J] = TEMP;
                        }
                        // The entry where row KP meets column K stays in place but reflects across
                        // the diagonal, so it is conjugated.
                        A[KP, K] = Complex<float>.Conjugate(A[KP, K]);
                        TEMP = A[K, K];
                        A[K, K] = A[KP, KP];
                        A[KP, KP] = TEMP;
                        // For a 2x2 block, column K+1 also holds row K's entry, which moves with
                        // the interchange.
                        if (KSTEP == 2)
                        {
                            TEMP = A[K, K + 1];
                            A[K, K + 1] = A[KP, K + 1];
                            A[KP, K + 1] = TEMP;
                        }
                    }
                    K += KSTEP;
                }
            }
            else
            {
                //
                //        Compute inv(A) = inv(L**H)*inv(D)*inv(L).
                //
                //        K is the main loop index, decreasing from N to 1 in steps of
                //        1 or 2, depending on the size of the diagonal blocks.
                //
                K = N - 1;
                // Works upwards from the bottom-right block, relying on the trailing block below K
                // already being inverted.
                while (K >= 0)
                {
                    if (IPIV[K] > 0)
                    {
                        //
                        //           1 x 1 diagonal block
                        //
                        //           Invert the diagonal block.
                        //
                        A[K, K] = new Complex<float>(1f / A[K, K].Re);
                        //
                        //           Compute column K of the inverse.
                        //
                        if (K + 1 < N)
                        {
                            // The multipliers below the diagonal are copied out because the
                            // product below overwrites that part of column K.
                            ops.Copy(N - K - 1, A.ColumnFrom(K + 1, K), WORK);
                            // Uses the inverted trailing block that starts at (K+1, K+1).
                            ops.HermitianMultiplyAndAddInPlace(UPLO, N - K - 1, -ONE, A.From(K + 1, K + 1), WORK, ZERO, A.ColumnFrom(K + 1, K));
                            A[K, K] -= ops.ConjugateDotProduct(N - K - 1, WORK, A.ColumnFrom(K + 1, K)).Re;
                        }
                        KSTEP = 1;
                    }
                    else
                    {
                        //
                        //           2 x 2 diagonal block
                        //
                        //           Invert the diagonal block.
                        //
                        T = Complex<float>.Abs(A[K, K - 1]);
                        // Same 2x2 inversion as the upper case, but with b = A[K,K-1] below the
                        // diagonal; K is the lower row of the block.
                        AK = A[K - 1, K - 1].Re / T;
                        AKP1 = A[K, K].Re / T;
                        AKKP1 = A[K, K - 1] / T;
                        D = T * ((AK * AKP1) - 1f);
                        A[K - 1, K - 1] = new Complex<float>(AKP1 / D);
                        A[K, K] = new Complex<float>(AK / D);
                        A[K, K - 1] = -(AKKP1 / D);
                        //
                        //           Compute columns K-1 and K of the inverse.
                        //
                        if (K + 1 < N)
                        {
                            ops.Copy(N - K - 1, A.ColumnFrom(K + 1, K), WORK);
                            ops.HermitianMultiplyAndAddInPlace(UPLO, N - K - 1, -ONE, A.From(K + 1, K + 1), WORK, ZERO, A.ColumnFrom(K + 1, K));
                            A[K, K] -= ops.ConjugateDotProduct(N - K - 1, WORK, A.ColumnFrom(K + 1, K)).Re;
                            // Must run after column K is updated and before column K-1 is.
                            A[K, K - 1] -= ops.ConjugateDotProduct(N - K - 1, A.ColumnFrom(K + 1, K), A.ColumnFrom(K + 1, K - 1));
                            ops.Copy(N - K - 1, A.ColumnFrom(K + 1, K - 1), WORK);
                            ops.HermitianMultiplyAndAddInPlace(UPLO, N - K - 1, -ONE, A.From(K + 1, K + 1), WORK, ZERO, A.ColumnFrom(K + 1, K - 1));
                            A[K - 1, K - 1] -= ops.ConjugateDotProduct(N - K - 1, WORK, A.ColumnFrom(K + 1, K - 1)).Re;
                        }
                        KSTEP = 2;
                    }
                    // |IPIV[K]| - 1 gives the 0-based partner for both block kinds.
                    KP = Math.Abs(IPIV[K]) - 1;
                    if (KP != K)
                    {
                        //
                        //           Interchange rows and columns K and KP in the trailing
                        //           submatrix A(k-1:n,k-1:n)
                        //
                        if (KP + 1 < N)
                        {
                            // Entries below KP are swapped between columns K and KP. None exist
                            // when KP is the last row.
                            ops.Swap(N - KP - 1, A.ColumnFrom(KP + 1, K), A.ColumnFrom(KP + 1, KP));
                        }
                        // Entries strictly between K and KP move between column K and row KP,
                        // conjugated, because only the lower triangle is stored.
                        for (J = K + 1; J < KP; J++)
                        {
                            TEMP = Complex<float>.Conjugate(A[J, K]);
                            A[J, K] = Complex<float>.Conjugate(A[KP, J]);
                            A[KP, J] = TEMP;
                        }
                        A[KP, K] = Complex<float>.Conjugate(A[KP, K]);
                        TEMP = A[K, K];
                        A[K, K] = A[KP, KP];
                        A[KP, KP] = TEMP;
                        if (KSTEP == 2)
                        {
                            // For a 2x2 block, the entry in row K, column K-1 moves with the
                            // interchange.
                            TEMP = A[K, K - 1];
                            A[K, K - 1] = A[KP, K - 1];
                            A[KP, K - 1] = TEMP;
                        }
                    }
                    K -= KSTEP;
                }
            }
        }
        /// <summary>
        /// Computes RCOND = 1 / (ANORM * AINVNM) without forming inv(A). ANORM is the caller's
        /// 1-norm of the original matrix, and AINVNM is the value left by the loop below. RCOND
        /// stays 0 when ANORM is 0 or when a 1x1 block of D is zero.
        /// </summary>
        public static void O(MatrixTriangle UPLO, int N, Array2D<Complex<float>> A, Array1D<int> IPIV, float ANORM, out float RCOND, Array1D<Complex<float>> WORK, out int INFO)
        {
            RCOND = 0;
            INFO = 0;
            bool UPPER = false;
            int I = 0;
            int KASE = 0;
            float AINVNM = 0f;
            // The same three-element array is passed on every call in the loop, so it carries
            // state between them.
            Array1D<int> ISAVE = new Array1D<int>(3);
            int LDA = A.LeadingDimension;
            //
            //     Test the input parameters.
            //
            INFO = 0;
            UPPER = UPLO == MatrixTriangle.Upper;
            if (!UPPER && UPLO != MatrixTriangle.Lower)
            {
                INFO = -1;
            }
            else if (N < 0)
            {
                INFO = -2;
            }
            else if (LDA < Math.Max(1, N))
            {
                INFO = -4;
            }
            else if (ANORM < 0)
            {
                INFO = -6;
            }
            if (INFO != 0)
            {
                ManagedLapack.ReportError("CHECON", -INFO);
                return;
            }
            //
            //     Quick return if possible
            //
            RCOND = 0;
            // An empty matrix gives RCOND = 1. A zero ANORM leaves RCOND at 0.
            if (N == 0)
            {
                RCOND = 1;
                return;
            }
            else if (ANORM <= 0)
            {
                return;
            }
            //
            //     Check that the diagonal matrix D is nonsingular.
            //
            if (UPPER)
            {
                //
                //        Upper triangular storage: examine D from bottom to top
                //
                for (I = N - 1; I >= 0; I-- )
                {
                    // A zero 1x1 pivot leaves RCOND at 0, with INFO still 0.
                    if (IPIV[I] > 0)
                    {
                        if (A[I, I] == 0)
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                //
                //        Lower triangular storage: examine D from top to bottom.
                //
                for (I = 0; I < N; I++ )
                {
                    if (IPIV[I] > 0)
                    {
                        if (A[I, I] == 0)
                        {
                            return;
                        }
                    }
                }
            }
            //
            //     Estimate the 1-norm of inv(A).
            //
            KASE = 0;
            while (true)
            {
                // The loop ends only when this call sets KASE to 0. Otherwise the first N entries
                // of WORK are solved in place as a single right-hand side, and the part of WORK
                // from index N is passed separately. Since A is Hermitian, the same solve serves
                // every nonzero KASE.
                O(N, WORK.From(N), WORK, ref AINVNM, ref KASE, ISAVE);
                if (KASE == 0)
                {
                    break;
                }
                //
                //        Multiply by inv(L*D*L**H) or inv(U*D*U**H).
                //
                O(UPLO, N, 1, A, IPIV, WORK.AsArray2DFrom(0, N), out INFO);
            }
            //
            //     Compute the estimate of the reciprocal condition number.
            //
            if (AINVNM != 0)
            {
                // Example: ANORM = 4 and AINVNM = 0.5 give RCOND = 0.5.
                RCOND = (1 / AINVNM) / ANORM;
            }
        }
    }
}
