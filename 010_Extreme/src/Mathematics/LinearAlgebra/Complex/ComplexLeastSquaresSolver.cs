using System;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Provides methods to facilitate solving linear least squares problems.
    /// </summary>        
    public sealed class ComplexLeastSquaresSolver
    {
        #region Instance fields

        /// <summary>
        /// The solver keeps references to its inputs, so changing them after a solve leaves the
        /// cached results stale.
        /// </summary>
        ComplexMatrix a;
        ComplexDenseVector solution;
        ComplexVector predictions;
        ComplexVector residues;
        ComplexVector y;
        double rss;
        LeastSquaresSolutionMethod method;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexLeastSquaresSolver"/> class.
        /// </summary>
        /// <param name="observations">A matrix of observations (input) used to
        /// predict the outcomes.</param>
        /// <param name="outcomes">A vector of observed outcomes.</param>
        /// <remarks>
        /// The result of a solver is a vector of complex numbers that fits a model to the observations and outcomes 
        /// vector minimizing the sum of the squared errors. The computation of the solution can use several methods,
        /// described in the <see cref="LeastSquaresSolutionMethod"/> enumeration, of which the normal equations might
        /// be the fastest but maximally accurate only for the square of the condition number of the observations matrix.
        /// The actual condition number of the least squares problem is impossible to estimate unless the residues are known.
        /// This is because the condition number of the problem is non-linearly related to the residues. Therefore,
        /// if you know that your residues are much smaller than the norm of the predictions, you can safely
        /// estimate the condition number by computing the condition number of the observations matrix and
        /// squaring the result. The default solution method, the QR decomposition, is accurate only for the regular
        /// condition number of the observations matrix.
        /// </remarks>
        public ComplexLeastSquaresSolver(ComplexDenseMatrix observations, ComplexVector outcomes)
        {
            this.a = observations;
            this.y = outcomes;
            // -1 marks the residual sum of squares as not yet known; only the QR path fills it
            // during the solve.
            this.rss = -1.0;
            this.method = LeastSquaresSolutionMethod.QRDecomposition;
        }

        /// <summary>
        /// Runs once; later calls return at once, even if SolutionMethod was changed in between.
        /// </summary>
        void ComputeSolution()
        {
            // Check if there already is a solution
            if (!object.ReferenceEquals(this.solution, null))
            {
                return;
            }

            switch (this.method)
            {
                case LeastSquaresSolutionMethod.NormalEquations:
                    // Forms A^H A, whose condition number is the square of that of A, which is why
                    // this method loses accuracy first.
                    ComplexHermitianMatrix aTa = ComplexHermitianMatrix.FromOuterProduct(this.a);
                    ComplexDenseVector aTy = ComplexMatrix.Multiply(this.y, this.a);

                    // Overwriting is fine because aTa is a temporary; a matrix that is not
                    // positive definite has no Cholesky factor.
                    ComplexCholeskyDecomposition chol = aTa.GetCholeskyDecomposition(true);
                    this.solution = chol.Solve(aTy, true);
                    break;
                case LeastSquaresSolutionMethod.QRDecomposition:
                    ComplexQRDecomposition qr = this.a.GetQRDecomposition();

                    ComplexDenseVector rhs = this.y.ToDenseVector();
                    // Applies Q^H to the right-hand side in place; its first ColumnCount entries
                    // then feed the triangular solve and the rest are the residual part.
                    qr.OrthogonalFactor.Solve(rhs, true);

                    this.solution = rhs.GetSubvector(0, this.a.ColumnCount - 1).ToDenseVector();
                    // The entries past ColumnCount are the part of y outside the column space, so
                    // their squared norm is the residual sum of squares without forming the
                    // residuals.
                    this.rss = rhs.GetSubvector(this.a.ColumnCount, rhs.Length - 1).NormSquared();

                    // The triangular solve overwrites this.solution in place; the returned value s
                    // refers to that result.
                    var s = qr.UpperTriangularFactor.Solve(this.solution, true);
                    break;
                case LeastSquaresSolutionMethod.SingularValueDecomposition:
                    ComplexSingularValueDecomposition svd = this.a.GetSingularValueDecomposition(
                        SingularValueDecompositionFactors.All, false);

                    solution = ComplexVector.Create(this.a.ColumnCount);
                    ComplexMatrix leftVs = svd.LeftSingularVectors;
                    ComplexMatrix rightVs = svd.RightSingularVectors;
                    Vector sv = svd.SingularValues;
                    // Only the first Rank() singular values take part, which skips zero or
                    // negligible ones and gives the minimum-norm solution for rank-deficient data.
                    for (int i = 0; i < svd.Rank(); i++)
                    {
                        // Each term adds (u_i^H y / s_i) v_i; for a singular value of 2 and a
                        // projection of 6 the right singular vector enters with weight 3.
                        this.solution.Add(
                            leftVs.GetColumn(i).DotProduct(this.y) / sv.GetValue(i), rightVs.GetColumn(i));
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets the solution using a particular solution method.
        /// </summary>
        /// <value>
        /// The method used to compute the actual solution.
        /// </value>
        public LeastSquaresSolutionMethod SolutionMethod
        {
            get 
            { 
                return this.method; 
            }
            set 
            { 
                this.method = value; 
            }
        }

        /// <summary>
        /// Solves the least squares problem.
        /// </summary>
        /// <returns>The solution to the least squares problem.</returns>
        public ComplexVector Solve()
        {
            this.ComputeSolution();

            return this.solution;
        }
        
        /// <summary>
        /// Gets the solution.
        /// </summary>
        /// <value>A vector containing the solution values.</value>
        /// <remarks>
        /// When accessing the solution, the computation may be carried out if it
        /// wasn't computed before.
        /// </remarks>
        public ComplexVector Solution
        {
            get
            {
                return this.Solve();
            }
        }

        /// <summary>
        /// Gets the residuals from matching the observations
        /// with their true outcomes.
        /// </summary>
        /// <returns>The residuals vector.</returns>
        /// <remarks>If the sum of squares of the residues is of interest only, 
        /// use the <see cref="GetResidualSumOfSquares"/> method instead.</remarks>
        public ComplexVector GetResiduals()
        {
            if (null == residues)
            {
                residues = y - this.GetPredictions();
            }

            return residues;
        }

        /// <summary>
        /// Gets the residuals.
        /// </summary>
        /// <returns>The residuals vector.</returns>
        [Obsolete("Use the GetResiduals method instead.")]
        public ComplexVector GetResidues()
        {
            if (null == residues)
            {
                residues = y - this.GetPredictions();
            }

            return residues;
        }

        /// <summary>
        /// Gets the predicted outcomes using the solution
        /// and the observations.
        /// </summary>
        /// <returns>The vector of predictions.</returns>
        /// <remarks>The computation may involve a matrix-vector multiplication or matrix-matrix multiplication,
        /// depending on the actual scenario.</remarks>
        public ComplexVector GetPredictions()
        {
            if (null == predictions)
            {
                this.ComputeSolution();
                // Predictions are cached after the first call, and the residuals are built from
                // this cache.
                predictions = a * this.solution;
            }

            return predictions;
        }

        /// <summary>
        /// Gets the sum of squares of the residues.
        /// </summary>
        /// <returns>The residual sum of squares.</returns>
        /// <remarks>This method is the most efficient retriever of the residual sum of squares for the least squares
        /// problem.</remarks>
        public double GetResidualSumOfSquares()
        {
            // A stored value of 0 is also treated as unknown, so an exact fit recomputes it from
            // the residuals on every call.
            if (rss <= 0.0)
            {
                rss = this.GetResiduals().NormSquared();
            }

            return rss;
        }
    }
}
