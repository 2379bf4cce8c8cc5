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
        /// <summary>
        /// Computes all eigenvalues and, optionally, eigenvectors of a real generalized
        /// symmetric-definite eigenproblem using the divide and conquer method.
        /// </summary>
        /// <param name="problemType">1 for A*x = lambda*B*x, 2 for A*B*x = lambda*x, 3 for B*A*x = lambda*x.</param>
        /// <param name="computeVectors">'N' to compute eigenvalues only, 'V' to compute eigenvalues and eigenvectors.</param>
        /// <param name="triangle">Specifies which triangle of <paramref name="a"/> and <paramref name="b"/> is stored.</param>
        /// <param name="n">The order of the matrices.</param>
        /// <param name="a">On entry, the symmetric matrix A. On exit, if eigenvectors are requested, the eigenvectors.</param>
        /// <param name="b">On entry, the symmetric positive definite matrix B. On exit, its Cholesky factor.</param>
        /// <param name="w">On exit, the eigenvalues in ascending order.</param>
        /// <param name="work">Work array. On exit, the first element contains the optimal length.</param>
        /// <param name="workLength">The length of <paramref name="work"/>, or -1 for a workspace query.</param>
        /// <param name="iwork">Integer work array. On exit, the first element contains the optimal length.</param>
        /// <param name="iworkLength">The length of <paramref name="iwork"/>, or -1 for a workspace query.</param>
        /// <param name="info">If the operation was successful, 0.</param>
        public static void O(int problemType, char computeVectors, MatrixTriangle triangle, int n,
            Array2D<float> a, Array2D<float> b, Array1D<float> w, Array1D<float> work, int workLength,
            Array1D<int> iwork, int iworkLength, out int info)
        {
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            bool lquery, upper, wantVectors;
            TransposeOperation trans;
            int liopt, liwmin, lopt, lwmin;
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;

            info = 0;
            wantVectors = computeVectors == 'V';
            upper = triangle == MatrixTriangle.Upper;
            lquery = workLength == -1 || iworkLength == -1;

            // The sizes needed here also cover the standard-problem solver's own needs, for
            // example 6n + 2n^2 + 1 with vectors.
            if (n <= 1) {
                liwmin = 1;
                lwmin = 1;
            } else if (wantVectors) {
                liwmin = 5*n + 3;
                lwmin = 6*n + 2*(int) Elementary.Pow(n, 2) + 1;
            } else {
                liwmin = 1;
                lwmin = 2*n + 1;
            }
            lopt = lwmin;
            liopt = liwmin;

            // test the input parameters.
            if (problemType < 1 || problemType > 3)
                info = -1;
            else if (!wantVectors && computeVectors != 'N')
                info = -2;
            else if (!upper && triangle != MatrixTriangle.Lower)
                info = -3;
            else if (n < 0)
                info = -4;
            else if (lda < Math.Max(1, n))
                info = -6;
            else if (ldb < Math.Max(1, n))
                info = -8;

            if (info == 0) {
                // The minimum sizes are reported before the length checks, so a workspace query
                // can read them.
                work[0] = lopt;
                iwork[0] = liopt;

                if (workLength < lwmin && !lquery)
                    info = -11;
                else if (iworkLength < liwmin && !lquery)
                    info = -13;
            }

            if (info != 0) {
                ManagedLapack.ReportError("SSYGVD", -info);
                return;
            }

            // quick return if work space query
            if (lquery)
                return;

            // quick return if possible
            if (n == 0)
                return;

            // Form a Cholesky factorization of B.
            CB(triangle, n, b, out info);
            // A Cholesky failure at position k is reported as n + k, which keeps it separate from
            // eigensolver failures, which are at most n.
            if (info != 0) {
                info = n + info;
                return;
            }

            // Transform problem to standard eigenvalue problem and solve.
            DB(problemType, triangle, n, a, b, out info);
            O(computeVectors, triangle, n, a, w, work, workLength, iwork, iworkLength, out info);
            // The reported sizes are the larger of this routine's minimum and what the inner
            // solver reported.
            lopt = (int) Math.Max(lopt, work[0]);
            liopt = (int) Math.Max(liopt, (float) iwork[0]);

            // The eigenvectors are transformed back only when the eigensolve succeeded. Types 1
            // and 2 solve with the factor, and type 3 multiplies by it.
            if (wantVectors && info == 0) {
                // Backtransform eigenvectors to the original problem.
                if (problemType == 1 || problemType == 2) {
                    if (upper)
                        trans = TransposeOperation.NonTranspose;
                    else
                        trans = TransposeOperation.Transpose;
                    ops.TriangularSolveInPlace(MatrixOperationSide.Left, triangle, trans, MatrixDiagonal.NonUnit, n, n, 1.0F, b, a);
                } else if (problemType == 3) {
                    if (upper)
                        trans = TransposeOperation.Transpose;
                    else
                        trans = TransposeOperation.NonTranspose;
                    ops.TriangularMultiplyInPlace(MatrixOperationSide.Left, triangle, trans, MatrixDiagonal.NonUnit, n, n, 1.0F, b, a);
                }
            }

            work[0] = lopt;
            iwork[0] = liopt;
        }
    }
}
