#region Using directives

using System;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

#endregion

namespace Extreme
{
    /// <content>
    /// Contains the single precision code.
    /// </content>
    partial class FUB
    {
        // Developed from the FORTRAN code of the LAPACK package

        /// <summary>
        /// Computes all eigenvalues and optionally all eigenvectors of a symmetric tridiagonal matrix
        /// using the divide and conquer method.
        /// </summary>
        /// <param name="computeVectors">Specifies the kind of computation to perform. If <paramref
        /// name="computeVectors" /> is 'N', then only the eigenvalues are computed. If <paramref
        /// name="computeVectors" /> is 'I', then the eigenvectors of the tridiagonal matrix are computed.
        /// If <paramref name="computeVectors" /> is 'V', then the eigenvectors of the symmetric matrix used
        /// in the tridiagonal reduction are computed. In this case, the array <paramref name="z" /> must
        /// contain the orthonormal matrix that reduced the symmetric matrix to the symmetric tridiagonal
        /// matrix, given as the argument <paramref name="d" /> and <paramref name="e" /> of this method.</param>
        /// <param name="size">The order of the symmetric tridiagonal matrix.</param>
        /// <param name="d">On input, the diagonal elements of the symmetric tridiagonal matrix. On output, the
        /// eigenvalues in ascending order.</param>
        /// <param name="e">On input, the subdiagonal elements of the symmetric tridiagonal matrix. On output,
        /// <paramref name="e" /> has been destroyed.</param>
        /// <param name="z">Array of size <paramref name="size" /> x <paramref name="size" />. On entry, if
        /// <paramref name="computeVectors" /> is 'V' then <paramref name="z" /> contains the orthogonal matrix
        /// used in the reduction to tridiagonal form. If <paramref name="computeVectors" /> is 'I', then
        /// <paramref name="z" /> is overwritten with the identity matrix. On output, if <paramref
        /// name="computeVectors" /> is 'V', then Z contains the orthonormal eigenvectors of the original
        /// symmetric matrix, and if <paramref name="computeVectors" /> is 'I', Z contains the orthonormal
        /// eigenvectors of the symmetric tridiagonal matrix.</param>
        /// <param name="work">Work array. On exit, the first element contains the minimum required length.</param>
        /// <param name="workLength">The length of <paramref name="work" />, or -1 for a workspace query.</param>
        /// <param name="iwork">Integer work array. On exit, the first element contains the minimum required length.</param>
        /// <param name="iworkLength">The length of <paramref name="iwork" />, or -1 for a workspace query.</param>
        /// <param name="info">If the operation was successful, 0.</param>
        public static void O(char computeVectors, int size,
            Array1D<float> d, Array1D<float> e, Array2D<float> z,
            Array1D<float> work, int workLength, Array1D<int> iwork, int iworkLength,
            out int info)
        {
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            bool lquery, failed;
            int vectorMode;
            int i, ii, j, k;
            int finish, lgn, m, start, storez, strtrw;
            int liwmin = 0, lwmin = 0, smallSize = 0;
            float eps, orgnrm, p, tiny;
            int ldz = z.LeadingDimension;

            info = 0;

            // A length of -1 in either work array makes this call a size query only; the minimum
            // lengths are still written to work[0] and iwork[0].
            lquery = workLength == -1 || iworkLength == -1;

            // test the input parameters.
            if (computeVectors == 'N')
                vectorMode = 0;
            else {
                if (computeVectors == 'V')
                    vectorMode = 1;
                else {
                    if (computeVectors == 'I')
                        vectorMode = 2;
                    else
                        vectorMode = -1;
                }
            }
            if (vectorMode < 0)
                info = -1;
            else if (size < 0)
                info = -2;
            else {
                if (ldz < 1 || (vectorMode > 0 && ldz < Math.Max(1, size)))
                    info = -6;
            }

            // compute the workspace requirements
            if (info == 0) {
                // smallSize is the block size below which the QL/QR routine is used instead of
                // divide and conquer.
                smallSize = AB(9, "SSTEDC", " ", 0, 0, 0, 0);

                if (size <= 1 || vectorMode == 0) {
                    liwmin = 1;
                    lwmin = 1;
                } else if (size <= smallSize) {
                    liwmin = 1;
                    lwmin = 2*(size - 1);
                } else {
                    // lgn is ceil(log2 size). The float logarithm may round down, so up to two
                    // increments correct it; for size 100 this gives lgn = 7, since 2^7 = 128.
                    lgn = (int) ((float) Math.Log((double) (float) size)/(float) Math.Log(2.0));
                    if ((int) Elementary.Pow(2.0, lgn) < size)
                        lgn++;
                    if ((int) Elementary.Pow(2.0, lgn) < size)
                        lgn++;

                    if (vectorMode == 1) {
                        // In 'V' mode the space covers the merge buffers plus a size by size copy
                        // of z at offset storez = size*size.
                        lwmin = 3*size + 2*size*lgn + 4*(int) Elementary.Pow(size, 2) + 1;
                        liwmin = 6*size + 5*size*lgn + 6;
                    } else {
                        if (vectorMode == 2) {
                            lwmin = 4*size + (int) Elementary.Pow(size, 2) + 1;
                            liwmin = 5*size + 3;
                        }
                    }
                }

                work[0] = lwmin;
                iwork[0] = liwmin;

                if (workLength < lwmin && !lquery)
                    info = -8;
                else {
                    if (iworkLength < liwmin && !lquery) {
                        info = -10;
                    }
                }
            }

            if (info != 0) {
                ManagedLapack.ReportError("SSTEDC", -info);
                return;
            }

            // quick return if work space query
            if (lquery)
                return;

            // quick return if possible
            if (size == 0)
                return;

            if (size == 1) {
                if (vectorMode != 0) {
                    z[0, 0] = 1.0F;
                }
                return;
            }

            if (vectorMode == 0) {
                DB(size, d, e, out info);
            } else if (size <= smallSize) {
                Z(computeVectors, size, d, e, z, work, out info);
            } else {
                if (vectorMode == 1) {
                    // storez is the offset in work where the 'V' mode copy of the original z is
                    // kept, which leaves the first size*size entries for the product.
                    storez = size*size;
                } else {
                    storez = 0;
                }

                // if required, initialize z to the identity matrix.
                if (vectorMode == 2) {
                    O(MatrixTriangle.Full, size, size, 0.0F, 1.0F, z);
                }

                // scale if necessary
                orgnrm = O(MatrixNorm.Maximum, size, d, e);

                // For a zero matrix, the eigenvalues stay zero and the only remaining step is
                // storing the workspace sizes.
                if (orgnrm != 0) {
                    eps = O("Epsilon");

                    failed = false;
                    start = 0;
                    while (start < size) {
                        // look for a negligible off-diagonal element
                        for (finish = start; finish + 1 < size; finish++) {
                            tiny = eps*(float) Math.Sqrt((double) Math.Abs(d[finish]))*(float) Math.Sqrt((double) Math.Abs(d[finish + 1]));
                            // Writing the test as !(a > b) also stops at NaN, so a NaN
                            // off-diagonal ends the block.
                            if (!(Math.Abs(e[finish]) > tiny)) break;
                        }

                        m = finish - start + 1;

                        if (m == 1) {
                            start = finish + 1;
                        } else {
                            // Each block is scaled to unit max norm before divide and conquer and
                            // scaled back after; e is not restored because it is destroyed anyway.
                            if (m > smallSize) {
                                // scale the subproblem
                                orgnrm = O(MatrixNorm.Maximum, m, d.From(start), e.From(start));
                                O('G', 0, 0, orgnrm, 1.0F, m, 1, d.AsArray2DFrom(start, m), out info);
                                O('G', 0, 0, orgnrm, 1.0F, m - 1, 1, e.AsArray2DFrom(start, m - 1), out info);

                                // In 'V' mode the subproblem updates full columns of the original
                                // z, starting at row 0; in 'I' mode only the diagonal block of z
                                // is touched.
                                if (vectorMode == 1)
                                    strtrw = 0;
                                else
                                    strtrw = start;

                                O(vectorMode, size, m, d.From(start), e.From(start), z.From(strtrw, start), work.AsArray2DFrom(0, size), size,
                                    work.From(storez), iwork, out info);

                                if (info != 0) {
                                    // The failing index local to the subproblem, encoded as
                                    // row*(m+1)+col, is converted to global row and column and
                                    // re-encoded with base size+1.
                                    info = (info/(m + 1) + start)*(size + 1) + info%(m + 1) + start;
                                    failed = true;
                                    break;
                                }

                                // scale back
                                O('G', 0, 0, 1.0F, orgnrm, m, 1, d.AsArray2DFrom(start, m), out info);
                            } else {
                                if (vectorMode == 1) {
                                    // A small block in 'V' mode is solved into a separate m by m
                                    // matrix and then combined with the original z columns by a
                                    // matrix product.
                                    Z('I', m, d.From(start), e.From(start), work.AsArray2DFrom(0, m), work.From(m*m), out info);
                                    Z(MatrixTriangle.Full, size, m, z.From(0, start), work.AsArray2DFrom(storez, size));

                                    ops.MultiplyAndAddInPlace(TransposeOperation.NonTranspose, TransposeOperation.NonTranspose, size, m, m, 1.0F,
                                        work.AsArray2DFrom(storez, size), work.AsArray2DFrom(0, m), 0.0F, z.From(0, start));
                                } else {
                                    if (vectorMode == 2) {
                                        Z('I', m, d.From(start), e.From(start), z.From(start, start), work, out info);
                                    } else {
                                        DB(m, d.From(start), e.From(start), out info);
                                    }
                                }

                                if (info != 0) {
                                    // Failure on a small block is reported as (start+1)*(size+1) +
                                    // finish+1, encoding the block bounds.
                                    info = (start + 1)*(size + 1) + finish + 1;
                                    failed = true;
                                    break;
                                }
                            }
                            start = finish + 1;
                        }
                    }

                    // If a block failed, the eigenvalues are left unsorted and info keeps the
                    // encoded failure location.
                    if (!failed) {
                        if (vectorMode == 0) {
                            Z('I', size, d, out info);
                        } else {
                            // order eigenvalues and eigenvectors
                            for (ii = 2; ii <= size; ii++) {
                                i = ii - 2;
                                k = i;
                                p = d[i];
                                for (j = ii - 1; j < size; j++) {
                                    if (d[j] < p) {
                                        k = j;
                                        p = d[j];
                                    }
                                }

                                if (k != i) {
                                    // order eigenvalues
                                    d[k] = d[i];
                                    d[i] = p;

                                    // order corresponding eigenvectors
                                    ops.Swap(size, z.Column(i), z.Column(k));
                                }
                            }
                        }
                    }
                }
            }

            // The workspace sizes are written again because the solvers called above may have used
            // work[0] and iwork[0] as scratch.
            work[0] = lwmin;
            iwork[0] = liwmin;
        }
    }
}
