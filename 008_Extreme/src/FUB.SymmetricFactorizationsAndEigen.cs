/*
 * Single-precision symmetric-matrix routines that follow LAPACK calling conventions. Each one
 * checks its arguments first. A bad argument sets INFO to minus its LAPACK argument position and
 * is passed to ManagedLapack.ReportError under the routine name. Where a WORK length is taken, -1
 * turns the call into a size query whose answer goes to WORK[0]. Z reduces a symmetric matrix to
 * tridiagonal form one column at a time; AB does it in blocks and hands the leftover part to Z;
 * the JOBZ overload of O calls AB before finding eigenvalues. The two IPIV overloads of O factor
 * with 1x1 and 2x2 pivots, the WORK one in blocks.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;


namespace Extreme
{
    internal partial class FUB
    {
        /// <summary>
        /// Checks UPLO, N and the storage of A, reporting the first bad one as SPOTRI; N = 0
        /// returns at once. Otherwise A is changed in place by two calls, and the second is skipped
        /// when the first sets a positive INFO, which is then left for the caller.
        /// </summary>
        public static void DB(Extreme.Mathematics.MatrixTriangle UPLO, int N, Extreme.Collections.Array2D<float> A, out int INFO)
        {
            INFO = 0;
            // LDA is read from the array layout rather than passed in, yet its error keeps the
            // LAPACK position -4.
            int LDA = A.LeadingDimension;
            INFO = 0;
            if (UPLO != Extreme.Mathematics.MatrixTriangle.Upper && UPLO != Extreme.Mathematics.MatrixTriangle.Lower) {
                INFO = -1;
            } else if (N < 0) {
                INFO = -2;
            } else if (LDA < global::System.Math.Max(1, N)) {
                INFO = -4;
            }
            if (INFO != 0) {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SPOTRI", -INFO);
                return;
            }
            // An empty matrix is valid and needs no work.
            if (N == 0) {
                return;
            }
            Z(UPLO, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, N, A, out INFO);
            if (INFO > 0) {
                return;
            }
            Z(UPLO, N, A, out INFO);
        }
        
        /// <summary>
        /// Solves for NRHS right-hand sides held in the columns of B, overwriting B with the
        /// solution. Only the UPLO triangle of A is read. With Upper, the two solves apply U^T and
        /// then U, so B becomes (U^T U)^-1 B. With Lower, they apply L and then L^T, so B becomes
        /// (L L^T)^-1 B.
        /// </summary>
        public static void BB(Extreme.Mathematics.MatrixTriangle UPLO, int N, int NRHS, Extreme.Collections.Array2D<float> A, Extreme.Collections.Array2D<float> B, out int INFO)
        {
            INFO = 0;
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> lapack;
            lapack = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            bool upper;
            upper = false;
            int LDA;
            LDA = A.LeadingDimension;
            int LDB;
            LDB = B.LeadingDimension;
            INFO = 0;
            // Any UPLO other than Upper or Lower gives -1; later checks run only if earlier ones
            // pass, so INFO names the first bad argument.
            upper = UPLO == Extreme.Mathematics.MatrixTriangle.Upper;
            if (!upper && UPLO != Extreme.Mathematics.MatrixTriangle.Lower) {
                INFO = -1;
            } else if (N < 0) {
                INFO = -2;
            } else if (NRHS < 0) {
                INFO = -3;
            } else if (LDA < global::System.Math.Max(1, N)) {
                INFO = -5;
            } else if (LDB < global::System.Math.Max(1, N)) {
                INFO = -7;
            }
            if (INFO != 0) {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SPOTRS", -INFO);
                return;
            }
            // Nothing to solve when either dimension is zero, and B is left as it was.
            if (N == 0 || NRHS == 0) {
                return;
            }
            // The order of each pair matters: (U^T U)^-1 = U^-1 U^-T, so the transposed solve goes
            // first for Upper, while (L L^T)^-1 = L^-T L^-1 puts it second for Lower. The factor
            // 1f leaves B unscaled.
            if (upper) {
                lapack.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.Transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, N, NRHS, 1f, A, B);
                lapack.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, N, NRHS, 1f, A, B);
            } else {
                lapack.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, N, NRHS, 1f, A, B);
                lapack.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.Transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, N, NRHS, 1f, A, B);
            }
        }
        
        /// <summary>
        /// Unblocked reduction of the symmetric matrix in A's UPLO triangle. D receives the
        /// diagonal of the reduced matrix, E its N-1 off-diagonal entries and TAU the N-1 scalars
        /// returned by O. The vectors v used in the updates stay in A beyond the off-diagonal. TAU
        /// doubles as scratch for the vector w in each step. Its slot for a step is written only
        /// after w is no longer needed, and the scratch never reaches scalars already stored.
        /// </summary>
        public static void Z(Extreme.Mathematics.MatrixTriangle UPLO, int N, Extreme.Collections.Array2D<float> A, Extreme.Collections.Array1D<float> D, Extreme.Collections.Array1D<float> E, Extreme.Collections.Array1D<float> TAU, out int INFO)
        {
            INFO = 0;
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> lapack;
            lapack = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            bool upper;
            upper = false;
            int i;
            i = 0;
            float alpha;
            alpha = 0f;
            float taui;
            taui = 0f;
            int LDA;
            LDA = A.LeadingDimension;
            INFO = 0;
            upper = UPLO == Extreme.Mathematics.MatrixTriangle.Upper;
            if (!upper && UPLO != Extreme.Mathematics.MatrixTriangle.Lower) {
                INFO = -1;
            } else if (N < 0) {
                INFO = -2;
            } else if (LDA < global::System.Math.Max(1, N)) {
                INFO = -4;
            }
            if (INFO != 0) {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SSYTD2", -INFO);
                return;
            }
            // N < 0 was rejected above, so this only catches N = 0.
            if (N <= 0) {
                return;
            }
            // Upper works from the last column back. Step i handles column i+1 above its diagonal,
            // i+1 entries long, ending in A[i, i+1]. That entry is passed to O by reference
            // together with the column, and its new value becomes E[i].
            if (upper) {
                i = N - 2;
                for (; i >= 0; i--) {
                    int length;
                    length = i + 1;
                    ref float alphaRef = ref A.Values[A.GetIndex(i, i + 1)];
                    O(length, ref alphaRef, (Extreme.Collections.ArraySlice<float>)A.Column(i + 1), out taui);
                    E[i] = A[i, i + 1];
                    if (taui != 0f) {
                        // The off-diagonal entry is set to 1 so the column acts as v with a unit
                        // last entry; it is restored from E[i] once the update is done.
                        A[i, i + 1] = 1f;
                        // w = taui * A * v over the leading (i+1)x(i+1) block, written to
                        // TAU[0..i]. Those slots are free: scalars for later columns sit in
                        // TAU[i+1..], and TAU[i] is written only at the end of this step.
                        lapack.SymmetricMultiplyAndAddInPlace(Extreme.Mathematics.MatrixTriangle.Upper, i + 1, taui, A, (Extreme.Collections.ArraySlice<float>)A.Column(i + 1), 0f, (Extreme.Collections.ArraySlice<float>)TAU);
                        // alpha = -taui/2 * (w·v); adding alpha*v to w gives the vector for the
                        // rank-2 update A := A - v w^T - w v^T on the leading block.
                        alpha = -(0.5f * taui * lapack.DotProduct(i + 1, (Extreme.Collections.ArraySlice<float>)TAU, (Extreme.Collections.ArraySlice<float>)A.Column(i + 1)));
                        lapack.MultiplyAndAddInPlace(i + 1, alpha, (Extreme.Collections.ArraySlice<float>)A.Column(i + 1), (Extreme.Collections.ArraySlice<float>)TAU);
                        lapack.SymmetricRankUpdate(Extreme.Mathematics.MatrixTriangle.Upper, i + 1, -1f, (Extreme.Collections.ArraySlice<float>)A.Column(i + 1), (Extreme.Collections.ArraySlice<float>)TAU, A);
                        A[i, i + 1] = E[i];
                    }
                    // A[i+1, i+1] lies outside the block updated from now on, so its value is
                    // final.
                    D[i + 1] = A[i + 1, i + 1];
                    TAU[i] = taui;
                }
                // The top-left entry is only touched by earlier updates, so it is read after the
                // loop.
                D[0] = A[0, 0];
            } else {
                // Lower mirrors the upper case, moving forward. Step i handles column i below the
                // diagonal, N-i-1 entries long, led by A[i+1, i]. The slice after the lead starts
                // at row min(i+2, N-1). With N = 5 and i = 1 that gives length 3, lead A[2,1] and
                // rows 3..4. At i = N-2 the slice points back at the lead row, but only length-1 =
                // 0 entries of it are used.
                i = 0;
                while (i <= N - 2) {
                    int length;
                    length = N - i - 1;
                    ref float alphaRef = ref A.Values[A.GetIndex(i + 1, i)];
                    O(length, ref alphaRef, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(global::System.Math.Min(i + 3, N) - 1, i), out taui);
                    E[i] = A[i + 1, i];
                    if (taui != 0f) {
                        A[i + 1, i] = 1f;
                        // w is written to TAU[i..N-2]. TAU[0..i-1] already holds earlier scalars
                        // and is not overwritten; TAU[i] is set after this step.
                        lapack.SymmetricMultiplyAndAddInPlace(Extreme.Mathematics.MatrixTriangle.Lower, N - i - 1, taui, A.From(i + 1, i + 1), (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(i + 1, i), 0f, (Extreme.Collections.ArraySlice<float>)TAU.From(i));
                        alpha = -(0.5f * taui * lapack.DotProduct(N - i - 1, (Extreme.Collections.ArraySlice<float>)TAU.From(i), (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(i + 1, i)));
                        lapack.MultiplyAndAddInPlace(N - i - 1, alpha, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(i + 1, i), (Extreme.Collections.ArraySlice<float>)TAU.From(i));
                        lapack.SymmetricRankUpdate(Extreme.Mathematics.MatrixTriangle.Lower, N - i - 1, -1f, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(i + 1, i), (Extreme.Collections.ArraySlice<float>)TAU.From(i), A.From(i + 1, i + 1));
                        A[i + 1, i] = E[i];
                    }
                    D[i] = A[i, i];
                    TAU[i] = taui;
                    i++;
                }
                // The last diagonal entry is final only after every step, so it is copied last.
                D[N - 1] = A[N - 1, N - 1];
            }
        }
        
        /// <summary>
        /// Blocked form of the reduction, with the same outputs as Z. nb comes from AB(1, "SSYTRD",
        /// ...). Each block of nb columns goes to the seven-argument AB, with WORK seen as a matrix
        /// of ldwork rows. A single SymmetricRankUpdate with -1 then applies the block to the rest
        /// of the matrix. The nx columns that remain are finished by Z. LWORK must be at least 1
        /// unless it is -1.
        /// </summary>
        public static void AB(Extreme.Mathematics.MatrixTriangle UPLO, int N, Extreme.Collections.Array2D<float> A, Extreme.Collections.Array1D<float> D, Extreme.Collections.Array1D<float> E, Extreme.Collections.Array1D<float> TAU, Extreme.Collections.Array1D<float> WORK, int LWORK, out int INFO)
        {
            INFO = 0;
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> lapack;
            lapack = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            bool lquery;
            lquery = false;
            bool upper;
            upper = false;
            int LDA;
            LDA = A.LeadingDimension;
            int i;
            i = 0;
            int j;
            j = 0;
            int kk;
            kk = 0;
            int nx;
            nx = 0;
            int iws;
            iws = 0;
            int nb;
            nb = 0;
            int nbmin;
            nbmin = 0;
            int ldwork;
            ldwork = 0;
            int lwkopt;
            lwkopt = 0;
            int iinfo;
            iinfo = 0;
            INFO = 0;
            upper = UPLO == Extreme.Mathematics.MatrixTriangle.Upper;
            lquery = LWORK == -1;
            if (!upper && UPLO != Extreme.Mathematics.MatrixTriangle.Lower) {
                INFO = -1;
            } else if (N < 0) {
                INFO = -2;
            } else if (LDA < global::System.Math.Max(1, N)) {
                INFO = -4;
            } else if (LWORK < 1 && !lquery) {
                INFO = -9;
            }
            if (INFO == 0) {
                // The optimal workspace N*nb is put in WORK[0] before any other exit, so both
                // queries and real calls see it.
                nb = AB(1, "SSYTRD", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(UPLO).ToString(), N, -1, -1, -1);
                lwkopt = N * nb;
                WORK[0] = lwkopt;
            }
            if (INFO != 0) {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SSYTRD", -INFO);
                return;
            }
            if (lquery) {
                return;
            }
            // For an empty matrix the workspace answer is 1.
            if (N == 0) {
                WORK[0] = 1f;
                return;
            }
            // nx is how many columns are left to the unblocked Z. Starting at N, with a workspace
            // of 1, means no blocking.
            nx = N;
            iws = 1;
            if (nb > 1 && nb < N) {
                // Blocking is tried only when 1 < nb < N. nx becomes the larger of nb and the
                // value from AB(3, ...). If LWORK is below N*nb, nb shrinks to LWORK/N, but never
                // below 1. If that is below the minimum from AB(2, ...), blocking is dropped.
                // Example: N = 100, nb = 32 and LWORK = 1000 give nb = 10.
                nx = global::System.Math.Max(nb, AB(3, "SSYTRD", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(UPLO).ToString(), N, -1, -1, -1));
                if (nx < N) {
                    ldwork = N;
                    iws = ldwork * nb;
                    if (LWORK < iws) {
                        nb = global::System.Math.Max(LWORK / ldwork, 1);
                        nbmin = AB(2, "SSYTRD", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(UPLO).ToString(), N, -1, -1, -1);
                        if (nb < nbmin) {
                            nx = N;
                        }
                    }
                } else {
                    nx = N;
                }
            } else {
                nb = 1;
            }
            if (upper) {
                // kk is the size of the leading part left for Z: the N - nx columns beyond it are
                // rounded up to whole blocks. Example: N = 100, nx = 32, nb = 32 give (68+31)/32 =
                // 3 blocks. Then kk = 4, and blocks start at i = 68, 36 and 4. With no blocking,
                // kk = N and the loop does not run.
                kk = N - ((N - nx + nb - 1) / nb) * nb;
                i = N - nb;
                while (i >= kk) {
                    AB(Extreme.Mathematics.MatrixTriangle.Upper, i + nb, nb, A, E, TAU, WORK.AsArray2DFrom(0, ldwork));
                    lapack.SymmetricRankUpdate(Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, i, nb, -1f, A.From(0, i), WORK.AsArray2DFrom(0, ldwork), 1f, A);
                    for (j = i; j < i + nb; j++) {
                        // Puts back each block column's off-diagonal entry from E and copies the
                        // now final diagonal entries into D.
                        A[j - 1, j] = E[j - 1];
                        D[j] = A[j, j];
                    }
                    i -= nb;
                }
                Z(UPLO, kk, A, D, E, TAU, out iinfo);
            } else {
                // Blocks start at 0, nb, 2nb ... while at least nx+1 columns remain. With N = 100
                // and nx = nb = 32 they start at 0, 32 and 64, and Z gets the last 4 columns.
                i = 0;
                while (i <= N - nx - 1) {
                    AB(Extreme.Mathematics.MatrixTriangle.Lower, N - i, nb, A.From(i, i), E.From(i), TAU.From(i), WORK.AsArray2DFrom(0, ldwork));
                    // WORK is taken from its row nb so its rows line up with rows i+nb onward of A
                    // in the trailing update.
                    lapack.SymmetricRankUpdate(Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, N - i - nb, nb, -1f, A.From(i + nb, i), WORK.AsArray2DFrom(nb, ldwork), 1f, A.From(i + nb, i + nb));
                    for (j = i; j < i + nb; j++) {
                        A[j + 1, j] = E[j];
                        D[j] = A[j, j];
                    }
                    i += nb;
                }
                Z(UPLO, N - i, A.From(i, i), D.From(i), E.From(i), TAU.From(i), out iinfo);
            }
            // WORK served as scratch above, so the optimal size is written back last.
            WORK[0] = lwkopt;
        }
        
        /// <summary>
        /// Finds the eigenvalues of the symmetric matrix in A's UPLO triangle into W. With JOBZ =
        /// 'V' it also runs a second stage that writes A; 'N' skips that stage. A is scaled first
        /// if its norm is tiny or huge, then reduced by AB. The tridiagonal result goes to DB for
        /// 'N', or to O('I', ...) and two Z calls for 'V'. INFO from that step is returned.
        /// </summary>
        public static void O(char JOBZ, Extreme.Mathematics.MatrixTriangle UPLO, int N, Extreme.Collections.Array2D<float> A, Extreme.Collections.Array1D<float> W, Extreme.Collections.Array1D<float> WORK, int LWORK, Extreme.Collections.Array1D<int> IWORK, int LIWORK, out int INFO)
        {
            INFO = 0;
            bool lower;
            lower = false;
            bool wantz;
            wantz = false;
            bool lquery;
            lquery = false;
            int liopt;
            liopt = 0;
            int lopt;
            lopt = 0;
            int lwmin;
            lwmin = 0;
            int liwmin;
            liwmin = 0;
            int inde;
            inde = 0;
            int indtau;
            indtau = 0;
            int indwrk;
            indwrk = 0;
            int llwork;
            llwork = 0;
            int indwk2;
            indwk2 = 0;
            int llwrk2;
            llwrk2 = 0;
            int iinfo;
            iinfo = 0;
            int LDA;
            LDA = A.LeadingDimension;
            float safmin;
            safmin = 0f;
            float eps;
            eps = 0f;
            float smlnum;
            smlnum = 0f;
            float bignum;
            bignum = 0f;
            float rmin;
            rmin = 0f;
            float rmax;
            rmax = 0f;
            float sigma;
            sigma = 0f;
            float anrm;
            anrm = 0f;
            int iscale;
            iscale = 0;
            wantz = JOBZ == 'V';
            lower = UPLO == Extreme.Mathematics.MatrixTriangle.Lower;
            // Either length being -1 makes this a query.
            lquery = LWORK == -1 || LIWORK == -1;
            INFO = 0;
            if (!wantz && JOBZ != 'N') {
                INFO = -1;
            } else if (!lower && UPLO != Extreme.Mathematics.MatrixTriangle.Upper) {
                INFO = -2;
            } else if (N < 0) {
                INFO = -3;
            } else if (LDA < global::System.Math.Max(1, N)) {
                INFO = -5;
            }
            if (INFO == 0) {
                // For N <= 1 one entry of each workspace is enough. Otherwise 'V' needs LWORK >= 1
                // + 6N + 2N^2 and LIWORK >= 5N + 3, while 'N' needs 2N + 1 and 1. Example: N = 10
                // with 'V' gives 261 and 53. The preferred LWORK is also at least 2N plus the
                // SSYTRD value.
                if (N <= 1) {
                    liwmin = 1;
                    lwmin = 1;
                    lopt = lwmin;
                    liopt = liwmin;
                } else {
                    if (wantz) {
                        liwmin = 5 * N + 3;
                        lwmin = 6 * N + 2 * (int)Extreme.Mathematics.Elementary.Pow(N, 2) + 1;
                    } else {
                        liwmin = 1;
                        lwmin = 2 * N + 1;
                    }
                    lopt = global::System.Math.Max(lwmin, 2 * N + AB(1, "SSYTRD", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(UPLO).ToString(), N, -1, -1, -1));
                    liopt = liwmin;
                }
                // The sizes are stored before the length checks, so a query gets them.
                WORK[0] = lopt;
                IWORK[0] = liopt;
                if (LWORK < lwmin && !lquery) {
                    INFO = -8;
                } else if (LIWORK < liwmin && !lquery) {
                    INFO = -10;
                }
            }
            if (INFO != 0) {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SSYEVD", -INFO);
                return;
            }
            if (lquery) {
                return;
            }
            if (N == 0) {
                return;
            }
            // A 1x1 matrix is its own eigenvalue; with vectors, A becomes 1.
            if (N == 1) {
                W[0] = A[0, 0];
                if (wantz) {
                    A[0, 0] = 1f;
                }
                return;
            }
            safmin = O("Safe minimum");
            eps = O("Precision");
            // smlnum = safmin/eps, and bignum is its reciprocal. rmin and rmax are their square
            // roots and bound the range the norm is moved into.
            smlnum = safmin / eps;
            bignum = 1f / smlnum;
            rmin = (float)global::System.Math.Sqrt((double)smlnum);
            rmax = (float)global::System.Math.Sqrt((double)bignum);
            anrm = O((Extreme.Mathematics.MatrixNorm)3, UPLO, N, A, WORK);
            iscale = 0;
            // A nonzero norm below rmin, or one above rmax, makes sigma the factor that moves it
            // onto that bound. A zero matrix is left as it is. Since scaling a matrix by sigma
            // scales its eigenvalues by sigma, W is divided by sigma at the end.
            if (anrm > 0f && anrm < rmin) {
                iscale = 1;
                sigma = rmin / anrm;
            } else if (anrm > rmax) {
                iscale = 1;
                sigma = rmax / anrm;
            }
            if (iscale == 1) {
                O(Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(UPLO), 0, 0, 1f, sigma, N, N, A, out INFO);
            }
            // WORK layout: E at 0, TAU at N, then scratch from 2N. For vectors, an NxN block sits
            // at 2N and the rest starts at 2N + N^2. llwork and llwrk2 are the lengths left after
            // each start. Example for N = 10: offsets 0, 10, 20 and 120.
            inde = 0;
            indtau = inde + N;
            indwrk = indtau + N;
            llwork = LWORK - indwrk;
            indwk2 = indwrk + N * N;
            llwrk2 = LWORK - indwk2;
            // W takes the diagonal from AB and is then overwritten in place with the eigenvalues.
            AB(UPLO, N, A, W, WORK.From(inde), WORK.From(indtau), WORK.From(indwrk), llwork, out iinfo);
            if (!wantz) {
                DB(N, W, WORK.From(inde), out INFO);
            } else {
                O('I', N, W, WORK.From(inde), WORK.AsArray2DFrom(indwrk, N), WORK.From(indwk2), llwrk2, IWORK, LIWORK, out INFO);
                Z(Extreme.Mathematics.MatrixOperationSide.Left, UPLO, Extreme.Mathematics.TransposeOperation.None, N, N, A, WORK.From(indtau), WORK.AsArray2DFrom(indwrk, N), WORK.From(indwk2), llwrk2, out iinfo);
                Z(Extreme.Mathematics.MatrixTriangle.Both, N, N, WORK.AsArray2DFrom(indwrk, N), A);
            }
            if (iscale == 1) {
                // Undoes the earlier scaling on the eigenvalues.
                Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra.MultiplyInPlace(N, 1f / sigma, (Extreme.Collections.ArraySlice<float>)W);
            }
            // The size answers are written again because WORK and IWORK were used as scratch.
            WORK[0] = lopt;
            IWORK[0] = liopt;
        }
        
        /// <summary>
        /// Unblocked factorization of the symmetric matrix in A's UPLO triangle with 1x1 or 2x2
        /// diagonal pivots. The results overwrite that triangle. IPIV is one-based. A positive p at
        /// k means row and column k were swapped with p-1 for a 1x1 block. Equal negative values at
        /// k and its neighbour (k-1 for Upper, k+1 for Lower) mark a 2x2 block whose neighbour row
        /// was swapped with -p-1. INFO &gt; 0 gives the first column, one-based, where the pivot
        /// test failed; the loop still runs to the end.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixTriangle UPLO, int N, Extreme.Collections.Array2D<float> A, Extreme.Collections.Array1D<int> IPIV, out int INFO)
        {
            INFO = 0;
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> lapack;
            lapack = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            bool upper;
            upper = false;
            int i;
            i = 0;
            int imax;
            imax = 0;
            int j;
            j = 0;
            int jmax;
            jmax = 0;
            int k;
            k = 0;
            int kk;
            kk = 0;
            int kstep;
            kstep = 0;
            int kp;
            kp = 0;
            float alpha;
            alpha = 0f;
            float absakk;
            absakk = 0f;
            float colmax;
            colmax = 0f;
            float rowmax;
            rowmax = 0f;
            float r1;
            r1 = 0f;
            float d11;
            d11 = 0f;
            float d22;
            d22 = 0f;
            float d12;
            d12 = 0f;
            float d21;
            d21 = 0f;
            float t;
            t = 0f;
            float wkm1;
            wkm1 = 0f;
            float wk;
            wk = 0f;
            float wkp1;
            wkp1 = 0f;
            int LDA;
            LDA = A.LeadingDimension;
            upper = UPLO == Extreme.Mathematics.MatrixTriangle.Upper;
            INFO = 0;
            if (!upper && UPLO != Extreme.Mathematics.MatrixTriangle.Lower) {
                INFO = -1;
            } else if (N < 0) {
                INFO = -2;
            } else if (LDA < global::System.Math.Max(1, N)) {
                INFO = -4;
            }
            if (INFO != 0) {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SSYTF2", -INFO);
            } else {
                // The Bunch-Kaufman threshold, about 0.6404, sets how large a diagonal entry must
                // be relative to its column before it is used alone.
                alpha = (1f + (float)global::System.Math.Sqrt(17d)) / 8f;
                if (upper) {
                    k = N - 1;
                    while (k + 1 >= 1) {
                        kstep = 1;
                        absakk = global::System.Math.Abs(A[k, k]);
                        // colmax is the largest magnitude in column k above the diagonal, found at
                        // row imax; the first column has no such entries.
                        if (k + 1 > 1) {
                            imax = lapack.AbsoluteMaxIndex(k, (Extreme.Collections.ArraySlice<float>)A.Column(k));
                            colmax = global::System.Math.Abs(A[imax, k]);
                        } else {
                            colmax = 0f;
                        }
                        // A failed pivot records only the first such column in INFO and skips
                        // elimination, but IPIV is still filled.
                        if ((global::System.Math.Max(absakk, colmax) == 0f || O(absakk))) {
                            if (INFO == 0) {
                                INFO = k + 1;
                            }
                            kp = k;
                        } else {
                            // Pivot choice: keep k if its diagonal is large enough against colmax.
                            // Otherwise compare against rowmax, the largest off-diagonal magnitude
                            // in row and column imax: keep k if absakk >= alpha*colmax^2/rowmax,
                            // take imax alone if its diagonal is >= alpha*rowmax, and otherwise
                            // pair it with k-1. Example: absakk = 1, colmax = 2, rowmax = 3 gives
                            // 0.64*2*2/3 ≈ 0.85 <= 1, so k stays.
                            if (absakk >= alpha * colmax) {
                                kp = k;
                            } else {
                                // In the upper triangle row imax right of its diagonal runs from
                                // column imax+1 to k, so the index found is offset by imax+1.
                                jmax = imax + lapack.AbsoluteMaxIndex(k - imax, A.RowFrom(imax, imax + 1)) + 1;
                                rowmax = global::System.Math.Abs(A[imax, jmax]);
                                if (imax + 1 > 1) {
                                    jmax = lapack.AbsoluteMaxIndex(imax, (Extreme.Collections.ArraySlice<float>)A.Column(imax));
                                    rowmax = global::System.Math.Max(rowmax, global::System.Math.Abs(A[jmax, imax]));
                                }
                                if (absakk >= alpha * colmax * (colmax / rowmax)) {
                                    kp = k;
                                } else if (global::System.Math.Abs(A[imax, imax]) >= alpha * rowmax) {
                                    kp = imax;
                                } else {
                                    kp = imax;
                                    kstep = 2;
                                }
                            }
                            // kk is the position the pivot moves to: k for a 1x1 block, k-1 for a
                            // 2x2 one.
                            kk = k - kstep + 1;
                            if (kp != kk) {
                                // Since only the upper triangle is stored, the swap is done piece
                                // by piece. First the entries above kp in both columns, then
                                // column kk between them against row kp right of its diagonal,
                                // then the two diagonals. For a 2x2 block the entry in column k is
                                // swapped as well.
                                lapack.Swap(kp, (Extreme.Collections.ArraySlice<float>)A.Column(kk), (Extreme.Collections.ArraySlice<float>)A.Column(kp));
                                lapack.Swap(kk - kp - 1, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(kp + 1, kk), A.RowFrom(kp, kp + 1));
                                t = A[kk, kk];
                                A[kk, kk] = A[kp, kp];
                                A[kp, kp] = t;
                                if (kstep == 2) {
                                    t = A[k - 1, k];
                                    A[k - 1, k] = A[kp, k];
                                    A[kp, k] = t;
                                }
                            }
                            // 1x1 step: the leading k x k block loses c c^T / d through a rank-1
                            // update with -1/d. The column c is then scaled by 1/d to hold the
                            // multipliers.
                            if (kstep == 1) {
                                r1 = 1f / A[k, k];
                                lapack.SymmetricRankUpdate(Extreme.Mathematics.MatrixTriangle.Upper, k, -r1, (Extreme.Collections.ArraySlice<float>)A.Column(k), A);
                                lapack.MultiplyInPlace(k, r1, (Extreme.Collections.ArraySlice<float>)A.Column(k));
                            } else if (k + 1 > 2) {
                                d12 = A[k - 1, k];
                                d22 = A[k - 1, k - 1] / d12;
                                d11 = A[k, k] / d12;
                                t = 1f / (d11 * d22 - 1f);
                                d12 = t / d12;
                                for (j = k - 2; j >= 0; j--) {
                                    Extreme.Collections.Array1D<float> column = A.Column(j);
                                    wkm1 = d12 * (d11 * A[j, k - 1] - A[j, k]);
                                    wk = d12 * (d22 * A[j, k] - A[j, k - 1]);
                                    for (i = j; i >= 0; i--) {
                                        column[i] = column[i] - A[i, k] * wk - A[i, k - 1] * wkm1;
                                    }
                                    A[j, k] = wk;
                                    A[j, k - 1] = wkm1;
                                }
                            }
                        }
                        // Both rows of a 2x2 block get the same negative value, so solvers can
                        // find the block from either one.
                        if (kstep == 1) {
                            IPIV[k] = kp + 1;
                        } else {
                            IPIV[k] = -(kp + 1);
                            IPIV[k - 1] = -(kp + 1);
                        }
                        k -= kstep;
                    }
                } else {
                    // Lower mirrors the upper case from the top-left corner, looking below the
                    // diagonal; a 2x2 block pairs k with k+1.
                    k = 0;
                    while (k + 1 <= N) {
                        kstep = 1;
                        absakk = global::System.Math.Abs(A[k, k]);
                        if (k + 1 < N) {
                            imax = k + lapack.AbsoluteMaxIndex(N - k - 1, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(k + 1, k)) + 1;
                            colmax = global::System.Math.Abs(A[imax, k]);
                        } else {
                            colmax = 0f;
                        }
                        if ((global::System.Math.Max(absakk, colmax) == 0f || O(absakk))) {
                            if (INFO == 0) {
                                INFO = k + 1;
                            }
                            kp = k;
                        } else {
                            if (absakk >= alpha * colmax) {
                                kp = k;
                            } else {
                                // In the lower triangle row imax left of its diagonal runs from
                                // column k to imax-1.
                                jmax = k + lapack.AbsoluteMaxIndex(imax - k, A.RowFrom(imax, k));
                                rowmax = global::System.Math.Abs(A[imax, jmax]);
                                if (imax + 1 < N) {
                                    jmax = imax + lapack.AbsoluteMaxIndex(N - imax - 1, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(imax + 1, imax)) + 1;
                                    rowmax = global::System.Math.Max(rowmax, global::System.Math.Abs(A[jmax, imax]));
                                }
                                if (absakk >= alpha * colmax * (colmax / rowmax)) {
                                    kp = k;
                                } else if (global::System.Math.Abs(A[imax, imax]) >= alpha * rowmax) {
                                    kp = imax;
                                } else {
                                    kp = imax;
                                    kstep = 2;
                                }
                            }
                            kk = k + kstep - 1;
                            if (kp != kk) {
                                // The part below kp exists only when kp is not the last row.
                                if (kp + 1 < N) {
                                    lapack.Swap(N - kp - 1, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(kp + 1, kk), (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(kp + 1, kp));
                                }
                                lapack.Swap(kp - kk - 1, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(kk + 1, kk), A.RowFrom(kp, kk + 1));
                                t = A[kk, kk];
                                A[kk, kk] = A[kp, kp];
                                A[kp, kp] = t;
                                if (kstep == 2) {
                                    t = A[k + 1, k];
                                    A[k + 1, k] = A[kp, k];
                                    A[kp, k] = t;
                                }
                            }
                            if (kstep == 1) {
                                // The last column has nothing below it, so a 1x1 pivot there needs
                                // no update.
                                if (k + 1 < N) {
                                    r1 = 1f / A[k, k];
                                    lapack.SymmetricRankUpdate(Extreme.Mathematics.MatrixTriangle.Lower, N - k - 1, -r1, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(k + 1, k), A.From(k + 1, k + 1));
                                    lapack.MultiplyInPlace(N - k - 1, r1, (Extreme.Collections.ArraySlice<float>)A.ColumnFrom(k + 1, k));
                                }
                            } else if (k + 1 < N - 1) {
                                d21 = A[k + 1, k];
                                d11 = A[k + 1, k + 1] / d21;
                                d22 = A[k, k] / d21;
                                t = 1f / (d11 * d22 - 1f);
                                d21 = t / d21;
                                for (j = k + 2; j < N; j++) {
                                    Extreme.Collections.Array1D<float> column = A.Column(j);
                                    wk = d21 * (d11 * A[j, k] - A[j, k + 1]);
                                    wkp1 = d21 * (d22 * A[j, k + 1] - A[j, k]);
                                    for (i = j; i < N; i++) {
                                        column[i] = column[i] - A[i, k] * wk - A[i, k + 1] * wkp1;
                                    }
                                    A[j, k] = wk;
                                    A[j, k + 1] = wkp1;
                                }
                            }
                        }
                        if (kstep == 1) {
                            IPIV[k] = kp + 1;
                        } else {
                            IPIV[k] = -(kp + 1);
                            IPIV[k + 1] = -(kp + 1);
                        }
                        k += kstep;
                    }
                }
            }
        }
        
        /// <summary>
        /// Blocked driver for the previous overload, with the same outputs. Upper works from column
        /// N-1 back, Lower from column 0 forward. Each step runs Z on nb columns and moves by the
        /// count kb that Z reports, or lets the unblocked O finish when no more than nb columns
        /// remain. INFO keeps the first positive value from any step.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixTriangle UPLO, int N, Extreme.Collections.Array2D<float> A, Extreme.Collections.Array1D<int> IPIV, Extreme.Collections.Array1D<float> WORK, int LWORK, out int INFO)
        {
            INFO = 0;
            bool lquery;
            lquery = false;
            bool upper;
            upper = false;
            int iinfo;
            iinfo = 0;
            int iws;
            iws = 0;
            int j;
            j = 0;
            int k;
            k = 0;
            int kb;
            kb = 0;
            int ldwork;
            ldwork = 0;
            int lwkopt;
            lwkopt = 0;
            int nb;
            nb = 0;
            int nbmin;
            nbmin = 0;
            int LDA;
            LDA = A.LeadingDimension;
            INFO = 0;
            upper = UPLO == Extreme.Mathematics.MatrixTriangle.Upper;
            lquery = LWORK == -1;
            if (!upper && UPLO != Extreme.Mathematics.MatrixTriangle.Lower) {
                INFO = -1;
            } else if (N < 0) {
                INFO = -2;
            } else if (LDA < global::System.Math.Max(1, N)) {
                INFO = -4;
            } else if (LWORK < 1 && !lquery) {
                INFO = -7;
            }
            if (INFO == 0) {
                nb = AB(1, "SSYTRF", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(UPLO).ToString(), N, -1, -1, -1);
                lwkopt = N * nb;
                WORK[0] = lwkopt;
            }
            if (INFO != 0) {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("SSYTRF", -INFO);
                return;
            }
            if (lquery) {
                return;
            }
            // If LWORK cannot hold N*nb, nb becomes LWORK/N. Example: N = 200, nb = 64, LWORK =
            // 1000 gives nb = 5. Any nb below nbmin becomes N, which sends all the work to the
            // unblocked O.
            nbmin = 2;
            ldwork = N;
            if (nb > 1 && nb < N) {
                iws = ldwork * nb;
                if (LWORK < iws) {
                    nb = global::System.Math.Max(LWORK / ldwork, 1);
                    nbmin = global::System.Math.Max(2, AB(2, "SSYTRF", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(UPLO).ToString(), N, -1, -1, -1));
                }
            } else {
                iws = 1;
            }
            if (nb < nbmin) {
                nb = N;
            }
            if (upper) {
                k = N - 1;
                while (k + 1 >= 1) {
                    // Upper works on the whole leading matrix, so its INFO and IPIV values already
                    // refer to global columns.
                    if (k + 1 > nb) {
                        Z(UPLO, k + 1, nb, out kb, A, IPIV, WORK.AsArray2DFrom(0, ldwork), out iinfo);
                    } else {
                        O(UPLO, k + 1, A, IPIV, out iinfo);
                        kb = k + 1;
                    }
                    if (INFO == 0 && iinfo > 0) {
                        INFO = iinfo;
                    }
                    k -= kb;
                }
            } else {
                k = 0;
                while (k + 1 <= N) {
                    if (k < N - nb) {
                        // Lower works on the submatrix from k, so the INFO and IPIV values that
                        // come back are local and are shifted by k below.
                        Z(UPLO, N - k, nb, out kb, A.From(k, k), IPIV.From(k), WORK.AsArray2DFrom(0, ldwork), out iinfo);
                    } else {
                        O(UPLO, N - k, A.From(k, k), IPIV.From(k), out iinfo);
                        kb = N - k;
                    }
                    if (INFO == 0 && iinfo > 0) {
                        INFO = iinfo + k;
                    }
                    // Positive entries gain k and negative ones lose k, keeping the sign that
                    // marks 2x2 blocks. Example: local -2 at k = 64 becomes -66, meaning a swap
                    // with row 65.
                    for (j = k; j < k + kb; j++) {
                        if (IPIV[j] > 0) {
                            IPIV[j] += k;
                        } else {
                            IPIV[j] -= k;
                        }
                    }
                    k += kb;
                }
            }
            // WORK was overwritten as scratch, so the optimal size is stored again.
            WORK[0] = lwkopt;
        }
    }
}
