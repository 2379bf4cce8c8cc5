using System;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
    internal partial class FUB
    {
        /// <summary>
        /// CTREVC3: computes some or all of the right and/or left eigenvectors of a complex upper triangular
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
        public static void O(Extreme.Mathematics.MatrixOperationSide a, char b, Array1D<bool> c, int e, Array2D<Complex<float>> f, Array2D<Complex<float>> i, Array2D<Complex<float>> k, int l, out int m, Array1D<Complex<float>> n, int p, Array1D<float> q, int r, out int s)
        {
            m = 0;
            s = 0;

            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<float> ops = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            Complex<float> zero = Complex<float>.Zero;
            Complex<float> one = Complex<float>.One;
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
            float remax = 0;
            float bignum = 0;
            float unfl = 0;
            float smin = 0;
            float ulp = 0;
            float smlnum = 0;
            float scale = 0;
            int ldt = f.LeadingDimension;
            int ldvl = i.LeadingDimension;
            int ldvr = k.LeadingDimension;
            Func<Complex<float>, float> cabs1 = value => Math.Abs(value.Re) + Math.Abs(value.Im);

            // Side Left is how the decoded 'B' (both) arrives as well: the right vectors are computed too when k can hold them.
            bothSides = a == Extreme.Mathematics.MatrixOperationSide.Left && k.Values != null && k.LeadingDimension >= Math.Max(1, e);
            rightVectors = a == Extreme.Mathematics.MatrixOperationSide.Right || bothSides;
            leftVectors = a == Extreme.Mathematics.MatrixOperationSide.Left || bothSides;
            allVectors = b == 'A';
            backTransform = b == 'B';
            selectedOnly = b == 'S';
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
            string routineName = "CTREVC";
            char sideCode = Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Encode(a);
            blockSize = AB(ispec, routineName, sideCode.ToString() + b.ToString(), e, -1, -1, -1);
            // Optimal workspace is one column for the diagonal copy plus two blocks of blockSize
            // columns. For example, e = 100 and blockSize = 32 give 100 + 6400 = 6500.
            maxWork = e + 2 * e * blockSize;
            // The sizes are written before argument checks so that a workspace query with p or r
            // equal to -1 returns them.
            n[0] = new Complex<float>(maxWork);
            q[0] = e;

            // Passing -1 for either workspace length requests sizes only. The length checks for p
            // and r are skipped in that case.
            workQuery = p == -1 || r == -1;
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
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ReportError("CTREVC3", -s);
                return;
            }

            if (workQuery)
            {
                return;
            }

            // There is nothing to compute for an empty matrix, though m and the query sizes are
            // already set.
            if (e == 0)
            {
                return;
            }

            // The blocked back-transform is used only when the workspace holds at least 8 vectors
            // per block. Otherwise the code falls back to one vector at a time.
            if (backTransform && p >= e + 2 * e * 8)
            {
                // The block size is how many column pairs fit after the diagonal copy, capped at
                // 128. For example, p = 2100 and e = 100 give (2100-100)/200 = 10.
                blockSize = (p - e) / (2 * e);
                blockSize = Math.Min(blockSize, 128);
                O(MatrixTriangle.Both, e, 2 * blockSize + 1, zero, zero, n.AsArray2DFrom(0, e));
            }
            else
            {
                blockSize = 1;
            }

            unfl = O("Safe minimum");
            bignum = 1.0f / unfl;
            O(ref unfl, ref bignum);
            ulp = O("Precision");
            // smlnum grows with the order. For example, with e = 100 it is unfl*100/ulp, so the
            // scaled solve can rescale before intermediate values underflow.
            smlnum = unfl * (e / ulp);

            for (j = 0; j < e; j++)
            {
                n[j] = f[j, j];
            }

            q[0] = 0.0f;
            for (j = 1; j < e; j++)
            {
                // q[j] is the one-norm of the j entries above the diagonal in column j. The scaled
                // triangular solve reads these as precomputed column norms. Column 0 has no such
                // entries, so q[0] is 0.
                q[j] = ops.RealOneNorm(j, f.Column(j));
            }

            if (rightVectors)
            {
                #region Compute right eigenvector

                // iv indexes the work column being filled, at offset iv*e. Column 0 of n is the
                // saved diagonal, so vectors start at iv = blockSize and count down as the right
                // vectors run backwards.
                iv = blockSize;
                // Right vectors are produced from the last eigenvalue down, so the output column
                // also counts down from m-1.
                vectorColumn = m - 1;
                ki = e - 1;

                for (; ki >= 0; ki--)
                {
                    Array1D<Complex<float>> column = f.Column(ki);
                    if (selectedOnly)
                    {
                        if (!c[ki])
                        {
                            continue;
                        }
                    }

                    // Perturbation threshold relative to this eigenvalue, never below smlnum. For
                    // example, with ulp = 2.2e-16f and |T[ki,ki]| = 1, smin = 2.2e-16.
                    smin = Math.Max(ulp * cabs1(f[ki, ki]), smlnum);
                    // Component ki is 1 and the right-hand side is minus the part of column ki
                    // above the diagonal. This solves (T11 - w*I)x = -T12 for the leading block.
                    n[ki + iv * e] = one;
                    for (index = 0; index < ki; index++)
                    {
                        n[index + iv * e] = -column[index];
                    }

                    for (index = 0; index < ki; index++)
                    {
                        f[index, index] -= column[ki];
                        if (cabs1(f[index, index]) < smin)
                        {
                            // A shifted pivot smaller than smin is raised to smin. Repeated or
                            // nearly equal eigenvalues then give a tiny but nonzero pivot instead
                            // of a division by zero.
                            f[index, index] = new Complex<float>(smin);
                        }
                    }

                    if (ki + 1 > 1)
                    {
                        O(MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal,
                            Extreme.Mathematics.MatrixNorm.OneNorm, ki, f, n.From(iv * e), out scale, q, out s);
                        // The solve returns x and a scale factor with (T - wI)x = scale*b. The
                        // eigenvector is [x; scale], so scale becomes its ki-th component in place
                        // of the 1 set on line 205.
                        n[ki + iv * e] = new Complex<float>(scale);
                    }

                    if (!backTransform)
                    {
                        ops.Copy(ki + 1, n.From(iv * e), k.Column(vectorColumn));
                        maxIndex = ops.AbsoluteMaxIndex(ki + 1, k.Column(vectorColumn));
                        // This normalises so the entry with the largest |re|+|im| has magnitude 1.
                        // For example, a largest entry of 3+4i gives remax = 1/7.
                        remax = 1 / cabs1(k[maxIndex, vectorColumn]);
                        ops.MultiplyInPlace(ki + 1, remax, k.Column(vectorColumn));
                        // Entries below ki are zero because T is upper triangular. They are
                        // cleared explicitly since the output column may hold old data.
                        Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue(e - ki - 1, zero, k.ColumnFrom(ki + 1, vectorColumn));
                        index = e;
                    }
                    else if (blockSize == 1)
                    {
                        if (ki + 1 > 1)
                        {
                            // This back-transforms in place as Q*x. Only the first ki columns of Q
                            // meet nonzero entries, and column ki is scaled by the x component
                            // stored in scale.
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, e, ki, one, k,
                                n.From(iv * e), new Complex<float>(scale), k.Column(ki));
                        }

                        maxIndex = ops.AbsoluteMaxIndex(e, k.Column(ki));
                        remax = 1 / cabs1(k[maxIndex, ki]);
                        ops.MultiplyInPlace(e, remax, k.Column(ki));
                    }
                    else
                    {
                        Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue(e - ki - 1, zero, n.From(ki + 1 + iv * e));
                        index = e;
                        // The accumulated block is flushed when its first slot is used or on the
                        // last eigenvalue (ki = 0), so no computed vector is left in work.
                        if (iv == 1 || ki + 1 == 1)
                        {
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None,
                                e, blockSize - iv + 1, ki + blockSize - iv + 1, one, k, n.AsArray2DFrom(iv * e, e), zero,
                                n.AsArray2DFrom((blockSize + iv) * e, e));
                            // Only the vectors produced in this block, slots iv..blockSize, are
                            // normalised after the matrix product.
                            index = iv - 1;
                            for (; index < blockSize; index++)
                            {
                                maxIndex = ops.AbsoluteMaxIndex(e, n.From((blockSize + index + 1) * e));
                                remax = 1 / cabs1(n[maxIndex + (blockSize + index + 1) * e]);
                                ops.MultiplyInPlace(e, remax, n.From((blockSize + index + 1) * e));
                            }

                            O(MatrixTriangle.Both, e, blockSize - iv + 1, n.AsArray2DFrom((blockSize + iv) * e, e), k.From(0, ki));
                            // This resets to an empty block for the next group of eigenvalues.
                            iv = blockSize;
                        }
                        else
                        {
                            iv--;
                        }
                    }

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

                // Left vectors run forwards through the eigenvalues, so the block fills from iv =
                // 1 upward. This mirrors the right-vector loop.
                iv = 1;
                vectorColumn = 0;
                ki = 0;
                for (; ki < e; ki++)
                {
                    ArraySlice<Complex<float>> rowK = f.Row(ki);
                    Array1D<Complex<float>> columnK = f.Column(ki);
                    if (selectedOnly)
                    {
                        if (!c[ki])
                        {
                            continue;
                        }
                    }

                    smin = Math.Max(ulp * cabs1(f[ki, ki]), smlnum);
                    n[ki + iv * e] = one;
                    for (index = ki + 1; index < e; index++)
                    {
                        // Left eigenvectors solve (T - wI)^H y = 0. The right-hand side is
                        // therefore minus the conjugated row of T to the right of the diagonal.
                        n[index + iv * e] = -Complex<float>.Conjugate(rowK[index]);
                    }
                    for (index = ki + 1; index < e; index++)
                    {
                        f[index, index] -= columnK[ki];
                        if (cabs1(f[index, index]) < smin)
                        {
                            f[index, index] = new Complex<float>(smin);
                        }
                    }
                    if (ki + 1 < e)
                    {
                        // The trailing block after ki is solved with the conjugate transpose. The
                        // solve starts at n index ki+1 inside slot iv.
                        O(MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal,
                            Extreme.Mathematics.MatrixNorm.OneNorm, e - ki - 1, f.From(ki + 1, ki + 1), n.From(ki + iv * e + 1), out scale,
                            q, out s);
                        n[ki + iv * e] = new Complex<float>(scale);
                    }

                    if (!backTransform)
                    {
                        ops.Copy(e - ki, n.From(ki + iv * e), i.ColumnFrom(ki, vectorColumn));
                        // The search started at row ki, so ki is added to get the row index within
                        // the full column.
                        maxIndex = ops.AbsoluteMaxIndex(e - ki, i.ColumnFrom(ki, vectorColumn)) + ki;
                        remax = 1 / cabs1(i[maxIndex, vectorColumn]);
                        ops.MultiplyInPlace(e - ki, remax, i.ColumnFrom(ki, vectorColumn));
                        // For a left vector of an upper triangular T, the entries above ki are
                        // zero.
                        Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue(ki, zero, i.Column(vectorColumn));
                        index = ki;
                    }
                    else if (blockSize == 1)
                    {
                        if (ki + 1 < e)
                        {
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, e, e - ki - 1, one, i.From(0, ki + 1),
                                n.From(ki + iv * e + 1), new Complex<float>(scale), i.Column(ki));
                        }

                        maxIndex = ops.AbsoluteMaxIndex(e, i.Column(ki));
                        remax = 1 / cabs1(i[maxIndex, ki]);
                        ops.MultiplyInPlace(e, remax, i.Column(ki));
                    }
                    else
                    {
                        Extreme.Mathematics.LinearAlgebra.Implementation.VectorOperations.SetValue(ki, zero, n.From(iv * e));
                        index = ki;
                        // The block is flushed when full or at the last eigenvalue.
                        if (iv == blockSize || ki + 1 == e)
                        {
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None,
                                e, iv, e - ki + iv - 1, 1.0f, i.From(0, ki - iv + 1), n.AsArray2DFrom(ki - iv + e + 1, e), zero,
                                n.AsArray2DFrom((blockSize + 1) * e, e));
                            index = 0;
                            for (; index < iv; index++)
                            {
                                maxIndex = ops.AbsoluteMaxIndex(e, n.From((blockSize + index + 1) * e));
                                remax = 1 / cabs1(n[maxIndex + (blockSize + index + 1) * e]);
                                ops.MultiplyInPlace(e, remax, n.From((blockSize + index + 1) * e));
                            }

                            O(MatrixTriangle.Both, e, iv, n.AsArray2DFrom((blockSize + 1) * e, e), i.From(0, ki - iv + 1));
                            iv = 1;
                        }
                        else
                        {
                            iv++;
                        }
                    }

                    // This restores the diagonal entries after ki that were shifted at line 313.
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
    }
}
