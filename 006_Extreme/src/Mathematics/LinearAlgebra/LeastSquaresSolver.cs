using System;
using Extreme.Mathematics;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Provides a solver for linear least squares problems.
    /// </summary>
    public sealed class LeastSquaresSolver
    {
        private Matrix matrix;
        private GeneralVector solution;
        private Vector predictions;
        private Vector residuals;
        private Vector rhs;
        private double residualSumOfSquares;

        private LeastSquaresSolutionMethod method;

        /// <summary>
        /// Gets or sets the least squares solution method.
        /// </summary>
        /// <value>One of the <see cref="LeastSquaresSolutionMethod"/> values.</value>
        /// <remarks>
        /// <para>The least squares solver defaults to the QR decomposition method,
        /// which is stable and of reasonable performance for most fully-determined
        /// problems.</para>
        /// <para>For large overdetermined problems, you may choose to use the normal equations
        /// method. It is the fastest of the available methods, but it is also the least stable, and
        /// it does not provide degenerate solutions for underdetermined or rank-deficient
        /// systems.</para>
        /// <para>For rank-deficient systems, and systems where close to specified tolerance, the
        /// singular value decomposition method is the most stable and slowest, but provides
        /// solutions that behave correctly in the sense that only singular values above the
        /// tolerance value are considered.</para>
        /// </remarks>
        public LeastSquaresSolutionMethod SolutionMethod
        {
            get { return method; }
            set { method = value; }
        }

        private void SolveInternal()
        {
            // The solution is computed once and cached. Changing SolutionMethod after the first
            // solve has no effect, because this check returns before method is read.
            if (null != this.solution)
            {
                return;
            }

            switch (method)
            {
                case LeastSquaresSolutionMethod.NormalEquations:
                    // Forms the normal equations, with A^T A as the coefficient matrix and A^T y
                    // as the right side, then solves them by Cholesky. This needs A^T A to be
                    // positive definite, which is why this method does not handle rank-deficient
                    // systems.
                    SymmetricMatrix coefficients = SymmetricMatrix.FromOuterProduct(matrix);
                    GeneralVector outcomes = Matrix.Multiply(rhs, matrix);
                    CholeskyDecomposition decomposition = new CholeskyDecomposition(coefficients);
                    this.solution = decomposition.Solve(outcomes, true);
                    break;
                case LeastSquaresSolutionMethod.QRDecomposition:
                    QRDecomposition qr = new QRDecomposition(matrix);
                    GeneralVector y = rhs.ToGeneralVector();
                    qr.ApplyQ(TransposeOperation.Transpose, y);
                    // Q^T has been applied to y, so the first columnCount entries correspond to
                    // the columns of R; entries past that index are not used in the solution. For
                    // a 5x3 matrix, these are entries 0 through 2.
                    GeneralVector z = y.GetSubvector(0, matrix.columnCount - 1).ToGeneralVector();
                    this.solution = z;
                    // Solves in place on z, which is already stored as the solution, so the order
                    // of these two lines does not change the result.
                    qr.UpperTriangularFactor.Solve(z, true);
                    break;
                case LeastSquaresSolutionMethod.SingularValueDecomposition:
                    SingularValueDecomposition svd = new SingularValueDecomposition(matrix, SingularValueDecompositionFactors.All);
                    // Starts at a zero vector of length columnCount, and each term is added to it.
                    this.solution = new GeneralVector(matrix.columnCount);
                    GeneralMatrix u = svd.LeftSingularVectors;
                    GeneralMatrix v = svd.RightSingularVectors;
                    GeneralVector sigma = svd.SingularValues;
                    // Only singular values up to Rank() contribute. The solution is the sum over
                    // those i of (u_i·y / sigma_i) v_i, so the components that would divide by
                    // singular values outside the rank are left out.
                    for (int i = 0; i < svd.Rank(); i++)
                    {
                        this.solution.Add(
                            u.GetColumn(i).DotProduct(rhs) / sigma.GetValue(i),
                            v.GetColumn(i));
                    }
                    break;
            }
        }

        /// <summary>
        /// Solves the least squares problem.
        /// </summary>
        /// <returns>A <see cref="Vector"/> representing the solution to the problem.</returns>
        /// <remarks>
        /// <para>This method uses the method specified by the
        /// <see cref="SolutionMethod"/> property.</para>
        /// </remarks>
        public Vector Solve()
        {
            SolveInternal();
            return solution;
        }

        /// <summary>
        /// Gets the least squares solution vector.
        /// </summary>
        /// <remarks>
        /// <para>This method uses the method specified by the
        /// <see cref="SolutionMethod"/> property.</para>
        /// </remarks>
        public Vector Solution
        {
            get { return Solve(); }
        }

        /// <summary>
        /// Initializes a new instance of the LeastSquaresSolver class using the
        /// specified matrix of regression variables and the specified vector
        /// of regressands.
        /// </summary>
        /// <param name="observations">The matrix <latex>A</latex>
        /// in the equation set <latex>A\mathbf{x}=\mathbf{y}</latex>.</param>
        /// <param name="outcomes">The vector <latex>\mathbf{y}</latex>
        /// in the equation set <latex>A\mathbf{x}=\mathbf{y}</latex>.</param>
        /// <remarks>
        /// This solver solves the equation system
        /// <para>
        /// <latex>
        /// A\mathbf{x}=\mathbf{y}
        /// </latex>
        /// </para>
        /// <para>The number of columns in the matrix <latex>A</latex> equals
        /// the size of the solution vector <latex>\mathbf{x}</latex>, whereas
        /// the number of rows in <latex>A</latex> equals the length of the
        /// vector <latex>\mathbf{y}</latex>.</para>
        /// </remarks>
        public LeastSquaresSolver(GeneralMatrix observations, Vector outcomes)
        {
            License.Verify();

            // Both references are stored as given. Every cached result is derived from them, so
            // they are read again on each first computation.
            this.matrix = observations;
            this.rhs = outcomes;
            // The value -1 marks the residual sum of squares as not yet computed, since a real sum
            // of squares is never negative.
            this.residualSumOfSquares = -1;
            // QR is the default method. It must be chosen before the first call that triggers a
            // solve.
            method = LeastSquaresSolutionMethod.QRDecomposition;
        }

        /// <summary>
        /// Gets the solution residues.
        /// </summary>
        /// <returns>A Vector containing the residues.</returns>
        /// <remarks>
        /// <para>The residues are the distances from the points represented
        /// by the columns of the matrix used to create the solver, to the
        /// hyperplane represented by the solution of the problem.</para>
        /// <para>The length of the solution is the sum of squares of the
        /// residues.</para>
        /// </remarks>
        [Obsolete("Please use the 'GetResiduals' method instead.")]
        public Vector GetResidues()
        {
            if (null == residuals)
            {
                // Computes residuals from the cached predictions. The result shares the residuals
                // cache with GetResiduals, so whichever of the two is called first fills it.
                residuals = rhs - GetPredictions();
            }
            return residuals;
        }

        /// <summary>
        /// Gets the residuals of the solution.
        /// </summary>
        /// <returns>A Vector containing the residuals.</returns>
        /// <remarks>
        /// <para>The residues are the distances from the points represented
        /// by the columns of the matrix used to create the solver, to the
        /// hyperplane represented by the solution of the problem.</para>
        /// <para>The length of the solution is the sum of squares of the
        /// residuals.</para>
        /// </remarks>
        public Vector GetResiduals()
        {
            if (null == residuals)
            {
                SolveInternal();
                // Computes y - A x directly, without filling the predictions cache.
                residuals = rhs.ToGeneralVector().Subtract(matrix, solution);
            }
            return residuals;
        }

        /// <summary>
        /// Gets the predicted value of the specified set of regressors,
        /// determined by the solution of the least squares problem.
        /// </summary>
        /// <returns>A Vector containing the predictions.</returns>
        public Vector GetPredictions()
        {
            if (null == predictions)
            {
                SolveInternal();
                // The fitted values are A x. They are cached, and any later call returns the same
                // instance.
                predictions = matrix * solution;
            }

            return predictions;
        }

        /// <summary>
        /// Gets the residual sum of squares for the least squares solution.
        /// </summary>
        /// <returns>The residual sum of squares.</returns>
        public Double GetResidualSumOfSquares()
        {
            // The constructor sets this field to -1 to mean "not yet computed". A genuine sum of
            // zero also passes this check, so it is recomputed on every call.
            if (residualSumOfSquares <= 0)
            {
                residualSumOfSquares = GetResiduals().NormSquared();
            }

            return residualSumOfSquares;
        }
    }
}
