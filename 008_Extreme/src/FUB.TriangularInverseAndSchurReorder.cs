namespace Extreme {
    using System;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using Extreme.Collections;
	using SP = System.Single;
	using INDEX = System.Int32;
	
    internal partial class @FUB {
        /// <summary>
        /// Computes the inverse of a upper or lower triangular matrix.
        /// </summary>
        /// <param name="upperLower">Specifies whether the matrix is upper or lower triangular.</param>
        /// <param name="nonsingular">Specifies whether or not the matrix is unit triangular.</param>
        /// <param name="n">The number of rows and columns of the matrix.</param>
        /// <param name="matrix">The triangular matrix.</param>
        /// <param name="info">Informs about the success or failure of the execution (0=success).</param>
        public static void STRTRI(MatrixTriangle upperLower, MatrixDiagonal nonsingular,
            INDEX n, Array2D<Single> matrix, out INDEX info) {
            info = 0;
            LinearAlgebraOperations<SP> blas = CoreImplementations<SP>.LinearAlgebra;
            INDEX j, jb, nb;
            bool upper, nounit;

            // Test the input parameters.
            info = 0;
            upper = (upperLower == MatrixTriangle.Upper);
            nounit = (nonsingular == MatrixDiagonal.NonSingular);
            if (!(upper || upperLower == MatrixTriangle.Lower)) {
                info = -1;
            } else if (!nounit && nonsingular != MatrixDiagonal.Unit) {
                info = -2;
            } else if (n < 0) {
                info = -3;
            } else if (matrix.LeadingDimension < Math.Max(1, n)) {
                info = -5;
            }

            if (info != 0) {
                ManagedLapack.ReportError("STRTRI", -info);
                return;
            }

            // Quick return if possible
            if (n == 0) {
                return;
            }

            // Check for singularity if non-unit
            if (nounit) {
                // info doubles as the 1-based loop index. If a zero diagonal entry is found, the
                // method returns with info equal to that index, which marks the matrix as singular
                // and the inverse as not computed.
                for (info = 1; info <= n; ++info) {
                    if (matrix[info - 1, info - 1] == 0)
                        return;
                }
                // No zero was found on the diagonal. The loop leaves info at n+1, so reset it to
                // 0.
                info = 0;
            }

            // Determine the block size for this environment.

            nb = ILAENV(1, "STRTRI",
                ManagedLapack.Encode(upperLower).ToString() + ManagedLapack.Encode(nonsingular).ToString(), n, -1, -1, -1);

            // Fall back to the unblocked routine when blocking gives no benefit: a block size of 1
            // or less, or one block that covers the whole matrix.
            if (nb <= 1 || nb >= n) {
                // Use unblocked code
                STRTI2(upperLower, nonsingular, n, matrix, out info);
            } else {
                // Use blocked code
                if (upper) {
                    // Compute inverse of upper triangular matrix
                    for (j = 0; j <= n - 1; j += nb) {
                        // The last block column may be narrower than nb.
                        jb = Math.Min(nb, n - j);

                        // Compute rows 1:j-1 of current block column
                        blas.TriangularMultiplyInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper,
                            TransposeOperation.NoTranspose, nonsingular, j, jb, 1, matrix, matrix.From(0, j));

                        // The first multiply uses the already inverted leading j-by-j block. The
                        // solve then applies the current diagonal block, which is not yet
                        // inverted. This order is required, because the diagonal block is inverted
                        // in place only on the next line.
                        blas.TriangularSolveInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper,
                            TransposeOperation.NoTranspose, nonsingular, j, jb, -1, matrix.From(j, j),
                            matrix.From(0, j));

                        // Compute inverse of current diagonal block
                        STRTI2(MatrixTriangle.Upper, nonsingular, jb, matrix.From(j, j), out info);
                    }
                } else {
                    // Compute inverse of lower triangular matrix
                    for (j = (n - 1) / nb*nb + 1 - 1; (-nb > 0) ? j <= 0 : j >= 0; j += -nb) {
                        jb = Math.Min(nb, n - j);
                        // The bottom block has no rows below it, so there is nothing to update.
                        if (j + jb < n) {
                            // Compute rows j+jb:n of current block column
                            blas.TriangularMultiplyInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower,
                                TransposeOperation.NoTranspose, nonsingular, n - j - jb, jb, 1,
                                matrix.From(j + jb, j + jb), matrix.From(j + jb, j));

                            // The multiply uses the already inverted trailing block. The solve
                            // must run before the diagonal block at (j,j) is itself inverted.
                            blas.TriangularSolveInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower,
                                TransposeOperation.NoTranspose, nonsingular, n - j - jb, jb, -1,
                                matrix.From(j, j), matrix.From(j + jb, j));

                        }

                        // Compute inverse of current diagonal block
                        STRTI2(MatrixTriangle.Lower, nonsingular, jb, matrix.From(j, j), out info);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps adjacent diagonal blocks T11 and T22 of order 1 or 2 in an upper
        /// triangular matrix T by an orthogonal similarity transformation.
        /// </summary>
        /// <remarks>
        /// <para>
        /// STREXC swaps adjacent diagonal blocks T11 and T22 of order 1 or 2 in
        /// an upper quasi-triangular matrix T by an orthogonal similarity
        /// transformation.
        /// </para>
        /// <para>
        /// T must be in Schur canonical
        /// form, that is, block upper triangular with 1-by-1 and 2-by-2 diagonal
        /// blocks; each 2-by-2 diagonal block has its diagonal elemnts equal and
        /// its off-diagonal elements of opposite sign.
        /// </para>
        /// </remarks>
        /// <param name="compQ">Indicates whether the matrix T is orthogonal transformation matrix Q.</param>
        /// <param name="n">The order of the matrix. <c>n</c> ≥ 0.</param>
        /// <param name="t">
        /// On entry, the upper quasi-triangular matirix T, in Shur canonical form.<br />
        /// On exit, if IFST > ILST, the diagonal block of T originally at position IFST is
        /// now at position ILST, the block that used to be at position ILST is moved down
        /// to make room, and T is still in Shur canonical form, although not necessarily the one
        /// that would have been obtained by simply computing the Shur decomoposition of 
        /// T after interchanging the diagonal elements of T.<br />
        /// If IFST &lt; ILST, the diagonal block of T originally at position IFST is now at
        /// position ILST, the block that used to be at position IFST+1 is moved up to make
        /// room, and T is in the Shur canonical form.
        /// </param>
        /// <param name="q">
        /// On entry, the orthogonal transformation matrix Q.<br />
        /// On exit, if <c>compQ</c> is 'V', the updated matrix Q.<br />
        /// If <c>compQ</c> is 'N', Q is not referenced.
        /// </param>
        /// <param name="ifst">The index of the 1st row of the first block T11.</param>
        /// <param name="ilst">The index of the first row of the second block T22.</param>
        /// <param name="work">A work array of length <c>n</c>.</param>
        /// <param name="info">
        /// =&nbsp;0:&nbsp;Successful exit.<br />
        /// Less than 0: if info = -i, the i-th argument had an illegal value.<br />
        /// Greater than 0: if info = 1, two adjacent blocks are too close to swap (the problem
        /// is very ill-conditioned); t may have been partially reordered, and <c>ilst</c> points
        /// to the first row of the current position of the block being moved.
        /// </param>
        public static void STREXC(char compQ, INDEX n, Array2D<Single> t,
            Array2D<Single> q, ref INDEX ifst, ref INDEX ilst, Array1D<Single> work,
            out INDEX info) {
            info = 0;
            bool wantq = false;

            INDEX here, nbf, nbl, nbnext;

            // Test the input parameters.
            wantq = (compQ == 'V');
            // Only 'V' (update Q) and 'N' (leave Q alone) are accepted.
            if (!(wantq || compQ == 'N'))
                info = -1;
            else if (n < 0)
                info = -2;
            else if (t.LeadingDimension < Math.Max(1, n))
                info = -4;
            else if (q.LeadingDimension < 1 || (wantq && q.LeadingDimension < Math.Max(1, n)))
                info = -6;
            else if (ifst < 1 || ifst > n)
                info = -7;
            else if (ilst < 1 || ilst > n)
                info = -8;

            if (info != 0) {
                ManagedLapack.ReportError("STREXC", -info);
                return;
            }

            // Quick return if possible
            if (n <= 1)
                return;

            // Determine the first row of the specified block
            // and find out if it is 1x1 or 2x2
            if (ifst > 1) {
                // ifst is 1-based. A nonzero subdiagonal entry left of the diagonal means ifst
                // names the second row of a 2x2 block, so move it back to that block's first row.
                if (t[ifst - 1, ifst - 2] != 0)
                    ifst--;
            }
            nbf = 1;
            if (ifst < n) {
                // A nonzero entry just below the diagonal at ifst means the block starting there
                // is 2x2.
                if (t[ifst + 1 - 1, ifst - 1] != 0)
                    nbf = 2;
            }

            // Determine the first row of the final block
            // and find out if it is 1x1 or 2x2
            if (ilst > 1) {
                // Normalize ilst the same way as ifst, so that it names the first row of the
                // target block.
                if (t[ilst - 1, ilst - 2] != 0)
                    ilst--;
            }
            nbl = 1;
            if (ilst < n) {
                if (t[ilst + 1 - 1, ilst - 1] != 0)
                    nbl = 2;
            }

            // The source and target blocks are the same block, so T and Q are left unchanged.
            if (ifst == ilst) {
                return;
            }

            if (ifst < ilst) {
                // Update ILST
                if (nbf == 2 && nbl == 1)
                    ilst--;
                if (nbf == 1 && nbl == 2)
                    ilst++;

                // here is the 0-based first row of the block being moved. STREX2 takes the 1-based
                // row, so it is passed as here+1.
                here = ifst - 1;
                for (;;) {
                    // Swap block with next one below
                    if (nbf == 1 || nbf == 2) {
                        // Current block either 1x1 or 2x2
                        nbnext = 1;
                        // The block below starts at 0-based row here+nbf. It can only be 2x2 if
                        // one more row exists below that row.
                        if (here + nbf + 2 <= n) {
                            if (t[here + nbf + 1 + 1 - 1, here + nbf + 1 - 1] != 0)
                                nbnext = 2;
                        }
                        STREX2(wantq, n, t, q, here + 1, nbf, nbnext, work, out info);
                        if (info != 0) {
                            // On failure T is left partly reordered, and ilst reports the 1-based
                            // row where the moved block now starts.
                            ilst = here + 1;
                            return;
                        }
                        here += nbnext;

                        // Test if 2x2 block breaks into two 1x1 blocks
                        if (nbf == 2) {
                            // A swap can split a 2x2 block into two 1x1 blocks. nbf=3 marks that
                            // state, and the two pieces are then moved one at a time.
                            if (t[here + 1 + 1 - 1, here + 1 - 1] == 0) {
                                nbf = 3;
                            }
                        }
                    } else /* nbf == 3 */ {
                        // Current block consists of two 1x1 blocks
                        // Determine size of next block
                        nbnext = 1;
                        // In the split state the two 1x1 blocks sit at here and here+1, so the
                        // next block starts at here+2.
                        if (here + 4 <= n) {
                            if (t[here + 3, here + 2] != 0)
                                nbnext = 2;
                        }
                        // Move the lower 1x1 piece past the next block first, then move the upper
                        // piece after it.
                        STREX2(wantq, n, t, q, here + 2, 1, nbnext, work, out info);
                        if (info != 0) {
                            ilst = here + 1;
                            return;
                        }
                        if (nbnext == 1) {
                            // Swap two 1x1 blocks, no problems possible
                            STREX2(wantq, n, t, q, here + 1, 1, nbnext, work, out info);
                            here++;
                        } else {
                            // Recompute nbnext in case the 2x2 block splits
                            if (t[here + 2, here + 1] == 0)
                                nbnext = 1;
                            if (nbnext == 2) {
                                // 2x2 block did not split
                                STREX2(wantq, n, t, q, here + 1, 1, nbnext, work, out info);
                                if (info != 0) {
                                    ilst = here + 1;
                                    return;
                                }
                                here += 2;
                            } else {
                                // 2x2 block did split
                                STREX2(wantq, n, t, q, here + 1, 1, 1, work, out info);
                                STREX2(wantq, n, t, q, here + 2, 1, 1, work, out info);
                                here += 2;
                            }
                        }
                    }

                    // Stop once the block's 1-based first row reaches or passes ilst.
                    if (here + 1 >= ilst)
                        // Block moved as far as it can be
                        break;
                }
            } else {
                here = ifst - 1;
                for (;;) {
                    // Swap block with next one above
                    if (nbf == 1 || nbf == 2) {
                        // Current block either 1x1 or 2x2
                        nbnext = 1;
                        // The block above can only be 2x2 if at least two rows lie above here. Its
                        // subdiagonal entry sits at (here-1, here-2).
                        if (here + 1 >= 3) {
                            if (t[here - 1, here - 2] != 0)
                                nbnext = 2;
                        }
                        // The block above starts at 1-based row here-nbnext+1, and the moved block
                        // is the second of the pair passed to STREX2.
                        STREX2(wantq, n, t, q, here - nbnext + 1, nbnext, nbf, work, out info);
                        if (info != 0) {
                            ilst = here + 1;
                            return;
                        }
                        here -= nbnext;

                        // Test if 2x2 block breaks into two 1x1 blocks
                        if (nbf == 2) {
                            // After moving up, here is the new first row. As when moving down,
                            // check whether the 2x2 block split.
                            if (t[here + 1 + 1 - 1, here + 1 - 1] == 0) {
                                nbf = 3;
                            }
                        }
                    } else /* nbf == 3 */ {
                        // Current block consists of two 1x1 blocks
                        // Determine size of next block
                        nbnext = 1;
                        if (here + 1 >= 3) {
                            if (t[here - 1, here - 2] != 0)
                                nbnext = 2;
                        }
                        // Moving up, the upper 1x1 piece, at 0-based row here, is swapped above
                        // the previous block first.
                        STREX2(wantq, n, t, q, here - nbnext + 1, nbnext, 1, work, out info);
                        if (info != 0) {
                            ilst = here + 1;
                            return;
                        }
                        if (nbnext == 1) {
                            // Swap two 1x1 blocks, no problems possible
                            STREX2(wantq, n, t, q, here + 1, nbnext, 1, work, out info);
                            here--;
                        } else {
                            // Recompute nbnext in case the 2x2 block splits
                            if (t[here, here - 1] == 0)
                                nbnext = 1;
                            if (nbnext == 2) {
                                // 2x2 block did not split
                                STREX2(wantq, n, t, q, here, 2, 1, work, out info);
                                if (info != 0) {
                                    ilst = here + 1;
                                    return;
                                }
                                here -= 2;
                            } else {
                                // 2x2 block did split
                                STREX2(wantq, n, t, q, here + 1, 1, 1, work, out info);
                                // Three 1x1 blocks: swap the lower piece up twice, so it passes
                                // both halves of the split block.
                                STREX2(wantq, n, t, q, here, 1, 1, work, out info);
                                here -= 2;
                            }
                        }
                    }

                    // Stop once the block's 1-based first row reaches or passes ilst going upward.
                    if (here + 1 <= ilst)
                        // Block moved as far as it can be
                        break;
                }
            }
            // Report the 1-based row where the moved block finally starts. It can differ from the
            // requested ilst when block sizes differ or a 2x2 block split.
            ilst = here + 1;
        }
    }
}
