/*
 * Computes right and/or left eigenvectors of the real upper quasi-triangular matrix t, whose
 * diagonal has 1-by-1 blocks for real eigenvalues and 2-by-2 blocks for complex conjugate pairs.
 * After checking arguments and counting output columns, it stores the strictly upper column
 * 1-norms of t in the first n entries of work. A backward sweep over ki then builds right vectors
 * by back substitution, and a forward sweep builds left vectors by solving transposed systems.
 * Each vector is either written into vr/vl in t's own basis, or multiplied into the matrix already
 * held there, one vector or one block at a time. A complex pair fills two adjacent columns, real
 * part then imaginary part.
 */
using System;

namespace Extreme {
    internal partial class SKB {
        /// <summary>
        /// howMany 'A' requests every vector in t's basis, 'B' every vector multiplied into the
        /// incoming vr/vl, and 'S' only the vectors flagged in select, which is rewritten on
        /// return. mm is the column capacity of the output, and m returns the number of columns
        /// used. work must hold at least max(1, 3n) entries; lwork == -1 only stores the suggested
        /// size in work[0]. info stays 0 on success and is set to the negated 1-based position of
        /// the first bad argument.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixOperationSide side, char howMany, Extreme.Collections.Array1D<bool> select, int n, Extreme.Collections.Array2D<double> t, Extreme.Collections.Array2D<double> vl, Extreme.Collections.Array2D<double> vr, int mm, out int m, Extreme.Collections.Array1D<double> work, int lwork, out int info) {
            m = 0;
            info = 0;
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra;
            bool allv = false;
            bool bothv = false;
            bool leftv = false;
            bool lquery = false;
            bool backtransform = false;
            bool pair = false;
            bool rightv = false;
            bool somev = false;
            int i = 0;
            int ierr = 0;
            int ii = 0;
            int ip = 0;
            int vectorColumn = 0;
            int j = 0;
            int j1 = 0;
            int j2 = 0;
            int jnxt = 0;
            int k = 0;
            int ki = 0;
            int ki2 = 0;
            int iv = 0;
            int maxwrk = 0;
            int nb = 0;
            double bignum = 0.0e0;
            double emax = 0.0e0;
            double ovfl = 0.0e0;
            double rec = 0.0e0;
            double remax = 0.0e0;
            double scale = 0.0e0;
            double smin = 0.0e0;
            double smlnum = 0.0e0;
            double ulp = 0.0e0;
            double unfl = 0.0e0;
            double vcrit = 0.0e0;
            double vmax = 0.0e0;
            double wi = 0.0e0;
            double wr = 0.0e0;
            double xnorm = 0.0e0;
            // Holds one block solution from each solve call: row 0 for a 1-by-1 block, rows 0 and
            // 1 for a 2-by-2 block, column 0 for the real part and column 1 for the imaginary
            // part.
            Extreme.Collections.Array2D<double> x = new Extreme.Collections.Array2D<double>(2, 2);
            Extreme.Collections.Array1D<int> iscomplex = new Extreme.Collections.Array1D<int>(128);
            int ldt = t.LeadingDimension;
            int ldvl = vl.LeadingDimension;
            int ldvr = vr.LeadingDimension;
            //
            //     Decode and test the input parameters
            //
            // Side Left is how a request for both sides arrives as well: the right vectors are computed too when vr can hold them.
            bothv = side == Extreme.Mathematics.MatrixOperationSide.Left && vr.Values != null && ldvr >= Math.Max(1, n);
            rightv = side == Extreme.Mathematics.MatrixOperationSide.Right | bothv;
            leftv = side == Extreme.Mathematics.MatrixOperationSide.Left | bothv;
            // Only uppercase 'A', 'B' and 'S' are recognised, and any other character leads to
            // info = -2. select is read only when somev is set.
            allv = howMany == 'A';
            backtransform = howMany == 'B';
            somev = howMany == 'S';
            //
            info = 0;
            int ispec = 1;
            string routineName = "DTREVC";
            char sideCode = Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(side);
            nb = AB(ispec, routineName, string.Concat(sideCode.ToString(), howMany.ToString()), n, -1, -1, -1);
            // For example, n = 10 and a suggested block of 32 give 10 + 2*10*32 = 650. The value
            // goes into work[0] before any validation, so a workspace query can read it.
            maxwrk = n + 2 * n * nb;
            work[0] = maxwrk;
            //
            lquery = lwork == -1;
            // Only the first failing check sets info. The numbers are the argument positions
            // negated, which is why -3, -5 and -7 never occur here.
            if (!rightv && !leftv) {
                info = -1;
            } else if (!allv && !backtransform && !somev) {
                info = -2;
            } else if (n < 0) {
                info = -4;
            } else if (ldt < Math.Max(1, n)) {
                info = -6;
            } else if (ldvl < 1 || leftv && ldvl < n) {
                info = -8;
            } else if (ldvr < 1 || rightv && ldvr < n) {
                info = -10;
            } else if (lwork < Math.Max(1, 3 * n) && !lquery) {
                info = -14;
            } else {
                //
                //        Set M to the number of columns required to store the selected
                //        eigenvectors, standardize the array SELECT if necessary.
                //
                if (somev) {
                    // The selection of a 2-by-2 block is moved onto its first row: either flag
                    // turns select[j] on, and the next pass clears select[j+1]. Example with n =
                    // 3, t[1,0] != 0 and select = [false, true, true]: j = 0 sets select[0] and m
                    // = 2, j = 1 clears select[1], and j = 2 gives m = 3.
                    m = 0;
                    pair = false;
                    for (j = 0; j < n; j++) {
                        // pair is true when row j is the second row of a 2-by-2 block whose
                        // columns were already counted at j-1.
                        if (pair) {
                            pair = false;
                            select[j] = false;
                        } else if (j + 1 < n) {
                            if (t[j + 1, j] == 0.0e0) {
                                if (select[j]) {
                                    m = m + 1;
                                }
                            } else {
                                pair = true;
                                if (select[j] || select[j + 1]) {
                                    select[j] = true;
                                    m = m + 2;
                                }
                            }
                        } else if (select[n - 1]) {
                            m = m + 1;
                        }
                    }
                } else {
                    // 'A' and 'B' produce one column for every row of t, whether the eigenvalue is
                    // real or part of a pair.
                    m = n;
                }
                //
                if (mm < m) {
                    info = -11;
                }
            }
            if (info != 0) {
                // The call receives the positive position, for example 8 when info is -8. The
                // method returns with m possibly already set and no vectors written.
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("DTREVC3", -info);
                return;
            }
            //
            //     Quick return if possible.
            //
            if (lquery) {
                // A valid query ends here with only work[0] and m written.
                return;
            }
            if (n == 0) {
                return;
            }
            //
            //     Use blocked version of back-transformation if sufficient workspace is
            //     available.  Otherwise, use unblocked version.
            //
            if (backtransform && lwork >= n + 2 * n * 8) {
                // Blocking needs lwork >= 17n, that is, n entries for the norms plus 16n. Example:
                // n = 10 and lwork = 1000 give (1000 - 10) / 20 = 49 columns. The workspace then
                // reads: column 0 for the norms, columns 1..nb for stored vectors, and columns
                // nb+1..2nb for products.
                nb = (lwork - n) / (2 * n);
                nb = Math.Min(nb, 128);
                //
                //        Zero out work space to avoid unwanted under- or over-flow.
                //
                O(Extreme.Mathematics.MatrixTriangle.Both, n, 2 * nb + 1, 0.0e0, 0.0e0, work.AsArray2DFrom(0, n));
            } else {
                // nb == 1 selects the one-vector-at-a-time paths. With 'B', it also selects the
                // matrix-vector back-transform (Version 1) instead of the block product.
                nb = 1;
            }
            //
            //     Set the constants to control overflow.
            //
            unfl = O("Safe minimum");
            ovfl = 1.0e0 / unfl;
            O(ref unfl, ref ovfl);
            ulp = O("Precision");
            // smlnum grows with n / ulp, and bignum = (1 - ulp) / smlnum is kept just below its
            // reciprocal. smlnum is the floor of smin, and bignum bounds the products checked
            // before each right-hand-side update.
            smlnum = unfl * (n / ulp);
            bignum = (1.0e0 - ulp) / smlnum;
            //
            //     Compute 1-norm of each column of strictly upper triangular
            //     part of T to control overflow in triangular solver.
            //
            work[0] = 0.0e0;
            for (j = 1; j < n; j++) {
                var column = t.Column(j);
                work[j] = 0.0e0;
                for (i = 0; i < j; i++) {
                    work[j] += Math.Abs(column[i]);
                }
            }
            //
            //     Right eigenvectors
            //
            if (rightv) {
                //
                //        IV is the index of the work column of the current vector.
                //        The blocked version starts at the end of the block and works down.
                //
                iv = 1;
                if (nb > 2) {
                    iv = nb - 1;
                }
                ip = 0;
                // ki decreases, so output columns are filled from the right. For 'S', only
                // selected vectors use up columns, keeping them in eigenvalue order within the
                // first m columns.
                vectorColumn = m - 1;
                for (ki = n - 1; ki >= 0; ki--) {
                    var tColumn = t.Column(ki);
                    var vrColumn = vr.Column(ki);
                    if (ip == -1) {
                        //  The previous iteration was the second of a conjugate pair,
                        //  so this one is the first of the pair and has already been handled.
                        ip = 1;
                        continue;
                    }
                    // ki == 0 cannot be the lower row of a pair. ip = -1 marks rows ki-1 and ki as
                    // a 2-by-2 block whose vectors are computed in this iteration.
                    if (ki + 1 == 1) {
                        ip = 0;
                    } else if (t[ki, ki - 1] == 0.0e0) {
                        ip = 0;
                    } else {
                        ip = -1;
                    }
                    //
                    if (somev) {
                        // For a pair, the flag is read from select[ki-1], the first row, where the
                        // standardization above placed it.
                        if (ip == 0) {
                            if (!select[ki]) {
                                continue;
                            }
                        } else if (!select[ki - 1]) {
                            continue;
                        }
                    }
                    //
                    //        Compute the KI-th eigenvalue (WR,WI).
                    //
                    wr = t[ki, ki];
                    wi = 0.0e0;
                    if (ip != 0) {
                        // Multiplying two square roots, instead of taking the root of the product,
                        // keeps the intermediate from overflowing. Example: t[ki,ki-1] = -4 and
                        // t[ki-1,ki] = 1 give wi = 2 * 1 = 2.
                        wi = Math.Sqrt(Math.Abs(t[ki, ki - 1])) * Math.Sqrt(Math.Abs(t[ki - 1, ki]));
                    }
                    // smin is passed to every block solve of this vector. The smlnum floor keeps
                    // it positive when wr and wi are both 0; in that case smin = smlnum.
                    smin = Math.Max(ulp * (Math.Abs(wr) + Math.Abs(wi)), smlnum);
                    if (ip == 0) {
                        //
                        //           Real right eigenvector
                        //
                        work[ki + (iv + 1) * n] = 1.0e0;
                        //
                        //           Form right-hand side.
                        //
                        for (k = 0; k < ki; k++) {
                            work[k + (iv + 1) * n] = -tColumn[k];
                        }
                        //
                        //           Solve upper quasi-triangular system:
                        //           [ T(0:KI-1,0:KI-1) - WR ]*X = SCALE*WORK.
                        //
                        jnxt = ki;
                        // Rows are solved from ki-1 down to 0. jnxt is the next row not yet
                        // handled, so the upper row of a 2-by-2 block is skipped. Example with ki
                        // = 4 and a block on rows 1 and 2: j = 3 is 1-by-1, j = 2 takes rows 1..2,
                        // j = 1 is skipped, and j = 0 is 1-by-1.
                        for (j = ki - 1; j >= 0; j--) {
                            if (j + 1 > jnxt) {
                                continue;
                            }
                            j1 = j + 1;
                            j2 = j + 1;
                            jnxt = j;
                            // j1 and j2 are 1-based row numbers. A nonzero t[j,j-1] lowers j1 to
                            // j, so the block covers 0-based rows j-1 and j.
                            if (j + 1 > 1) {
                                if (t[j, j - 1] != 0.0e0) {
                                    j1 = j;
                                    jnxt = j + -1;
                                }
                            }
                            if (j1 == j2) {
                                //
                                //                 1-by-1 diagonal block
                                //
                                O(false, 1, 1, smin, 1.0e0, t.From(j, j), 1.0e0, 1.0e0, work.AsArray2DFrom(j + (iv + 1) * n, n), wr, 0.0e0, x, out scale, out xnorm, out ierr);
                                //
                                //                 Scale X(1,1) to avoid overflow when updating
                                //                 the right-hand side.
                                //
                                if (xnorm > 1.0e0 && work[j] > bignum / xnorm) {
                                    x[0, 0] /= xnorm;
                                    scale /= xnorm;
                                }
                                //
                                //                 Scale if necessary
                                //
                                if (scale != 1.0e0) {
                                    // All ki+1 entries share one scale factor, so rows already
                                    // solved and rows not yet solved stay consistent with the
                                    // rescaled right-hand side.
                                    ops.MultiplyInPlace(ki + 1, scale, work.From((iv + 1) * n));
                                }
                                // The solution is stored after the rescaling, so it is not itself
                                // multiplied by scale.
                                work[j + (iv + 1) * n] = x[0, 0];
                                //
                                //                 Update right-hand side
                                //
                                ops.MultiplyAndAddInPlace(j, -x[0, 0], t.Column(j), work.From((iv + 1) * n));
                            } else {
                                //
                                //                 2-by-2 diagonal block
                                //
                                O(false, 2, 1, smin, 1.0e0, t.From(j - 1, j - 1), 1.0e0, 1.0e0, work.AsArray2DFrom(j + (iv + 1) * n - 1, n), wr, 0.0e0, x, out scale, out xnorm, out ierr);
                                //
                                //                 Scale X(1,1) and X(2,1) to avoid overflow when
                                //                 updating the right-hand side.
                                //
                                if (xnorm > 1.0e0) {
                                    // The check uses the larger norm of the block's two columns,
                                    // because both columns feed the update.
                                    if (Math.Max(work[j - 1], work[j]) > bignum / xnorm) {
                                        x[0, 0] /= xnorm;
                                        x[1, 0] /= xnorm;
                                        scale /= xnorm;
                                    }
                                }
                                //
                                //                 Scale if necessary
                                //
                                if (scale != 1.0e0) {
                                    ops.MultiplyInPlace(ki + 1, scale, work.From((iv + 1) * n));
                                }
                                work[j + (iv + 1) * n - 1] = x[0, 0];
                                work[j + (iv + 1) * n] = x[1, 0];
                                //
                                //                 Update right-hand side
                                //
                                ops.MultiplyAndAddInPlace(j + -1, -x[0, 0], t.Column(j - 1), work.From((iv + 1) * n));
                                // Both updates cover rows 0..j-2, which are the rows above the
                                // block's upper row j-1.
                                ops.MultiplyAndAddInPlace(j + -1, -x[1, 0], t.Column(j), work.From((iv + 1) * n));
                            }
                        }
                        //
                        //           Copy the vector x or Q*x to VR and normalize.
                        //
                        if (!backtransform) {
                            //
                            //              No back-transform: copy x to VR and normalize.
                            //
                            ops.Copy(ki + 1, work.From((iv + 1) * n), vr.Column(vectorColumn));
                            // Normalizing makes the largest-magnitude entry equal to ±1. Example:
                            // [2, -4, 1] gives ii = 1 and remax = 0.25, which yields [0.5, -1,
                            // 0.25].
                            ii = ops.AbsoluteMaxIndex(ki + 1, vr.Column(vectorColumn));
                            remax = 1.0e0 / Math.Abs(vr[ii, vectorColumn]);
                            ops.MultiplyInPlace(ki + 1, remax, vr.Column(vectorColumn));
                            Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(n - ki - 1, 0.0e0, vr.ColumnFrom(ki + 1, vectorColumn));
                        } else if (nb == 1) {
                            //
                            //              Version 1: back-transform each vector with GEMV, Q*x.
                            //
                            if (ki + 1 > 1) {
                                // The result is vr[:,0:ki-1] * x[0:ki-1] + x[ki] * vr[:,ki],
                                // written into column ki. This works in place because ki
                                // decreases, so columns 0..ki-1 still hold the incoming matrix.
                                // For ki == 0, only the scaling by x[0] through normalization
                                // remains.
                                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n, ki, 1.0e0, vr, work.From((iv + 1) * n), work[ki + (iv + 1) * n], vr.Column(ki));
                            }
                            ii = ops.AbsoluteMaxIndex(n, vr.Column(ki));
                            remax = 1.0e0 / Math.Abs(vr[ii, ki]);
                            ops.MultiplyInPlace(n, remax, vr.Column(ki));
                        } else {
                            //
                            //              Version 2: back-transform block of vectors with GEMM.
                            //              Zero out below vector.
                            //
                            Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(n - ki - 1, 0.0e0, work.From(ki + 1 + (iv + 1) * n));
                            iscomplex[iv] = ip;
                        }
                    } else {
                        //
                        //           Complex right eigenvector.
                        //
                        //           Initial solve
                        //           [ ( T(KI-1,KI-1) T(KI-1,KI) ) - (WR + I*WI) ]*X = 0.
                        //           [ ( T(KI,  KI-1) T(KI,  KI) )               ]
                        //
                        if (Math.Abs(t[ki - 1, ki]) >= Math.Abs(t[ki, ki - 1])) {
                            // The larger-magnitude off-diagonal entry is used as the divisor,
                            // keeping the ratio at most about one in size. The real part sits in
                            // work column iv and the imaginary part in column iv+1, at rows ki-1
                            // and ki.
                            work[ki + iv * n - 1] = 1.0e0;
                            work[ki + (iv + 1) * n] = wi / t[ki - 1, ki];
                        } else {
                            work[ki + iv * n - 1] = -(wi / t[ki, ki - 1]);
                            work[ki + (iv + 1) * n] = 1.0e0;
                        }
                        work[ki + iv * n] = 0.0e0;
                        work[ki + (iv + 1) * n - 1] = 0.0e0;
                        //
                        //           Form right-hand side.
                        //
                        for (k = 0; k <= ki + -2; k++) {
                            work[k + iv * n] = -(work[ki + iv * n - 1] * t[k, ki - 1]);
                            work[k + (iv + 1) * n] = -(work[ki + (iv + 1) * n] * tColumn[k]);
                        }
                        //
                        //           Solve upper quasi-triangular system:
                        //           [ T(0:KI-2,0:KI-2) - (WR+i*WI) ]*X = SCALE*(WORK+i*WORK2)
                        //
                        jnxt = ki + -1;
                        // This uses the same skipping scheme as the real solve, but starts at ki-2
                        // because rows ki-1 and ki are already set.
                        for (j = ki + -2; j >= 0; j--) {
                            if (j + 1 > jnxt) {
                                continue;
                            }
                            j1 = j + 1;
                            j2 = j + 1;
                            jnxt = j;
                            if (j + 1 > 1 && t[j, j - 1] != 0.0e0) {
                                j1 = j;
                                jnxt = j + -1;
                            }
                            if (j1 == j2) {
                                //
                                //                 1-by-1 diagonal block
                                //
                                O(false, 1, 2, smin, 1.0e0, t.From(j, j), 1.0e0, 1.0e0, work.AsArray2DFrom(j + iv * n, n), wr, wi, x, out scale, out xnorm, out ierr);
                                //
                                //                 Scale X(1,1) and X(1,2) to avoid overflow when
                                //                 updating the right-hand side.
                                //
                                if (xnorm > 1.0e0 && work[j] > bignum / xnorm) {
                                    x[0, 0] /= xnorm;
                                    x[0, 1] /= xnorm;
                                    scale /= xnorm;
                                }
                                //
                                //                 Scale if necessary
                                //
                                if (scale != 1.0e0) {
                                    // Both parts take the same factor so that the complex vector
                                    // keeps its direction.
                                    ops.MultiplyInPlace(ki + 1, scale, work.From(iv * n));
                                    ops.MultiplyInPlace(ki + 1, scale, work.From((iv + 1) * n));
                                }
                                work[j + iv * n] = x[0, 0];
                                work[j + (iv + 1) * n] = x[0, 1];
                                //
                                //                 Update the right-hand side
                                //
                                ops.MultiplyAndAddInPlace(j, -x[0, 0], t.Column(j), work.From(iv * n));
                                ops.MultiplyAndAddInPlace(j, -x[0, 1], t.Column(j), work.From((iv + 1) * n));
                            } else {
                                //
                                //                 2-by-2 diagonal block
                                //
                                O(false, 2, 2, smin, 1.0e0, t.From(j - 1, j - 1), 1.0e0, 1.0e0, work.AsArray2DFrom(j + iv * n - 1, n), wr, wi, x, out scale, out xnorm, out ierr);
                                //
                                //                 Scale X to avoid overflow when updating
                                //                 the right-hand side.
                                //
                                if (xnorm > 1.0e0) {
                                    if (Math.Max(work[j - 1], work[j]) > bignum / xnorm) {
                                        // Multiplying by the reciprocal avoids dividing each of
                                        // the four entries and the scale separately.
                                        rec = 1.0e0 / xnorm;
                                        x[0, 0] *= rec;
                                        x[0, 1] *= rec;
                                        x[1, 0] *= rec;
                                        x[1, 1] *= rec;
                                        scale *= rec;
                                    }
                                }
                                //
                                //                 Scale if necessary
                                //
                                if (scale != 1.0e0) {
                                    ops.MultiplyInPlace(ki + 1, scale, work.From(iv * n));
                                    ops.MultiplyInPlace(ki + 1, scale, work.From((iv + 1) * n));
                                }
                                work[j + iv * n - 1] = x[0, 0];
                                work[j + iv * n] = x[1, 0];
                                work[j + (iv + 1) * n - 1] = x[0, 1];
                                work[j + (iv + 1) * n] = x[1, 1];
                                //
                                //                 Update the right-hand side
                                //
                                ops.MultiplyAndAddInPlace(j + -1, -x[0, 0], t.Column(j - 1), work.From(iv * n));
                                ops.MultiplyAndAddInPlace(j + -1, -x[1, 0], t.Column(j), work.From(iv * n));
                                ops.MultiplyAndAddInPlace(j + -1, -x[0, 1], t.Column(j - 1), work.From((iv + 1) * n));
                                ops.MultiplyAndAddInPlace(j + -1, -x[1, 1], t.Column(j), work.From((iv + 1) * n));
                            }
                        }
                        //
                        //           Copy the vector x or Q*x to VR and normalize.
                        //
                        if (!backtransform) {
                            //
                            //              No back-transform: copy x to VR and normalize.
                            //
                            ops.Copy(ki + 1, work.From(iv * n), vr.Column(vectorColumn - 1));
                            ops.Copy(ki + 1, work.From((iv + 1) * n), vr.Column(vectorColumn));
                            //
                            emax = 0.0e0;
                            for (k = 0; k <= ki; k++) {
                                emax = Math.Max(emax, Math.Abs(vr[k, vectorColumn - 1]) + Math.Abs(vr[k, vectorColumn]));
                            }
                            remax = 1.0e0 / emax;
                            ops.MultiplyInPlace(ki + 1, remax, vr.Column(vectorColumn - 1));
                            ops.MultiplyInPlace(ki + 1, remax, vr.Column(vectorColumn));
                            for (k = ki + 1; k < n; k++) {
                                vr[k, vectorColumn - 1] = 0.0e0;
                                vr[k, vectorColumn] = 0.0e0;
                            }
                        } else if (nb == 1) {
                            //
                            //              Version 1: back-transform each vector with GEMV, Q*x.
                            //
                            if (ki + 1 > 2) {
                                // Columns 0..ki-2 of vr are combined with the solved parts, and
                                // the results go into columns ki-1 and ki. The second call reads
                                // only columns 0..ki-2, so overwriting column ki-1 first does not
                                // disturb it. When ki == 1, there are no such columns, and the
                                // else branch only scales the two columns.
                                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n, ki + -1, 1.0e0, vr, work.From(iv * n), work[ki + iv * n - 1], vr.Column(ki - 1));
                                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n, ki + -1, 1.0e0, vr, work.From((iv + 1) * n), work[ki + (iv + 1) * n], vr.Column(ki));
                            } else {
                                ops.MultiplyInPlace(n, work[ki + iv * n - 1], vr.Column(ki - 1));
                                ops.MultiplyInPlace(n, work[ki + (iv + 1) * n], vr.Column(ki));
                            }
                            //
                            emax = 0.0e0;
                            for (k = 0; k < n; k++) {
                                emax = Math.Max(emax, Math.Abs(vr[k, ki - 1]) + Math.Abs(vrColumn[k]));
                            }
                            remax = 1.0e0 / emax;
                            ops.MultiplyInPlace(n, remax, vr.Column(ki - 1));
                            ops.MultiplyInPlace(n, remax, vr.Column(ki));
                        } else {
                            //
                            //              Version 2: back-transform block of vectors with GEMM.
                            //              Zero out below vector.
                            //
                            for (k = ki + 1; k < n; k++) {
                                work[k + iv * n] = 0.0e0;
                                work[k + (iv + 1) * n] = 0.0e0;
                            }
                            iscomplex[iv - 1] = -ip;
                            iscomplex[iv] = ip;
                            iv--;
                        }
                    }
                    //
                    //        Blocked version of back-transform.
                    //
                    if (nb > 1) {
                        //
                        //           For complex case, KI2 includes both vectors (KI-1 and KI).
                        //
                        if (ip == 0) {
                            // ki2 is the lowest t index among the vectors just stored. After a
                            // flush, the block lands in vr starting at that column.
                            ki2 = ki;
                        } else {
                            ki2 = ki - 1;
                        }
                        //
                        //           Columns IV:NB of work are valid vectors.
                        //           When the number of vectors stored reaches NB-1 or NB,
                        //           or if this was the last vector, do the GEMM.
                        //
                        if (iv < 2 || ki2 + 1 == 1) {
                            // A flush happens when iv < 2. Without it, the next decrement could
                            // leave a pair needing work column 0, which holds the norms. It also
                            // happens when ki2 == 0, because no vectors remain. The product goes
                            // into work columns nb+iv+1 onward.
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, n, nb - iv, ki2 + nb - iv, 1.0e0, vr, work.AsArray2DFrom((iv + 1) * n, n), 0.0e0, work.AsArray2DFrom((nb + iv + 1) * n, n));
                            //
                            //              Normalize vectors
                            //
                            for (k = iv; k < nb; k++) {
                                if (iscomplex[k] == 0) {
                                    //  real eigenvector
                                    ii = ops.AbsoluteMaxIndex(n, work.From((nb + k + 1) * n));
                                    remax = 1.0e0 / Math.Abs(work[ii + (nb + k + 1) * n]);
                                } else if (iscomplex[k] == 1) {
                                    //  first eigenvector of conjugate pair
                                    emax = 0.0e0;
                                    for (ii = 0; ii < n; ii++) {
                                        emax = Math.Max(emax, Math.Abs(work[ii + (nb + k + 1) * n]) + Math.Abs(work[ii + (nb + k + 2) * n]));
                                    }
                                    remax = 1.0e0 / emax;
                                }
                                //  second eigenvector of a conjugate pair reuses remax from the previous one
                                ops.MultiplyInPlace(n, remax, work.From((nb + k + 1) * n));
                            }
                            Z(Extreme.Mathematics.MatrixTriangle.Both, n, nb - iv, work.AsArray2DFrom((nb + iv + 1) * n, n), vr.From(0, ki2));
                            // iv returns to nb-1, so the next vector starts again at the top of
                            // the block.
                            iv = nb - 1;
                        } else {
                            iv--;
                        }
                    }
                    //
                    vectorColumn--;
                    if (ip != 0) {
                        vectorColumn--;
                    }
                }
            }
            //
            //     Left eigenvectors
            //
            if (leftv) {
                //
                //        IV is the index of the work column of the current vector.
                //        The blocked version starts at the beginning of the block and works up.
                //
                iv = 0;
                ip = 0;
                vectorColumn = 0;
                for (ki = 0; ki < n; ki++) {
                    Extreme.Collections.ArraySlice<double> tRow = t.Row(ki);
                    Extreme.Collections.Array1D<double> vlColumn = vl.Column(ki);
                    if (ip == 1) {
                        //  The previous iteration was the first of a conjugate pair,
                        //  so this one is the second of the pair and has already been handled.
                        ip = -1;
                        continue;
                    }
                    // Row n-1 cannot start a pair. ip = 1 marks rows ki and ki+1 as a 2-by-2 block
                    // handled in this iteration.
                    if (ki + 1 == n) {
                        ip = 0;
                    } else if (t[ki + 1, ki] == 0.0e0) {
                        ip = 0;
                    } else {
                        ip = 1;
                    }
                    //
                    if (somev) {
                        // Only select[ki] is checked: for a pair, ki is the first row, which
                        // carries the standardized flag.
                        if (!select[ki]) {
                            continue;
                        }
                    }
                    //
                    //        Compute the KI-th eigenvalue (WR,WI).
                    //
                    wr = t[ki, ki];
                    wi = 0.0e0;
                    if (ip != 0) {
                        wi = Math.Sqrt(Math.Abs(t[ki, ki + 1])) * Math.Sqrt(Math.Abs(t[ki + 1, ki]));
                    }
                    smin = Math.Max(ulp * (Math.Abs(wr) + Math.Abs(wi)), smlnum);
                    if (ip == 0) {
                        //
                        //           Real left eigenvector
                        //
                        work[ki + (iv + 1) * n] = 1.0e0;
                        //
                        //           Form right-hand side.
                        //
                        for (k = ki + 1; k < n; k++) {
                            work[k + (iv + 1) * n] = -tRow[k];
                        }
                        //
                        //           Solve transposed quasi-triangular system:
                        //           [ T(KI+1:N-1,KI+1:N-1) - WR ]**T * X = SCALE*WORK
                        //
                        vmax = 1.0e0;
                        // vmax is the largest solved magnitude so far, and vcrit = bignum / vmax.
                        // When a column norm work[j] exceeds vcrit, the dot product at row j could
                        // overflow, so the partial vector is first multiplied by 1/vmax and both
                        // values are reset.
                        vcrit = bignum;
                        //
                        jnxt = ki + 2;
                        // The rows go forward from ki+1. Example with ki = 0 and a block on rows 2
                        // and 3: j = 1 is 1-by-1 (jnxt becomes 3), j = 2 takes rows 2..3 (jnxt
                        // becomes 5), j = 3 is skipped, and j = 4 proceeds.
                        for (j = ki + 1; j < n; j++) {
                            if (j + 1 < jnxt) {
                                continue;
                            }
                            j1 = j + 1;
                            j2 = j + 1;
                            jnxt = j + 2;
                            if (j + 1 < n) {
                                if (t[j + 1, j] != 0.0e0) {
                                    j2 = j + 2;
                                    jnxt = j + 3;
                                }
                            }
                            if (j1 == j2) {
                                //
                                //                 1-by-1 diagonal block
                                //
                                //                 Scale if necessary to avoid overflow when forming
                                //                 the right-hand side.
                                //
                                if (work[j] > vcrit) {
                                    rec = 1.0e0 / vmax;
                                    ops.MultiplyInPlace(n - ki, rec, work.From(ki + (iv + 1) * n));
                                    vmax = 1.0e0;
                                    vcrit = bignum;
                                }
                                //
                                work[j + (iv + 1) * n] = work[j + (iv + 1) * n] - ops.DotProduct(j - ki - 1, t.ColumnFrom(ki + 1, j), work.From(ki + (iv + 1) * n + 1));
                                //
                                //                 Solve [ T(J,J) - WR ]**T * X = WORK
                                //
                                O(false, 1, 1, smin, 1.0e0, t.From(j, j), 1.0e0, 1.0e0, work.AsArray2DFrom(j + (iv + 1) * n, n), wr, 0.0e0, x, out scale, out xnorm, out ierr);
                                //
                                //                 Scale if necessary
                                //
                                if (scale != 1.0e0) {
                                    // Only rows ki..n-1 hold the vector, so n-ki entries are
                                    // rescaled.
                                    ops.MultiplyInPlace(n - ki, scale, work.From(ki + (iv + 1) * n));
                                }
                                work[j + (iv + 1) * n] = x[0, 0];
                                vmax = Math.Max(Math.Abs(work[j + (iv + 1) * n]), vmax);
                                // vcrit shrinks as the solution grows, so later columns trigger
                                // rescaling sooner.
                                vcrit = bignum / vmax;
                            } else {
                                //
                                //                 2-by-2 diagonal block
                                //
                                //                 Scale if necessary to avoid overflow when forming
                                //                 the right-hand side.
                                //
                                if (Math.Max(work[j], work[j + 1]) > vcrit) {
                                    rec = 1.0e0 / vmax;
                                    ops.MultiplyInPlace(n - ki, rec, work.From(ki + (iv + 1) * n));
                                    vmax = 1.0e0;
                                    vcrit = bignum;
                                }
                                //
                                work[j + (iv + 1) * n] = work[j + (iv + 1) * n] - ops.DotProduct(j - ki - 1, t.ColumnFrom(ki + 1, j), work.From(ki + (iv + 1) * n + 1));
                                work[j + (iv + 1) * n + 1] = work[j + (iv + 1) * n + 1] - ops.DotProduct(j - ki - 1, t.ColumnFrom(ki + 1, j + 1), work.From(ki + (iv + 1) * n + 1));
                                //
                                //                 Solve
                                //                 [ T(J,J)-WR   T(J,J+1)      ]**T * X = SCALE*( WORK1 )
                                //                 [ T(J+1,J)    T(J+1,J+1)-WR ]                ( WORK2 )
                                //
                                O(true, 2, 1, smin, 1.0e0, t.From(j, j), 1.0e0, 1.0e0, work.AsArray2DFrom(j + (iv + 1) * n, n), wr, 0.0e0, x, out scale, out xnorm, out ierr);
                                //
                                //                 Scale if necessary
                                //
                                if (scale != 1.0e0) {
                                    ops.MultiplyInPlace(n - ki, scale, work.From(ki + (iv + 1) * n));
                                }
                                work[j + (iv + 1) * n] = x[0, 0];
                                work[j + (iv + 1) * n + 1] = x[1, 0];
                                vmax = Math.Max(Math.Abs(work[j + (iv + 1) * n]), Math.Max(Math.Abs(work[j + (iv + 1) * n + 1]), vmax));
                                vcrit = bignum / vmax;
                            }
                        }
                        //
                        //           Copy the vector x or Q*x to VL and normalize.
                        //
                        if (!backtransform) {
                            //
                            //              No back-transform: copy x to VL and normalize.
                            //
                            ops.Copy(n - ki, work.From(ki + (iv + 1) * n), vl.ColumnFrom(ki, vectorColumn));
                            // AbsoluteMaxIndex counts from row ki, so ki is added back to get the
                            // row in vl. For example, an offset of 2 with ki = 3 points to row 5.
                            ii = ops.AbsoluteMaxIndex(n - ki, vl.ColumnFrom(ki, vectorColumn)) + ki;
                            remax = 1.0e0 / Math.Abs(vl[ii, vectorColumn]);
                            ops.MultiplyInPlace(n - ki, remax, vl.ColumnFrom(ki, vectorColumn));
                            Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(ki, 0.0e0, vl.Column(vectorColumn));
                        } else if (nb == 1) {
                            //
                            //              Version 1: back-transform each vector with GEMV, Q*x.
                            //
                            if (ki + 1 < n) {
                                // The result is vl[:,ki+1:n-1] * x[ki+1:] + x[ki] * vl[:,ki],
                                // written into column ki. Because ki increases, columns above ki
                                // still hold the incoming matrix.
                                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n, n - ki - 1, 1.0e0, vl.From(0, ki + 1), work.From(ki + (iv + 1) * n + 1), work[ki + (iv + 1) * n], vl.Column(ki));
                            }
                            ii = ops.AbsoluteMaxIndex(n, vl.Column(ki));
                            remax = 1.0e0 / Math.Abs(vl[ii, ki]);
                            ops.MultiplyInPlace(n, remax, vl.Column(ki));
                        } else {
                            //
                            //              Version 2: back-transform block of vectors with GEMM.
                            //              Zero out above vector.
                            //
                            Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue<double>(ki, 0.0e0, work.From((iv + 1) * n));
                            iscomplex[iv] = ip;
                        }
                    } else {
                        //
                        //           Complex left eigenvector.
                        //
                        //           Initial solve:
                        //           [ ( T(KI,KI)    T(KI,KI+1)  )**T - (WR - I* WI) ]*X = 0.
                        //           [ ( T(KI+1,KI) T(KI+1,KI+1) )                   ]
                        //
                        if (Math.Abs(t[ki, ki + 1]) >= Math.Abs(t[ki + 1, ki])) {
                            // The real part uses work column iv+1 and the imaginary part column
                            // iv+2, at rows ki and ki+1. The larger off-diagonal entry is again
                            // the divisor.
                            work[ki + (iv + 1) * n] = wi / t[ki, ki + 1];
                            work[ki + (iv + 2) * n + 1] = 1.0e0;
                        } else {
                            work[ki + (iv + 1) * n] = 1.0e0;
                            work[ki + (iv + 2) * n + 1] = -(wi / t[ki + 1, ki]);
                        }
                        work[ki + (iv + 1) * n + 1] = 0.0e0;
                        work[ki + (iv + 2) * n] = 0.0e0;
                        //
                        //           Form right-hand side.
                        //
                        for (k = ki + 2; k < n; k++) {
                            work[k + (iv + 1) * n] = -(work[ki + (iv + 1) * n] * tRow[k]);
                            work[k + (iv + 2) * n] = -(work[ki + (iv + 2) * n + 1] * t[ki + 1, k]);
                        }
                        //
                        //           Solve transposed quasi-triangular system:
                        //           [ T(KI+2:N-1,KI+2:N-1)**T - (WR-i*WI) ]*X = WORK1+i*WORK2
                        //
                        vmax = 1.0e0;
                        vcrit = bignum;
                        //
                        jnxt = ki + 3;
                        for (j = ki + 2; j < n; j++) {
                            if (j + 1 < jnxt) {
                                continue;
                            }
                            j1 = j + 1;
                            j2 = j + 1;
                            jnxt = j + 2;
                            if (j + 1 < n && t[j + 1, j] != 0.0e0) {
                                j2 = j + 2;
                                jnxt = j + 3;
                            }
                            if (j1 == j2) {
                                //
                                //                 1-by-1 diagonal block
                                //
                                //                 Scale if necessary to avoid overflow when
                                //                 forming the right-hand side elements.
                                //
                                if (work[j] > vcrit) {
                                    rec = 1.0e0 / vmax;
                                    ops.MultiplyInPlace(n - ki, rec, work.From(ki + (iv + 1) * n));
                                    ops.MultiplyInPlace(n - ki, rec, work.From(ki + (iv + 2) * n));
                                    vmax = 1.0e0;
                                    vcrit = bignum;
                                }
                                //
                                work[j + (iv + 1) * n] = work[j + (iv + 1) * n] - ops.DotProduct(j - ki - 2, t.ColumnFrom(ki + 2, j), work.From(ki + (iv + 1) * n + 2));
                                work[j + (iv + 2) * n] = work[j + (iv + 2) * n] - ops.DotProduct(j - ki - 2, t.ColumnFrom(ki + 2, j), work.From(ki + (iv + 2) * n + 2));
                                //
                                //                 Solve [ T(J,J)-(WR-i*WI) ]*(X11+i*X12)= WK+I*WK2
                                //
                                O(false, 1, 2, smin, 1.0e0, t.From(j, j), 1.0e0, 1.0e0, work.AsArray2DFrom(j + (iv + 1) * n, n), wr, -wi, x, out scale, out xnorm, out ierr);
                                //
                                //                 Scale if necessary
                                //
                                if (scale != 1.0e0) {
                                    ops.MultiplyInPlace(n - ki, scale, work.From(ki + (iv + 1) * n));
                                    ops.MultiplyInPlace(n - ki, scale, work.From(ki + (iv + 2) * n));
                                }
                                work[j + (iv + 1) * n] = x[0, 0];
                                work[j + (iv + 2) * n] = x[0, 1];
                                vmax = Math.Max(Math.Abs(work[j + (iv + 1) * n]), Math.Max(Math.Abs(work[j + (iv + 2) * n]), vmax));
                                vcrit = bignum / vmax;
                            } else {
                                //
                                //                 2-by-2 diagonal block
                                //
                                //                 Scale if necessary to avoid overflow when forming
                                //                 the right-hand side elements.
                                //
                                if (Math.Max(work[j], work[j + 1]) > vcrit) {
                                    rec = 1.0e0 / vmax;
                                    ops.MultiplyInPlace(n - ki, rec, work.From(ki + (iv + 1) * n));
                                    ops.MultiplyInPlace(n - ki, rec, work.From(ki + (iv + 2) * n));
                                    vmax = 1.0e0;
                                    vcrit = bignum;
                                }
                                //
                                work[j + (iv + 1) * n] = work[j + (iv + 1) * n] - ops.DotProduct(j - ki - 2, t.ColumnFrom(ki + 2, j), work.From(ki + (iv + 1) * n + 2));
                                work[j + (iv + 2) * n] = work[j + (iv + 2) * n] - ops.DotProduct(j - ki - 2, t.ColumnFrom(ki + 2, j), work.From(ki + (iv + 2) * n + 2));
                                work[j + (iv + 1) * n + 1] = work[j + (iv + 1) * n + 1] - ops.DotProduct(j - ki - 2, t.ColumnFrom(ki + 2, j + 1), work.From(ki + (iv + 1) * n + 2));
                                work[j + (iv + 2) * n + 1] = work[j + (iv + 2) * n + 1] - ops.DotProduct(j - ki - 2, t.ColumnFrom(ki + 2, j + 1), work.From(ki + (iv + 2) * n + 2));
                                //
                                //                 Solve 2-by-2 complex linear equation
                                //                 [ (T(j,j)   T(j,j+1)  )**T - (wr-i*wi)*I ]*X = SCALE*B
                                //                 [ (T(j+1,j) T(j+1,j+1))               ]
                                //
                                O(true, 2, 2, smin, 1.0e0, t.From(j, j), 1.0e0, 1.0e0, work.AsArray2DFrom(j + (iv + 1) * n, n), wr, -wi, x, out scale, out xnorm, out ierr);
                                //
                                //                 Scale if necessary
                                //
                                if (scale != 1.0e0) {
                                    ops.MultiplyInPlace(n - ki, scale, work.From(ki + (iv + 1) * n));
                                    ops.MultiplyInPlace(n - ki, scale, work.From(ki + (iv + 2) * n));
                                }
                                work[j + (iv + 1) * n] = x[0, 0];
                                work[j + (iv + 2) * n] = x[0, 1];
                                work[j + (iv + 1) * n + 1] = x[1, 0];
                                work[j + (iv + 2) * n + 1] = x[1, 1];
                                // vmax takes all four solved entries into account, so the next
                                // vcrit check bounds both parts.
                                vmax = Math.Max(Math.Abs(x[0, 0]), Math.Max(Math.Abs(x[0, 1]), Math.Max(Math.Abs(x[1, 0]), Math.Max(Math.Abs(x[1, 1]), vmax))));
                                vcrit = bignum / vmax;
                            }
                        }
                        //
                        //           Copy the vector x or Q*x to VL and normalize.
                        //
                        if (!backtransform) {
                            //
                            //              No back-transform: copy x to VL and normalize.
                            //
                            ops.Copy(n - ki, work.From(ki + (iv + 1) * n), vl.ColumnFrom(ki, vectorColumn));
                            // The real part goes to vectorColumn and the imaginary part to
                            // vectorColumn+1, both from row ki down.
                            ops.Copy(n - ki, work.From(ki + (iv + 2) * n), vl.ColumnFrom(ki, vectorColumn + 1));
                            //
                            emax = 0.0e0;
                            for (k = ki; k < n; k++) {
                                emax = Math.Max(emax, Math.Abs(vl[k, vectorColumn]) + Math.Abs(vl[k, vectorColumn + 1]));
                            }
                            remax = 1.0e0 / emax;
                            ops.MultiplyInPlace(n - ki, remax, vl.ColumnFrom(ki, vectorColumn));
                            ops.MultiplyInPlace(n - ki, remax, vl.ColumnFrom(ki, vectorColumn + 1));
                            for (k = 0; k < ki; k++) {
                                vl[k, vectorColumn] = 0.0e0;
                                vl[k, vectorColumn + 1] = 0.0e0;
                            }
                        } else if (nb == 1) {
                            //
                            //              Version 1: back-transform each vector with GEMV, Q*x.
                            //
                            if (ki + 1 < n - 1) {
                                // This path runs when columns ki+2..n-1 exist to combine. The
                                // second call reads only those columns, so updating column ki
                                // first is harmless. Otherwise the pair is at the bottom, and the
                                // two columns are only scaled.
                                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n, n - ki - 2, 1.0e0, vl.From(0, ki + 2), work.From(ki + (iv + 1) * n + 2), work[ki + (iv + 1) * n], vl.Column(ki));
                                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, n, n - ki - 2, 1.0e0, vl.From(0, ki + 2), work.From(ki + (iv + 2) * n + 2), work[ki + (iv + 2) * n + 1], vl.Column(ki + 1));
                            } else {
                                ops.MultiplyInPlace(n, work[ki + (iv + 1) * n], vl.Column(ki));
                                ops.MultiplyInPlace(n, work[ki + (iv + 2) * n + 1], vl.Column(ki + 1));
                            }
                            //
                            emax = 0.0e0;
                            for (k = 0; k < n; k++) {
                                // This is the same |re| + |im| normalization over all n rows as on
                                // the right side.
                                emax = Math.Max(emax, Math.Abs(vlColumn[k]) + Math.Abs(vl[k, ki + 1]));
                            }
                            remax = 1.0e0 / emax;
                            ops.MultiplyInPlace(n, remax, vl.Column(ki));
                            ops.MultiplyInPlace(n, remax, vl.Column(ki + 1));
                        } else {
                            //
                            //              Version 2: back-transform block of vectors with GEMM.
                            //              Zero out above vector.
                            //
                            for (k = 0; k < ki; k++) {
                                // The pair takes work columns iv+1 (tag 1) and iv+2 (tag -1). The
                                // extra increment accounts for the second column.
                                work[k + (iv + 1) * n] = 0.0e0;
                                work[k + (iv + 2) * n] = 0.0e0;
                            }
                            iscomplex[iv] = ip;
                            iscomplex[iv + 1] = -ip;
                            iv++;
                        }
                    }
                    //
                    //        Blocked version of back-transform.
                    //
                    if (nb > 1) {
                        //
                        //           For complex case, KI2 includes both vectors (KI and KI+1).
                        //
                        if (ip == 0) {
                            // ki2 is the highest t index among the vectors just stored.
                            ki2 = ki;
                        } else {
                            ki2 = ki + 1;
                        }
                        //
                        //           Columns 0:IV of work are valid vectors.
                        //           When the number of vectors stored reaches NB-1 or NB,
                        //           or if this was the last vector, do the GEMM.
                        //
                        if (iv + 1 >= nb - 1 || ki2 + 1 == n) {
                            // A flush happens when iv >= nb-2, since another pair might no longer
                            // fit, or when ki2 is the last row. The product goes into work columns
                            // nb+1 onward. vl is passed from column ki2-iv, which is the t index
                            // of the first vector held in this block.
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, n, iv + 1, n - ki2 + iv, 1.0e0, vl.From(0, ki2 - iv), work.AsArray2DFrom(ki2 - iv + n, n), 0.0e0, work.AsArray2DFrom((nb + 1) * n, n));
                            //
                            //              Normalize vectors
                            //
                            for (k = 0; k <= iv; k++) {
                                if (iscomplex[k] == 0) {
                                    //  real eigenvector
                                    ii = ops.AbsoluteMaxIndex(n, work.From((nb + k + 1) * n));
                                    remax = 1.0e0 / Math.Abs(work[ii + (nb + k + 1) * n]);
                                } else if (iscomplex[k] == 1) {
                                    //  first eigenvector of conjugate pair
                                    emax = 0.0e0;
                                    for (ii = 0; ii < n; ii++) {
                                        emax = Math.Max(emax, Math.Abs(work[ii + (nb + k + 1) * n]) + Math.Abs(work[ii + (nb + k + 2) * n]));
                                    }
                                    remax = 1.0e0 / emax;
                                }
                                //  second eigenvector of a conjugate pair reuses remax from the previous one
                                ops.MultiplyInPlace(n, remax, work.From((nb + k + 1) * n));
                            }
                            Z(Extreme.Mathematics.MatrixTriangle.Both, n, iv + 1, work.AsArray2DFrom((nb + 1) * n, n), vl.From(0, ki2 - iv));
                            // iv returns to 0, so the next block starts again at work column 1.
                            iv = 0;
                        } else {
                            iv++;
                        }
                    }
                    //
                    vectorColumn++;
                    if (ip != 0) {
                        vectorColumn++;
                    }
                }
            }
        }
    }
}
