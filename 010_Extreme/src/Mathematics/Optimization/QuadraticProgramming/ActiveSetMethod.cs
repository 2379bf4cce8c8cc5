/*
 * Solves a quadratic program with an active set iteration built on the inherited optimizer. OnInit
 * finds a starting point from the supplied guess, from finite variable bounds, or from a dual
 * simplex feasibility solve. It then builds the working set and gradient and picks a KKT solving
 * method from the Hessian's size and Cholesky condition. Each Iterate call solves the KKT system
 * of the current working set for a search direction and multipliers. A near-zero step either
 * reports success or drops the constraint with the most negative multiplier; otherwise the point
 * advances to the first blocking constraint, which joins the set. The field initialGuess holds the
 * moving iterate, and initialized lets a later OnInit reuse the existing working set and vectors.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme.Mathematics.Optimization.QuadraticProgramming
{
    /// <summary>
    /// A quadratic programming solver based on Gill's active set stablization method.
    /// </summary>
    /// <exclude/>
    /// <preliminary/>
    internal class ActiveSetMethod : MultidimensionalOptimizer
    {
        /// <summary>
        /// Set by OnInit; Iterate dispatches on it to one of the three KKT solvers at the end of
        /// the class.
        /// </summary>
        private KktSolutionMethod kktMethod;
        private QuadraticProgramFormulation formulation;
        private bool makeConstraintsExplicit;
        /// <summary>
        /// False until the first OnInit finishes; once true, OnInit keeps the existing working set,
        /// cost vector, Hessian and work vectors, and no longer builds a start point from the
        /// bounds.
        /// </summary>
        private bool initialized;
        private int variableCount;
        /// <summary>
        /// Limits of the linear constraints sit in the formulation's bound arrays after the
        /// variable bounds, starting at index variableCount.
        /// </summary>
        private int inequalityConstraintCount;
        /// <summary>
        /// Immutable copy of the linear cost; the gradient at x is computed as costOperator + H·x.
        /// </summary>
        private DenseVector<double> costOperator;
        private Matrix<double> hessian;
        private DenseVector<double> currentGradient;
        private ConstraintWorkingSet currentWorkingSet;
        /// <summary>
        /// Despite the name, this is the current iterate: Iterate moves it in place and passes it
        /// to ReportSuccess.
        /// </summary>
        private DenseVector<double> initialGuess;
        /// <summary>
        /// Sized to the working set capacity; only the first Count entries, one per working-set
        /// constraint, are read by FindMinimumMultiplierIndex.
        /// </summary>
        private DenseVector<double> multiplier;
        private DenseVector<double> searchDirection;
        private CholeskyDecomposition<double> cholesky;
        /// <summary>
        /// Set only when the Hessian has between 20 and 400 rows, where a successful and
        /// well-conditioned factorization selects the Cholesky method.
        /// </summary>
        private bool choleskyValid;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveSetMethod"/> type.
        /// </summary>
        /// <param name="program">A quadratic program.</param>
        public ActiveSetMethod(QuadraticProgram program)
            : base(false)
        {
            formulation = new QuadraticProgramFormulation(program);
        }

        internal ActiveSetMethod(QuadraticProgramFormulation formulation)
            : base(false)
        {
            this.formulation = formulation;
        }

        /// <summary>
        /// Solves the quadratic program.
        /// </summary>
        public void Solve()
        {
            Run();
        }

        /// <summary>
        /// Gets or sets a value indicating whether bounds and linear constraints should be made explicit.
        /// </summary>
        /// <value><c>true</c> if bounds and linear constraints are made explicit; <c>false</c> if theu are treated
        /// as inequality constraints.</value>
        /// <remarks>
        /// <para>
        /// The default value of <see cref="MakeConstraintsExplicit"/> is <c>false</c>.
        /// </para>
        /// </remarks>
        public bool MakeConstraintsExplicit
        {
            get { return makeConstraintsExplicit; }
            set { makeConstraintsExplicit = value; }
        }

        /// <summary>
        /// Gets the working set of a solution.
        /// </summary>
        public ConstraintWorkingSet WorkingSet
        {
            get { return currentWorkingSet; }
        }

        #region Non-public members

        /// <exclude />
        protected override SolutionReport<Vector<double>, double> CreateSolutionReport()
        {
            // OnInit and OnConvergence cast SolutionReport to this type, so this override must
            // keep returning it.
            return new OptimizationSolutionReport();
        }

        /// <summary>
        /// Invokes a linear programming solver to find a feasible point.
        /// </summary>
        /// <returns>The report of the solution.</returns>
        internal LinearProgramSolutionReport SolveFeasibilityProblem()
        {
            DualSimplexSolver solver = new DualSimplexSolver();
            // The linear program built from the formulation serves only to find a feasible point;
            // OnInit keeps the first variableCount entries of its result.
            solver.Formulation = formulation.ToLinearProgram();
            OptimizationModelStatus solverStatus = solver.Solve();
            return (LinearProgramSolutionReport)solver.SolutionReport;
        }

        /// <exclude />
        public void InitializeRun()
        {
            OnInit();
        }

        /// <exclude />
        protected override void OnInit()
        {
            base.OnInit();

            variableCount = formulation.VariableCount;
            inequalityConstraintCount = ((ProgramFormulation)formulation).InequalityConstraintCount;

            // A first run must search for a feasible point unless one is supplied or built from
            // the bounds below; a later run starts from the current initialGuess.
            bool findInitialVector = !initialized;

            // If no initial guess was specified, and if there aren't linear constraints, we set the
            // initial guess to coordinatewise bounds, where finite.

            if (InitialGuess == null)
            {
                // Only on a first run without linear constraints, each variable takes its finite
                // lower bound, else its finite upper bound, else stays 0; for example, bounds (−∞,
                // 3] give 3 and [1, 5] give 1.
                if (!initialized && inequalityConstraintCount == 0)
                {
                    initialGuess = Vector.Create<double>(variableCount);
                    for (int i = 0; i < variableCount; i++)
                    {
                        if (Elementary.IsFinite(formulation.lowerBounds[i]))
                            initialGuess[i] = formulation.lowerBounds[i];
                        else if (Elementary.IsFinite(formulation.upperBounds[i]))
                            initialGuess[i] = formulation.upperBounds[i];
                    }

                    findInitialVector = false;
                }
            }
            else
            {
                initialGuess = InitialGuess.ToDenseVector();
            }

            // If we have a starting point, check it against the linear constraints, or move it
            // inside the bounds when there are no linear constraints.

            if (initialGuess != null)
            {
                // Having any point cancels the feasibility search unless the constraint check
                // below finds a violation.
                findInitialVector = false;
                if (inequalityConstraintCount > 0)
                {
                    DenseVector<double> constraintValues = Vector.Create<double>(inequalityConstraintCount);
                    // The constraint values A·x come either from the constraint matrix or, when a
                    // transpose is stored, from multiplying by that transpose transposed.
                    if (formulation.constraintMatrixTranspose == null)
                        Matrix.MultiplyInto<double>(formulation.constraintMatrix, initialGuess, constraintValues);
                    else
                        Matrix.MultiplyInto<double>(formulation.constraintMatrixTranspose, TransposeOperation.Transpose, initialGuess, constraintValues);

                    for (int i = 0; i < inequalityConstraintCount; i++)
                    {
                        // The constraint limits are stored negated and swapped, so for example
                        // upperBounds[variableCount + i] = −2 gives a lower limit of 2.
                        double lowerLimit = -formulation.upperBounds[variableCount + i];
                        double upperLimit = -formulation.lowerBounds[variableCount + i];
                        if ((Elementary.IsFinite(lowerLimit) && constraintValues[i] - lowerLimit < 0)
                            || (Elementary.IsFinite(upperLimit) && upperLimit - constraintValues[i] < 0))
                        {
                            // At the first violated constraint the search stops; a feasibility
                            // solve is requested unless that constraint's two limits are equal.
                            findInitialVector = lowerLimit != upperLimit;
                            break;
                        }
                    }
                }
                else
                {
                    // Without linear constraints, each coordinate is clamped into its finite
                    // bounds; with bounds [0, 5], 7 becomes 5 and −3 becomes 0.
                    for (int i = 0; i < variableCount; i++)
                    {
                        if (Elementary.IsFinite(formulation.lowerBounds[i]))
                            initialGuess[i] = Math.Max(formulation.lowerBounds[i], initialGuess[i]);
                        if (Elementary.IsFinite(formulation.upperBounds[i]))
                            initialGuess[i] = Math.Min(formulation.upperBounds[i], initialGuess[i]);
                    }
                }
            }

            // If we still don't have a feasible point, we defer to the linear programming solver.

            if (findInitialVector)
            {
                LinearProgramSolutionReport lpReport = SolveFeasibilityProblem();
                // If the LP reaches neither an optimal nor a feasible status, its model status is
                // copied to the report and the method returns early, leaving initialized false and
                // no working set built.
                if (lpReport.ModelStatus != OptimizationModelStatus.Optimal && lpReport.ModelStatus != OptimizationModelStatus.Feasible)
                {
                    OptimizationSolutionReport qpReport = (OptimizationSolutionReport)SolutionReport;
                    qpReport.ModelStatus = lpReport.ModelStatus;
                    qpReport.Status = AlgorithmStatus.Divergent;
                    return;
                }
                // The slice end index is inclusive, so entries 0 through variableCount − 1 are the
                // original variables.
                initialGuess = lpReport.Result.GetSlice(0, variableCount - 1).AsDenseVector();
            }

            if (!initialized)
            {
                currentWorkingSet = new ConstraintWorkingSet(formulation);
                costOperator = Vector.Create<double>(variableCount, formulation.linearCost, true,
                    ArrayMutability.Immutable);
                hessian = formulation.hessian;
                currentGradient = Vector.Create<double>(variableCount);
            }

            // The gradient g = c + H·x at the starting point overwrites currentGradient.
            Vector<double> gradient = costOperator.CopyTo(currentGradient);
            currentGradient.AddProductInPlace(hessian, initialGuess);

            if (!initialized)
            {
                // The working set is seeded from the start point and its gradient; the multiplier
                // vector is sized to its capacity.
                currentWorkingSet.Initialize(initialGuess, currentGradient);
                searchDirection = Vector.Create<double>(variableCount);
                multiplier = Vector.Create<double>(currentWorkingSet.Capacity);
            }

            // Choose an algorithm for the KKT system depending on the size and condition of the Hessian.

            cholesky = hessian.GetCholeskyDecomposition();
            // A Hessian with fewer than 20 or more than 400 rows uses the direct KKT solve.
            // Between those sizes, for example 100 rows, Cholesky is used when the factorization
            // succeeds with an estimated condition number below 1e12, and the QR-based method
            // otherwise.
            if (hessian.RowCount > 400 || hessian.RowCount < 20)
            {
                kktMethod = KktSolutionMethod.Direct;
            }
            else
            {
                choleskyValid = cholesky.TryDecompose() && cholesky.EstimateConditionNumber() < 1e12;
                if (choleskyValid)
                    kktMethod = KktSolutionMethod.Cholesky;
                else
                    kktMethod = KktSolutionMethod.QR;
            }

            initialized = true;
        }

        internal void RestoreStartingPoint()
        {
            // Clears the formulation, zeroes the supplied initial guess if there is one, and
            // empties the working set if one exists.
            formulation.Clear();

            Vector<double> x = InitialGuess != null ? InitialGuess.SetToZero() : null;
            if (currentWorkingSet != null)
                currentWorkingSet.Clear();
        }

        /// <summary>
        /// Scans only the inequality constraints in the working set, negating multipliers of upper
        /// bounds so that a negative value marks a constraint to release. It returns the first
        /// index with the most negative value, or −1 if none is negative. For example, multipliers
        /// [0.5, −2 on an upper bound, −1] give values 0.5, 2, −1, so the result is 2.
        /// </summary>
        private int FindMinimumMultiplierIndex()
        {
            int minIndex = -1;
            double minValue = 0;
            for (int i = 0; i < currentWorkingSet.Count; i++)
            {
                if (!currentWorkingSet.IsEqualityConstraint(i))
                {
                    double value = multiplier[i];
                    if (currentWorkingSet.IsUpperBound(i))
                        value = -value;
                    if (value < minValue)
                    {
                        minIndex = i;
                        minValue = value;
                    }
                }
            }
            return minIndex;
        }

        /// <exclude />
        protected override void Iterate()
        {
            // Compute the search direction.

            Matrix<double> A = currentWorkingSet.GetConstraintGradients();
            // A has one column per working-set constraint; the solvers read m from its column
            // count.
            DenseVector<double> b = currentWorkingSet.GetConstraintConstants();
            // The gradient is recomputed at the current point, as in OnInit.
            Vector<double> g = costOperator.CopyTo(currentGradient);
            currentGradient.AddProductInPlace(hessian, initialGuess);
            // b is negated and then has Aᵀ·x added, giving the residual Aᵀ·x − b that the solvers
            // receive as their right-hand side.
            Vector<double> c = b.NegateInPlace().AddProductInPlace(A, TransposeOperation.Transpose, initialGuess);

            switch (kktMethod)
            {
                case KktSolutionMethod.Direct:
                    SolveKKTSystemSparse(hessian, currentGradient, A, b, searchDirection, multiplier);
                    break;
                case KktSolutionMethod.Cholesky:
                    SolveKKTSystem(hessian, currentGradient, A, b, searchDirection, multiplier);
                    break;
                case KktSolutionMethod.QR:
                    SolveKKTSystemNormalEquations(hessian, currentGradient, A, b, searchDirection, multiplier);
                    break;
            }

            double searchLength = searchDirection.Norm();
            // A step counts as zero when its norm is below 1e-8·(1 + max|xᵢ|); with max|xᵢ| = 100,
            // the threshold is 1.01e-6.
            if (searchLength < 1.0e-8 * (1 + Vector.AbsoluteMax<double>(initialGuess)))
            {
                // The point is stationary on the working set: with no negative multiplier it is
                // reported optimal, otherwise that constraint is dropped and the next iteration
                // starts from the same point.
                int minIndex = FindMinimumMultiplierIndex();
                if (minIndex == -1)
                {
                    ReportSuccess(initialGuess, searchLength);
                }
                else
                {
                    currentWorkingSet.Reset(minIndex);
                }
            }
            else
            {
                bool offBoundary;
                int offBoundaryIndex;
                // This is the longest step along the direction before a constraint not in the set
                // is hit. A non-negative offBoundaryIndex names that constraint, and offBoundary
                // is passed with it to Set.
                double maxStepLength = currentWorkingSet.FindMaximumStepLength(initialGuess, searchDirection, out offBoundaryIndex, out offBoundary);

                // If a constraint blocks while the set already holds as many constraints as there
                // are variables, the constraint with the most negative multiplier is dropped
                // first. If there is none, success is reported with maxStepLength·max|pᵢ| as the
                // second argument.
                if (offBoundaryIndex >= 0 && currentWorkingSet.Count == variableCount)
                {
                    int minimumMultiplierIndex = FindMinimumMultiplierIndex();
                    if (minimumMultiplierIndex >= 0)
                    {
                        currentWorkingSet.Reset(minimumMultiplierIndex);
                    }
                    else
                    {
                        ReportSuccess(initialGuess, maxStepLength * Vector.AbsoluteMax<double>(searchDirection));
                        return;
                    }
                }

                // Unless success was reported, the point moves by the full allowed step, and a
                // blocking constraint, when one is found, joins the working set afterward.
                initialGuess.AddScaledInPlace(maxStepLength, searchDirection);
                if (offBoundaryIndex >= 0)
                    currentWorkingSet.Set(offBoundaryIndex, offBoundary);
            }
        }

        /// <exclude />
        protected override void OnConvergence()
        {
            // After the inherited convergence handling, the objective value is evaluated at the
            // reported result.
            base.OnConvergence();

            OptimizationSolutionReport optReport = (OptimizationSolutionReport)SolutionReport;
            optReport.OptimalValue = OptimalValue(optReport.Result);
        }

        /// <summary>
        /// Gets the multipler vector lambda that minimizes the objective function.
        /// </summary>
        public Vector<double> Multiplier
        {
            get { return multiplier; }
        }
        #endregion

        internal double OptimalValue(Vector<double> x)
        {
            // The objective is constant + c·x + ½·xᵀHx; for one variable with constant 1, c = 2, H
            // = 4 and x = 3, it gives 1 + 6 + 18 = 25.
            return formulation.constant + x.DotProduct(costOperator) + 0.5 * x.DotProduct(hessian * x);
        }

        private void SolveKKTSystem(
           Matrix<double> hessian, Vector<double> g,
           Matrix<double> constraintMatrix, Vector<double> rhs,
           DenseVector<double> p, DenseVector<double> y)
        {
            int m = constraintMatrix.ColumnCount;

            // With no working-set constraints, p is set to −g before the final Cholesky solve with
            // the Hessian factor.
            if (m == 0)
            {
                Vector<double> t = g.CopyTo(p);
                Vector<double> t2 = p.MultiplyInPlace(-1);
            }
            else
            {
                // From here, y refers to its first m entries, one per working-set constraint.
                y = (DenseVector<double>)y.GetSlice(0, m - 1);

                Vector<double> gCopy = g.CopyTo(p);

                Vector<double> pCopy = cholesky.Solve(p, true);
                Vector<double> yTilde = Vector.NegateInto<double>(rhs, y).AddProductInPlace(constraintMatrix, TransposeOperation.Transpose, p);

                // C1 = L⁻¹·A uses the lower Cholesky factor of the Hessian, and the triangular
                // factor of C1's QR decomposition serves the reduced solves.
                Matrix<double> C1 = cholesky.LowerTriangularFactor.Solve(constraintMatrix);
                Matrix<double> A = C1.GetQRDecomposition().TrimmedUpperTriangularFactor;

                Vector<double> yHat = A.SolveTranspose(y, true);
                Vector<double> pHat = A.Solve(y, true);

                Vector<double> gHat = Vector.NegateInto<double>(g, p).AddProductInPlace(constraintMatrix, y);
            }

            Vector<double> result = cholesky.Solve(p, true);
        }

        private void SolveKKTSystemNormalEquations(
            Matrix<double> hessian, Vector<double> g,
            Matrix<double> constraintMatrix, Vector<double> rhs,
            DenseVector<double> p, DenseVector<double> y)
        {
            int n = hessian.RowCount;
            int m = constraintMatrix.ColumnCount;

            // Without constraints, the direction comes from −g and a solve with the Hessian.
            if (constraintMatrix.ColumnCount == 0)
            {
                Vector<double> t = g.CopyTo(p);
                Vector<double> x = hessian.Solve(p, true);
                Vector<double> result = p.MultiplyInPlace(-1);
                return;
            }

            QRDecomposition<double> qrDecomp = constraintMatrix.GetQRDecomposition();
            Matrix<double> qMatrix = qrDecomp.OrthogonalFactor.ToDenseMatrix();
            // Z holds the first m columns of Q, which span the constraint gradients; Y below holds
            // the remaining n − m columns orthogonal to them.
            Matrix<double> Z = qMatrix.GetSubmatrix(0, n - 1, 0, m - 1);

            DenseVector<double> dHat = (DenseVector<double>)rhs.ToDenseVector().MultiplyInPlace(-1);
            Vector<double> yHat = qrDecomp.TrimmedUpperTriangularFactor.SolveTranspose(dHat, true);

            // Only when m < n is there a free subspace. Its component pHat comes from the reduced
            // Hessian YᵀHY, and p = Z·dHat + Y·pHat. With m ≥ n, p is just Z·dHat.
            if (m < n)
            {
                Matrix<double> Y = qMatrix.GetSubmatrix(0, n - 1, m, n - 1);

                Matrix<double> A1 = Y.Transpose() * hessian * Y;
                Vector<double> d1 = (Y.Transpose() * (cholesky.BaseMatrix * (Z * dHat) + g)).ToDenseVector();

                Vector<double> pHat = A1.Solve((DenseVector<double>)d1, true);
                Vector<double> pTilde = pHat.MultiplyInPlace(-1);

                Vector<double> result = (Z * dHat + Y * pHat).CopyTo(p);
            }
            else
            {
                Vector<double> result = (Z * dHat).CopyTo(p);
            }

            y = (DenseVector<double>)y.GetSlice(0, m - 1);
            // Multipliers come from Zᵀ(g + H·p) and a solve with the triangular factor, then are
            // reordered by the QR column permutation to line up with the working-set constraints.
            Vector<double> y2 = (Z.Transpose() * (g + hessian * p)).CopyTo(y);

            Vector<double> result2 = qrDecomp.TrimmedUpperTriangularFactor.Solve(y, true);
            y.PermuteInPlace(qrDecomp.ColumnPermutation);
        }

        private void SolveKKTSystemSparse(
            Matrix<double> hessian, Vector<double> g,
            Matrix<double> constraintMatrix, Vector<double> rhs,
            DenseVector<double> p, DenseVector<double> y)
        {
            int n = hessian.RowCount;
            int m = constraintMatrix.ColumnCount;

            // The right-hand side stacks g in entries 0..n−1 and the constraint residual in
            // entries n..n+m−1.
            DenseVector<double> vector = Vector.Create<double>(n + m);
            Vector<double> obj = g.CopyTo(vector, 0);
            Vector<double> obj2 = rhs.CopyTo(vector, n);

            // For small or dense Hessians, or when constraints are active, the full symmetric
            // (n + m)-square KKT matrix is assembled and solved densely.
            if (n < 200 || !hessian.IsSparse || m > 0)
            {
                Matrix<double> matrix = Matrix.Create<double>(n + m, n + m);
                Matrix<double> matrix2 = hessian.CopyTo(matrix);
                if (m > 0)
                {
                    Matrix<double> matrix3 = constraintMatrix.Transpose().CopyTo(matrix.GetSubmatrix(n, n + m - 1, 0, n - 1));
                    constraintMatrix.CopyTo(matrix.GetSubmatrix(0, n - 1, n, n + m - 1));
                }

                Vector<double> vector2 = matrix.Solve(vector, true);
            }
            else
            {
                // Reached only with a sparse Hessian of at least 200 rows and no active
                // constraints; if its Cholesky factorization fails, the QR-based method is used
                // instead.
                SparseCompressedColumnMatrix<double> matrix2 = (SparseCompressedColumnMatrix<double>)hessian.Clone();
                ((IResizableMatrix<double>)matrix2).AppendColumns(constraintMatrix);

                CholeskyDecomposition<double> cd = matrix2.GetCholeskyDecomposition();
                if (!cd.TryDecompose())
                {
                    SolveKKTSystemNormalEquations(hessian, g, constraintMatrix, rhs, p, y);
                    return;
                }

                Vector<double> vector2 = cd.Solve(vector, true);
            }

            // Entries 0..n−1 of the solution go to p and entries n..n+m−1 go to y; only p is
            // negated afterward, so y keeps the sign of the solved system.
            vector.GetSlice(0, n - 1).CopyTo(p);
            if (m > 0)
            {
                vector.GetSlice(n, n + m - 1).CopyTo(y);
            }
            p.MultiplyInPlace(-1);
        }

        /// <summary>
        /// Direct calls SolveKKTSystemSparse, Cholesky calls SolveKKTSystem, and QR calls
        /// SolveKKTSystemNormalEquations.
        /// </summary>
        private enum KktSolutionMethod
        {
            Direct = 0,
            Cholesky = 1,
            QR = 2,
        }
    }
}
