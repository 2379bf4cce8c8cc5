/*
 * Computes complex triangular results: right and left eigenvectors of an upper triangular matrix,
 * reciprocal condition estimates for dense and band triangular matrices, dense and band triangular
 * solves that first check for a zero diagonal, and a product of a matrix with the reflectors of a
 * QR factorization. All five methods validate their arguments in parameter order. On the first bad
 * argument, a method stores the negated position in its int out parameter, passes the positive
 * position to ManagedLapack.ReportError, and returns. Both condition estimators run a loop in
 * which an O call sets kase; each nonzero kase triggers a triangular solve on the same work
 * vector, and the loop ends when kase comes back 0. The eigenvector method shifts the diagonal of
 * f in place for every eigenvector and restores it from a copy kept in the first e entries of n.
 */
using System;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
    internal partial class SKB
    {
        /// <summary>
        /// Computes some or all of the right and/or left eigenvectors of a complex upper triangular
        /// matrix T.
        ///
        /// Matrices of this type are produced by the Schur factorization of
        /// a complex general matrix:  A = Q*T*Q^H, as computed by ZHSEQR.
        ///
        /// The right eigenvector x and the left eigenvector y of T corresponding
        /// to an eigenvalue w are defined by:
        ///  T*x = w*x,     (y^H)*T = w*(y^H)
        ///
        /// If Q is specified, the right eigenvectors of A are [QX] and the left
        /// eigenvectors of A are [QY], where X and Y are the matrices of right and left eigenvectors
        /// of T, respectively.
        /// </summary>
        /// <remarks>
        /// The algorithm used in this program is basically backward (forward)
        /// substitution, with scaling to make the the code robust against
        /// possible overflow.
        ///
        /// Each eigenvector is normalized so that the element of largest
        /// magnitude has magnitude 1; here the magnitude of a complex number
        /// (x,y) is taken to be |x|+|y|.</remarks>
        public static void O(Extreme.Mathematics.MatrixOperationSide a, char b, Array1D<bool> c, int e, Array2D<Complex<double>> f, Array2D<Complex<double>> i, Array2D<Complex<double>> k, int l, out int m, Array1D<Complex<double>> n, int p, Array1D<double> q, int r, out int s)
        {
            // C# requires both out values to be assigned before any return. Below, m becomes the
            // number of eigenvector columns and s carries the argument-check result.
            m = 0;
            s = 0;

            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra;
            Complex<double> zero = Complex<double>.Zero;
            Complex<double> one = Complex<double>.One;
            bool allVectors = false;
            bool bothSides = false;
            bool leftVectors = false;
            bool workQuery = false;
            bool backTransform = false;
            bool rightVectors = false;
            bool selectedOnly = false;
            int maxIndex = 0;
            int index = 0;
            int j = 0;
            int vectorColumn = 0;
            int ki = 0;
            int iv = 0;
            int maxWork = 0;
            int blockSize = 0;
            double remax = 0;
            double bignum = 0;
            double unfl = 0;
            double smin = 0;
            double ulp = 0;
            double smlnum = 0;
            double scale = 0;
            int ldt = f.LeadingDimension;
            int ldvl = i.LeadingDimension;
            int ldvr = k.LeadingDimension;
            // cabs1 is the |Re|+|Im| magnitude from the remarks, and it is used for every
            // threshold and normalization here. For example, 3-4i gives 7 rather than the modulus
            // 5.
            Func<Complex<double>, double> cabs1 = value => Math.Abs(value.Re) + Math.Abs(value.Im);

            // Side Left is how a request for both sides arrives as well: the right vectors are computed too when k can hold them.
            bothSides = a == Extreme.Mathematics.MatrixOperationSide.Left && k.Values != null && k.LeadingDimension >= Math.Max(1, e);
            rightVectors = a == Extreme.Mathematics.MatrixOperationSide.Right || bothSides;
            leftVectors = a == Extreme.Mathematics.MatrixOperationSide.Left || bothSides;
            // b selects the mode: 'A' writes all eigenvectors of T, 'B' multiplies them into the
            // matrices passed in i and k in place, and 'S' writes only those flagged in c. Any
            // other value fails the check with s = -2.
            allVectors = b == 'A';
            backTransform = b == 'B';
            selectedOnly = b == 'S';
            // In selected mode, m counts the true flags in c, so c = {true,false,true} gives m =
            // 2. Otherwise every eigenvector is produced and m = e. m is later checked against the
            // column capacity l.
            if (selectedOnly)
            {
                m = 0;
                for (j = 0; j < e; j++)
                {
                    if (c[j])
                    {
                        m++;
                    }
                }
            }
            else
            {
                m = e;
            }

            s = 0;
            int ispec = 1;
            string routineName = "ZTREVC";
            char sideCode = Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(a);
            blockSize = AB(ispec, routineName, sideCode.ToString() + b.ToString(), e, -1, -1, -1);
            // The work size reported in n[0] is e + 2*e*blockSize, e.g. e = 10 and a blockSize of
            // 32 from AB give 650, and q[0] reports e. Both are written before validation, so a
            // query call still receives them.
            maxWork = e + 2 * e * blockSize;
            n[0] = new Complex<double>(maxWork);
            q[0] = e;

            // A -1 in either length p or r marks a size query. The two length checks are skipped,
            // and the method returns right after validation having changed only n[0], q[0], m and
            // s.
            workQuery = p == -1 || r == -1;
            // Checks stop at the first failure, so only one error position is ever reported.
            if (!rightVectors && !leftVectors)
            {
                s = -1;
            }
            else if (!allVectors && !backTransform && !selectedOnly)
            {
                s = -2;
            }
            else if (e < 0)
            {
                s = -4;
            }
            else if (ldt < Math.Max(1, e))
            {
                s = -6;
            }
            else if (ldvl < 1 || leftVectors && ldvl < e)
            {
                s = -8;
            }
            else if (ldvr < 1 || rightVectors && ldvr < e)
            {
                s = -10;
            }
            else if (l < m)
            {
                s = -11;
            }
            else if (p < Math.Max(1, 2 * e) && !workQuery)
            {
                s = -14;
            }
            else if (r < Math.Max(1, e) && !workQuery)
            {
                s = -16;
            }

            if (s != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("ZTREVC3", -s);
                return;
            }

            if (workQuery)
            {
                return;
            }

            // With e = 0 there is nothing to compute, and m is already 0.
            if (e == 0)
            {
                return;
            }

            // The blocked back-transform is used only when p has room for a block of 8, that is e
            // + 16*e entries. The block size is then the most that fits, capped at 128. For
            // example, e = 100 with p = 20100 gives (20100-100)/200 = 100, while p = 1000 is too
            // small and falls back to one column at a time.
            if (backTransform && p >= e + 2 * e * 8)
            {
                blockSize = (p - e) / (2 * e);
                blockSize = Math.Min(blockSize, 128);
                // From here n is treated as an e-row array: column 0 holds the saved diagonal,
                // columns 1..blockSize hold the solutions being gathered, and columns
                // blockSize+1..2*blockSize hold their back-transformed products.
                O(MatrixTriangle.Both, e, 2 * blockSize + 1, zero, zero, n.AsArray2DFrom(0, e));
            }
            else
            {
                blockSize = 1;
            }

            unfl = O("Safe minimum");
            bignum = 1.0 / unfl;
            O(ref unfl, ref bignum);
            ulp = O("Precision");
            // smlnum scales unfl by e/ulp. It is the floor for smin below, so no perturbed
            // diagonal entry is ever set under it.
            smlnum = unfl * (e / ulp);

            // The diagonal of T is saved in n[0..e-1] because each eigenvector pass shifts the
            // diagonal of f in place. The restore loops read this copy, so nothing else may write
            // this region of n.
            for (j = 0; j < e; j++)
            {
                n[j] = f[j, j];
            }

            // q[j] holds the norm of the j entries above the diagonal in column j; column 0 has
            // none, so q[0] = 0. The same q is passed to every triangular solve below.
            q[0] = 0.0;
            for (j = 1; j < e; j++)
            {
                q[j] = ops.RealOneNorm(j, f.Column(j));
            }

            if (rightVectors)
            {
                #region Compute right eigenvector

                // Right eigenvectors are found from the last column back. iv counts down from
                // blockSize through the work columns, and vectorColumn counts down from m-1, so
                // selected vectors land in k in eigenvalue order.
                iv = blockSize;
                vectorColumn = m - 1;
                ki = e - 1;

                for (; ki >= 0; ki--)
                {
                    Array1D<Complex<double>> column = f.Column(ki);
                    if (selectedOnly)
                    {
                        if (!c[ki])
                        {
                            continue;
                        }
                    }

                    // smin is the smallest diagonal magnitude allowed in the shifted system: ulp
                    // relative to the eigenvalue T(ki,ki), but never below smlnum.
                    smin = Math.Max(ulp * cabs1(f[ki, ki]), smlnum);
                    // The eigenvector's entry ki is fixed at 1, so the entries above it form a
                    // right-hand side of minus column ki of T. Entries below ki are zero because T
                    // is upper triangular.
                    n[ki + iv * e] = one;
                    for (index = 0; index < ki; index++)
                    {
                        n[index + iv * e] = -column[index];
                    }

                    for (index = 0; index < ki; index++)
                    {
                        // Each leading diagonal entry is shifted by the eigenvalue T(ki,ki). An
                        // entry whose cabs1 falls below smin, such as the exact zero left by a
                        // repeated eigenvalue, is replaced by the real value smin.
                        f[index, index] -= column[ki];
                        if (cabs1(f[index, index]) < smin)
                        {
                            f[index, index] = new Complex<double>(smin);
                        }
                    }

                    // Only ki > 0 leaves a system of ki rows to pass to O; for ki = 0 the vector
                    // is just the unit entry. The scale O returns replaces the fixed 1 at entry
                    // ki.
                    if (ki + 1 > 1)
                    {
                        O(MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal,
                            Extreme.Mathematics.MatrixNorm.OneNorm, ki, f, n.From(iv * e), out scale, q, out s);
                        n[ki + iv * e] = new Complex<double>(scale);
                    }

                    // Without back-transform, the ki+1 leading entries go to column vectorColumn
                    // of k and are multiplied by the reciprocal cabs1 of the entry
                    // AbsoluteMaxIndex picks. The rows below ki are then zeroed.
                    if (!backTransform)
                    {
                        ops.Copy(ki + 1, n.From(iv * e), k.Column(vectorColumn));
                        maxIndex = ops.AbsoluteMaxIndex(ki + 1, k.Column(vectorColumn));
                        remax = 1 / cabs1(k[maxIndex, vectorColumn]);
                        ops.MultiplyInPlace(ki + 1, remax, k.Column(vectorColumn));
                        Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue(e - ki - 1, zero, k.ColumnFrom(ki + 1, vectorColumn));
                        index = e;
                    }
                    else if (blockSize == 1)
                    {
                        // Column ki of k becomes k(:,0:ki-1)*x + scale*k(:,ki). Because ki runs
                        // downward, columns 0..ki-1 still hold their input values when they are
                        // read here.
                        if (ki + 1 > 1)
                        {
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, e, ki, one, k,
                                n.From(iv * e), new Complex<double>(scale), k.Column(ki));
                        }

                        // The transformed column is normalized over all e rows, since the
                        // back-transform fills every row.
                        maxIndex = ops.AbsoluteMaxIndex(e, k.Column(ki));
                        remax = 1 / cabs1(k[maxIndex, ki]);
                        ops.MultiplyInPlace(e, remax, k.Column(ki));
                    }
                    else
                    {
                        // In the blocked path, the rows below ki in work column iv are zeroed so
                        // the columns multiply as one block. Products are formed only when the
                        // block is full (iv is 1) or the last eigenvector (ki = 0) is done;
                        // otherwise iv moves one column left.
                        Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue(e - ki - 1, zero, n.From(ki + 1 + iv * e));
                        index = e;
                        if (iv == 1 || ki + 1 == 1)
                        {
                            // The inner dimension ki+blockSize-iv+1 covers the rows of the oldest
                            // vector in the block. Example: with blockSize 4, vectors ki = 9,8,7,6
                            // fill iv = 4,3,2,1. At ki = 6 the count is 6+4-1+1 = 10, the rows of
                            // the ki = 9 vector, and the products land in work columns
                            // blockSize+iv onward.
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None,
                                e, blockSize - iv + 1, ki + blockSize - iv + 1, one, k, n.AsArray2DFrom(iv * e, e), zero,
                                n.AsArray2DFrom((blockSize + iv) * e, e));
                            // Each product column is divided by its largest cabs1 entry before
                            // being passed on.
                            index = iv - 1;
                            for (; index < blockSize; index++)
                            {
                                maxIndex = ops.AbsoluteMaxIndex(e, n.From((blockSize + index + 1) * e));
                                remax = 1 / cabs1(n[maxIndex + (blockSize + index + 1) * e]);
                                ops.MultiplyInPlace(e, remax, n.From((blockSize + index + 1) * e));
                            }

                            // O receives the blockSize-iv+1 normalized products and k from column
                            // ki, the leftmost column of this block. Columns left of ki still hold
                            // input needed by later blocks.
                            O(MatrixTriangle.Both, e, blockSize - iv + 1, n.AsArray2DFrom((blockSize + iv) * e, e), k.From(0, ki));
                            // The block is restarted from the rightmost work column.
                            iv = blockSize;
                        }
                        else
                        {
                            iv--;
                        }
                    }

                    // The shifted entries 0..ki-1 are restored from the copy in n before the next
                    // eigenvalue is processed.
                    index = 0;
                    for (; index < ki; index++)
                    {
                        f[index, index] = n[index];
                    }

                    vectorColumn--;
                }

                #endregion
            }

            if (leftVectors)
            {
                #region Compute left eigenvector

                // Left eigenvectors run from the first column forward, with iv counting up from 1
                // and vectorColumn counting up from 0.
                iv = 1;
                vectorColumn = 0;
                ki = 0;
                for (; ki < e; ki++)
                {
                    ArraySlice<Complex<double>> rowK = f.Row(ki);
                    Array1D<Complex<double>> columnK = f.Column(ki);
                    if (selectedOnly)
                    {
                        if (!c[ki])
                        {
                            continue;
                        }
                    }

                    // Entry ki is fixed at 1, and the entries after it take minus the conjugate of
                    // row ki of T. This is the right-hand side for the conjugate transpose of the
                    // trailing shifted block.
                    smin = Math.Max(ulp * cabs1(f[ki, ki]), smlnum);
                    n[ki + iv * e] = one;
                    for (index = ki + 1; index < e; index++)
                    {
                        n[index + iv * e] = -Complex<double>.Conjugate(rowK[index]);
                    }
                    for (index = ki + 1; index < e; index++)
                    {
                        // The trailing diagonal, rows after ki, is shifted and floored at smin in
                        // the same way as for right vectors.
                        f[index, index] -= columnK[ki];
                        if (cabs1(f[index, index]) < smin)
                        {
                            f[index, index] = new Complex<double>(smin);
                        }
                    }
                    // A system exists only when ki is not the last index. The call covers the
                    // e-ki-1 trailing rows, and its scale replaces the fixed 1.
                    if (ki + 1 < e)
                    {
                        O(MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal,
                            Extreme.Mathematics.MatrixNorm.OneNorm, e - ki - 1, f.From(ki + 1, ki + 1), n.From(ki + iv * e + 1), out scale,
                            q, out s);
                        n[ki + iv * e] = new Complex<double>(scale);
                    }

                    if (!backTransform)
                    {
                        // Rows ki..e-1 are copied into column vectorColumn of i and normalized,
                        // then rows 0..ki-1 are zeroed. AbsoluteMaxIndex searches from row ki, so
                        // ki is added back to get a row index of i.
                        ops.Copy(e - ki, n.From(ki + iv * e), i.ColumnFrom(ki, vectorColumn));
                        maxIndex = ops.AbsoluteMaxIndex(e - ki, i.ColumnFrom(ki, vectorColumn)) + ki;
                        remax = 1 / cabs1(i[maxIndex, vectorColumn]);
                        ops.MultiplyInPlace(e - ki, remax, i.ColumnFrom(ki, vectorColumn));
                        Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue(ki, zero, i.Column(vectorColumn));
                        index = ki;
                    }
                    else if (blockSize == 1)
                    {
                        // Column ki of i becomes i(:,ki+1:e-1)*x + scale*i(:,ki). The ascending
                        // order keeps the columns right of ki unchanged until they are read.
                        if (ki + 1 < e)
                        {
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, e, e - ki - 1, one, i.From(0, ki + 1),
                                n.From(ki + iv * e + 1), new Complex<double>(scale), i.Column(ki));
                        }

                        maxIndex = ops.AbsoluteMaxIndex(e, i.Column(ki));
                        remax = 1 / cabs1(i[maxIndex, ki]);
                        ops.MultiplyInPlace(e, remax, i.Column(ki));
                    }
                    else
                    {
                        // The first ki entries of work column iv are zeroed. Products are formed
                        // when the block is full (iv == blockSize) or after the last eigenvalue.
                        Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue(ki, zero, n.From(iv * e));
                        index = ki;
                        if (iv == blockSize || ki + 1 == e)
                        {
                            // The block's first vector belongs to column ki-iv+1, and its nonzeros
                            // run from that row to e-1, which gives the inner dimension e-ki+iv-1.
                            // Example: with blockSize 4, ki = 0..3 reaches iv = 4 at ki = 3, so i
                            // from column 0 multiplies all e rows of work columns 1..4. The offset
                            // ki-iv+e+1 is work column 1 at row ki-iv+1.
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None,
                                e, iv, e - ki + iv - 1, 1.0, i.From(0, ki - iv + 1), n.AsArray2DFrom(ki - iv + e + 1, e), zero,
                                n.AsArray2DFrom((blockSize + 1) * e, e));
                            index = 0;
                            for (; index < iv; index++)
                            {
                                maxIndex = ops.AbsoluteMaxIndex(e, n.From((blockSize + index + 1) * e));
                                remax = 1 / cabs1(n[maxIndex + (blockSize + index + 1) * e]);
                                ops.MultiplyInPlace(e, remax, n.From((blockSize + index + 1) * e));
                            }

                            // O receives the iv normalized products and i from column ki-iv+1.
                            // Columns after ki still hold input needed by later blocks.
                            O(MatrixTriangle.Both, e, iv, n.AsArray2DFrom((blockSize + 1) * e, e), i.From(0, ki - iv + 1));
                            iv = 1;
                        }
                        else
                        {
                            iv++;
                        }
                    }

                    // The trailing diagonal entries are restored from the copy saved in n.
                    index = ki + 1;
                    for (; index < e; index++)
                    {
                        f[index, index] = n[index];
                    }

                    vectorColumn++;
                }

                #endregion
            }
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a complex triangular matrix,
        /// in either the 1-norm or the infinity-norm.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixNorm a, MatrixTriangle b, MatrixDiagonal c, int e,
            Array2D<Complex<double>> f, out double i, Array1D<Complex<double>> k, Array1D<double> l, out int m)
        {
            i = 0.0;
            m = 0;

            bool nonUnit = false;
            bool oneNorm = false;
            bool upper = false;

            Extreme.Mathematics.MatrixNorm normin = Extreme.Mathematics.MatrixNorm.OneNorm;
            int maxIndex = 0;
            int kase = 0;
            int kase1 = 0;
            double ainvnm = 0;
            double anorm = 0;
            double scale = 0;
            double xnorm = 0;
            double smlnum = 0;
            Array1D<int> isave = new Array1D<int>(3);
            int lda = f.LeadingDimension;
            Func<Complex<double>, double> cabs1 = value => Math.Abs(value.Re) + Math.Abs(value.Im);

            m = 0;
            upper = b == MatrixTriangle.Upper;
            oneNorm = a == Extreme.Mathematics.MatrixNorm.OneNorm || a == Extreme.Mathematics.MatrixNorm.OneNorm;
            nonUnit = c == MatrixDiagonal.NonUnitDiagonal;
            if (!oneNorm && a != Extreme.Mathematics.MatrixNorm.InfinityNorm)
            {
                m = -1;
            }
            else if (!upper && b != MatrixTriangle.Lower)
            {
                m = -2;
            }
            else if (!nonUnit && c != MatrixDiagonal.UnitDiagonal)
            {
                m = -3;
            }
            else if (e < 0)
            {
                m = -4;
            }
            else if (lda < Math.Max(1, e))
            {
                m = -6;
            }

            if (m != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("ZTRCON", -m);
                return;
            }

            // An empty matrix counts as perfectly conditioned, so the result is 1.
            if (e == 0)
            {
                i = 1.0;
                return;
            }

            // The result stays 0 unless the loop below ends with a nonzero estimate. A nonpositive
            // anorm from O also leaves it at 0.
            i = 0.0;

            // smlnum grows with e and bounds how small scale may become relative to the largest
            // work entry.
            smlnum = O("Safe minimum") * Math.Max(1, e);

            anorm = O(a, b, c, e, e, f, l);
            if (anorm > 0.0)
            {
                ainvnm = 0.0;
                normin = Extreme.Mathematics.MatrixNorm.OneNorm;
                // kase1 picks which kase value gets the non-transposed solve: 1 for the one-norm,
                // 2 for the infinity-norm. The other value gets the conjugate-transposed solve.
                if (oneNorm)
                {
                    kase1 = 1;
                }
                else
                {
                    kase1 = 2;
                }
                kase = 0;
                for (; ; )
                {
                    // O receives the second half of k (from entry e) and the first half, plus
                    // ainvnm, kase and isave, which are the same objects on every round. k
                    // therefore needs 2e entries, and a kase of 0 ends the loop.
                    O(e, k.From(e), k, ref ainvnm, ref kase, isave);
                    if (kase == 0)
                    {
                        break;
                    }

                    if (kase == kase1)
                    {
                        O(b, Extreme.Mathematics.TransposeOperation.None, c, normin, e, f, k, out scale, l, out m);
                    }
                    else
                    {
                        O(b, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, c, normin, e, f, k, out scale, l, out m);
                    }

                    normin = Extreme.Mathematics.MatrixNorm.OneNorm;
                    // When a solve returns a scale other than 1, the largest cabs1 entry of k is
                    // checked. A scale below xnorm*smlnum, or a zero scale, ends the method with
                    // the result still 0; otherwise O receives e, scale and k before the next
                    // round.
                    if (scale != 1.0)
                    {
                        maxIndex = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra.AbsoluteMaxIndex(e, k);
                        xnorm = cabs1(k[maxIndex]);
                        if (scale < xnorm * smlnum)
                        {
                            return;
                        }
                        if (scale == 0.0)
                        {
                            return;
                        }
                        O(e, scale, k);
                    }
                }
                if (ainvnm != 0.0)
                {
                    // The reciprocal condition number is (1/anorm)/ainvnm; for example, anorm = 4
                    // and ainvnm = 0.5 give 0.5.
                    i = 1.0 / anorm / ainvnm;
                }
            }
        }

        /// <summary>
        /// Solves a triangular system of equations with multiple right-hand sides,
        /// A*X = B, A^T*X = B or A^H*X = B, after checking the matrix for singularity.
        /// </summary>
        public static void O(MatrixTriangle a, Extreme.Mathematics.TransposeOperation b, MatrixDiagonal c, int e, int f,
            Array2D<Complex<double>> i, Array2D<Complex<double>> k, out int l)
        {
            l = 0;
            Complex<double> zero = Complex<double>.Zero;
            Complex<double> one = Complex<double>.One;
            bool nonUnit = false;
            int lda = i.LeadingDimension;
            int ldb = k.LeadingDimension;

            l = 0;
            nonUnit = c == MatrixDiagonal.NonUnitDiagonal;
            if (a != MatrixTriangle.Upper && a != MatrixTriangle.Lower)
            {
                l = -1;
            }
            else if (b != Extreme.Mathematics.TransposeOperation.None && b != Extreme.Mathematics.TransposeOperation.Transpose
                && b != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
            {
                l = -2;
            }
            else if (!nonUnit && c != MatrixDiagonal.UnitDiagonal)
            {
                l = -3;
            }
            else if (e < 0)
            {
                l = -4;
            }
            else if (f < 0)
            {
                l = -5;
            }
            else if (lda < Math.Max(1, e))
            {
                l = -7;
            }
            else if (ldb < Math.Max(1, e))
            {
                l = -9;
            }

            if (l != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("ZTRTRS", -l);
                return;
            }

            if (e == 0)
            {
                return;
            }

            // A zero on the diagonal makes the system singular. The method then returns with l set
            // to the 1-based position of the first such entry (a zero third diagonal gives l = 3),
            // and k is unchanged. A unit diagonal skips this check.
            if (nonUnit)
            {
                for (l = 1; l <= e; l++)
                {
                    if (i[l - 1, l - 1] == zero)
                    {
                        return;
                    }
                }
            }

            // l is reset because the loop left it at e+1. The solve then overwrites k with X using
            // the multiplier one.
            l = 0;
            Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left,
                a, b, c, e, f, one, i, k);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a complex triangular band matrix,
        /// in either the 1-norm or the infinity-norm.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixNorm a, MatrixTriangle b, MatrixDiagonal c, int e, int f,
            Array2D<Complex<double>> i, out double k, Array1D<Complex<double>> l, Array1D<double> m, out int n)
        {
            k = 0.0;
            n = 0;

            bool nonUnit = false;
            bool oneNorm = false;
            bool upper = false;

            Extreme.Mathematics.MatrixNorm normin = Extreme.Mathematics.MatrixNorm.OneNorm;
            int maxIndex = 0;
            int kase = 0;
            int kase1 = 0;
            double ainvnm = 0;
            double anorm = 0;
            double scale = 0;
            double smlnum = 0;
            double xnorm = 0;
            Array1D<int> isave = new Array1D<int>(3);
            int ldab = i.LeadingDimension;
            Func<Complex<double>, double> cabs1 = value => Math.Abs(value.Re) + Math.Abs(value.Im);

            n = 0;
            upper = b == MatrixTriangle.Upper;
            oneNorm = a == Extreme.Mathematics.MatrixNorm.OneNorm || a == Extreme.Mathematics.MatrixNorm.OneNorm;
            nonUnit = c == MatrixDiagonal.NonUnitDiagonal;
            if (!oneNorm && a != Extreme.Mathematics.MatrixNorm.InfinityNorm)
            {
                n = -1;
            }
            else if (!upper && b != MatrixTriangle.Lower)
            {
                n = -2;
            }
            else if (!nonUnit && c != MatrixDiagonal.UnitDiagonal)
            {
                n = -3;
            }
            else if (e < 0)
            {
                n = -4;
            }
            else if (f < 0)
            {
                n = -5;
            }
            else if (ldab < f + 1)
            {
                n = -7;
            }

            if (n != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("ZTBCON", -n);
                return;
            }

            if (e == 0)
            {
                k = 1.0;
                return;
            }

            k = 0.0;

            smlnum = O("Safe minimum") * Math.Max(e, 1);

            // anorm comes from Z. The estimate then proceeds as in the dense triangular case, with
            // each band solve given f and the band array i.
            anorm = Z(a, b, c, e, f, i, m);
            if (anorm > 0.0)
            {
                ainvnm = 0.0;
                normin = Extreme.Mathematics.MatrixNorm.OneNorm;
                if (oneNorm)
                {
                    kase1 = 1;
                }
                else
                {
                    kase1 = 2;
                }
                kase = 0;
                for (; ; )
                {
                    O(e, l.From(e), l, ref ainvnm, ref kase, isave);
                    if (kase == 0)
                    {
                        break;
                    }

                    if (kase == kase1)
                    {
                        O(b, Extreme.Mathematics.TransposeOperation.None, c, normin, e, f, i, l, out scale, m, out n);
                    }
                    else
                    {
                        O(b, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, c, normin, e, f, i, l, out scale, m, out n);
                    }

                    normin = Extreme.Mathematics.MatrixNorm.OneNorm;
                    if (scale != 1.0)
                    {
                        maxIndex = Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra.AbsoluteMaxIndex(e, l);
                        xnorm = cabs1(l[maxIndex]);
                        // Either a scale too small against the largest work entry or a zero scale
                        // ends the method with the result still 0.
                        if (scale < xnorm * smlnum || scale == 0.0)
                        {
                            return;
                        }
                        O(e, scale, l);
                    }
                }
                if (ainvnm != 0.0)
                {
                    // As in the dense case, the result is (1/anorm)/ainvnm.
                    k = 1.0 / anorm / ainvnm;
                }
            }
        }

        /// <summary>
        /// Solves a triangular band system of equations with multiple right-hand sides,
        /// A*X = B, A^T*X = B or A^H*X = B, after checking the matrix for singularity.
        /// </summary>
        public static void O(MatrixTriangle a, Extreme.Mathematics.TransposeOperation b, MatrixDiagonal c, int e, int f, int i,
            Array2D<Complex<double>> k, Array2D<Complex<double>> l, out int m)
        {
            m = 0;
            Complex<double> zero = Complex<double>.Zero;
            bool nonUnit = false;
            bool upper = false;
            int column = 0;
            int ldab = k.LeadingDimension;
            int ldb = l.LeadingDimension;

            m = 0;
            nonUnit = c == MatrixDiagonal.NonUnitDiagonal;
            upper = a == MatrixTriangle.Upper;
            if (!upper && a != MatrixTriangle.Lower)
            {
                m = -1;
            }
            else if (b != Extreme.Mathematics.TransposeOperation.None && b != Extreme.Mathematics.TransposeOperation.Transpose
                && b != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
            {
                m = -2;
            }
            else if (!nonUnit && c != MatrixDiagonal.UnitDiagonal)
            {
                m = -3;
            }
            else if (e < 0)
            {
                m = -4;
            }
            else if (f < 0)
            {
                m = -5;
            }
            else if (i < 0)
            {
                m = -6;
            }
            else if (ldab < f + 1)
            {
                m = -8;
            }
            else if (ldb < Math.Max(1, e))
            {
                m = -10;
            }

            if (m != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("ZTBTRS", -m);
                return;
            }

            if (e == 0)
            {
                return;
            }

            // In band storage the diagonal is row f for an upper matrix, below the f
            // superdiagonals, and row 0 for a lower one. The first zero found returns with m set
            // to its 1-based column, so a zero in column 2 gives m = 2, and l is left unsolved.
            if (nonUnit)
            {
                if (upper)
                {
                    for (m = 1; m <= e; m++)
                    {
                        if (k[f, m - 1] == zero)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    for (m = 1; m <= e; m++)
                    {
                        if (k[0, m - 1] == zero)
                        {
                            return;
                        }
                    }
                }
            }

            // m is reset from e+1. Each of the i right-hand-side columns of l is then solved in
            // place on its own.
            m = 0;
            for (column = 0; column < i; column++)
            {
                Extreme.Mathematics.CoreImplementations<double>.LinearAlgebra.BandTriangularSolveInPlace(a, b, c, e, f, k, l.Column(column));
            }
        }

        /// <summary>
        /// Multiplies a general matrix by the unitary matrix Q from a QR factorization,
        /// Q*C, Q^H*C, C*Q or C*Q^H, one elementary reflector at a time.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixOperationSide a, Extreme.Mathematics.TransposeOperation b, int c, int e, int f,
            Array2D<Complex<double>> i, Array1D<Complex<double>> k, Array2D<Complex<double>> l, Array1D<Complex<double>> m, out int n)
        {
            n = 0;
            Complex<double> one = Complex<double>.One;
            bool left = false;
            bool noTranspose = false;
            int reflector = 0;
            int first = 0;
            int last = 0;
            int step = 0;
            int rowOffset = 0;
            int columnOffset = 0;
            int rows = 0;
            int columns = 0;
            int orderQ = 0;
            Complex<double> diagonal = Complex<double>.Zero;
            Complex<double> tau = Complex<double>.Zero;
            int lda = i.LeadingDimension;
            int ldc = l.LeadingDimension;

            n = 0;
            left = a == Extreme.Mathematics.MatrixOperationSide.Left;
            noTranspose = b == Extreme.Mathematics.TransposeOperation.None;
            // Q has order c when applied from the left (the c rows of C) and order e from the
            // right (the e columns). f, the number of reflectors, may not exceed this order.
            if (left)
            {
                orderQ = c;
            }
            else
            {
                orderQ = e;
            }

            if (!left && a != Extreme.Mathematics.MatrixOperationSide.Right)
            {
                n = -1;
            }
            else if (!noTranspose && b != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
            {
                n = -2;
            }
            else if (c < 0)
            {
                n = -3;
            }
            else if (e < 0)
            {
                n = -4;
            }
            else if (f < 0 || f > orderQ)
            {
                n = -5;
            }
            else if (lda < Math.Max(1, orderQ))
            {
                n = -7;
            }
            else if (ldc < Math.Max(1, c))
            {
                n = -10;
            }

            if (n != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("ZUNM2R", -n);
                return;
            }

            // If any dimension is zero the product is trivial and C is left as it is.
            if (c == 0 || e == 0 || f == 0)
            {
                return;
            }

            // Reflectors are applied in increasing order for Q^H from the left or Q from the
            // right, and in decreasing order otherwise, because Q is the product H(1)...H(f) and
            // reversing it gives Q^H. With f = 3, the forward order visits reflectors 0,1,2 and
            // the backward order visits 2,1,0.
            if (left && !noTranspose || !left && noTranspose)
            {
                first = 1;
                last = f;
                step = 1;
            }
            else
            {
                first = f;
                last = 1;
                step = -1;
            }

            // From the left, each reflector touches all e columns and rows reflector..c-1. From
            // the right, it touches all c rows and columns reflector..e-1. The fixed extent is set
            // once here and the moving one inside the loop.
            if (left)
            {
                columns = e;
                columnOffset = 0;
            }
            else
            {
                rows = c;
                rowOffset = 0;
            }

            for (reflector = first - 1; step > 0 ? reflector <= last - 1 : reflector >= last - 1; reflector += step)
            {
                if (left)
                {
                    rows = c - reflector;
                    rowOffset = reflector;
                }
                else
                {
                    columns = e - reflector;
                    columnOffset = reflector;
                }

                // Applying H^H instead of H needs only the conjugate of tau, since H = I -
                // tau*v*v^H.
                if (noTranspose)
                {
                    tau = k[reflector];
                }
                else
                {
                    tau = Complex<double>.Conjugate(k[reflector]);
                }

                // The reflector vector is stored in column reflector of i from the diagonal down,
                // with its leading element taken as 1. The diagonal is set to 1 for the call and
                // then restored, so i is left unchanged.
                diagonal = i[reflector, reflector];
                i[reflector, reflector] = one;
                O(a, rows, columns, i.ColumnFrom(reflector, reflector), tau, l.From(rowOffset, columnOffset), m);
                i[reflector, reflector] = diagonal;
            }
        }
    }
    
}
