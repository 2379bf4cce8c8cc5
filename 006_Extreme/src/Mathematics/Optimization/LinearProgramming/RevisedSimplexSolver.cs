/*
 * Runs a bounded revised simplex method on a problem whose last m columns are unit slack columns,
 * switching between a dual loop and a primal loop until one of them reports a final status. Solve
 * first builds and solves a bounded auxiliary problem that holds only the columns with an infinite
 * bound plus the slacks. It then maps that subproblem's basis back through oldIndex to start the
 * full problem. Both loops share the working vectors c, l, u, rhs, xB, dxB, d, pi, z and cN, the
 * arrays basisIndexes and status, and the basis factorization in the update algorithm; the pricer
 * and ratio test receive the solver itself. Perturbed costs and bounds live only in the working
 * copies and are copied back from ilp before the other loop runs.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics.Optimization.LinearProgramming.Implementation;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Sparse;
using Action = Extreme.Mathematics.Optimization.LinearProgramming.Implementation.Action;

namespace Extreme.Mathematics.Optimization.LinearProgramming
{
    /// <summary>
    /// Solves an LP problem using the revised simplex method. (Internal.)
    /// </summary>
    internal class RevisedSimplexSolver
    {
        /// <summary>
        /// Problem being solved; swapped for the phase-1 subproblem during
        /// SolveDualPhase1Subproblem. It holds the unperturbed costs and bounds that RestoreCost
        /// and RestoreBounds copy back, and the x and y vectors the solution is written into.
        /// </summary>
        internal InternalLinearProgram ilp;
        /// <summary>
        /// The constructor assigns this same Pricer to dualPricer, so the phase1 flag set on either
        /// one is shared.
        /// </summary>
        Pricer primalPricer;
        Pricer dualPricer;
        RatioTest ratioTest;

        /// <summary>
        /// Primal feasibility threshold in SolveDual's optimality test, scaled by 1 + |xB| of the
        /// selected row.
        /// </summary>
        double feasibilityTolerance = 1e-7;
        /// <summary>
        /// Threshold on the pricing improvement and on reduced-cost drift checks; also the slack
        /// allowed in asymmetric reduced-cost shifts.
        /// </summary>
        double optimalityTolerance = 1e-7;
        /// <summary>
        /// Replaces a wrong-signed dual step, and is the smallest dual step for which the symmetric
        /// reduced-cost update runs.
        /// </summary>
        double zeroTolerance = 1e-12;
        /// <summary>
        /// Pivot-row entries and dual steps smaller than this in magnitude are treated as zero.
        /// </summary>
        double dropTolerance = 1e-14;

        /// <summary>
        /// Drives the switching in SolveInternal: Unknown, Feasible (primal feasible, possibly with
        /// widened bounds), DualFeasible, and the final Optimal, Infeasible or Unbounded.
        /// </summary>
        LinearProgramStatus programStatus;
        /// <summary>
        /// Counts primal iterations; nothing here resets it, so SolvePrimal's cap of 8m + 8n
        /// applies to the running total across every call, including the phase-1 subproblem.
        /// </summary>
        int phase1Iterations;
        /// <summary>
        /// Counts dual iterations, with the same running-total cap behaviour as the primal counter,
        /// at 9m + 6n.
        /// </summary>
        int phase2Iterations;
        int phase1DegenerateIterations;
        int phase2DegenerateIterations;

        /// <summary>
        /// Row and column counts of the problem currently loaded, set by Initialize and
        /// GetPhase1Subproblem; n includes the m slack columns.
        /// </summary>
        int m,n;
        /// <summary>
        /// Constraint columns with the unit slack columns appended; replaced by the subproblem's
        /// columns during phase 1.
        /// </summary>
        internal SparseVector[] A;
        /// <summary>
        /// Working copies of the costs; perturbation changes these, not ilp.c.
        /// </summary>
        internal GeneralVector c;
        internal GeneralVector l;
        internal GeneralVector u;
        /// <summary>
        /// Right-hand side less bound·A_j for every non-basic column held at a bound, so xB solves
        /// B·xB = rhs.
        /// </summary>
        internal GeneralVector rhs;

        /// <summary>
        /// Reduced costs c_j − A_j·pi, indexed by column; kept at zero for basic and fixed columns.
        /// </summary>
        internal SparseVector d;
        /// <summary>
        /// Simplex multipliers solving Bᵀ·pi = cB.
        /// </summary>
        internal GeneralVector pi;

        /// <summary>
        /// Values of the basic variables, indexed by basis position, not by column.
        /// </summary>
        internal GeneralVector xB;
        /// <summary>
        /// Entering column transformed by the basis, B⁻¹·A_q; UpdateInverse reuses it for the basis
        /// change.
        /// </summary>
        internal GeneralVector dxB;

        /// <summary>
        /// Objective cN + cB·xB, updated incrementally each iteration and recomputed on
        /// recalculation; Initialize does not reset it.
        /// </summary>
        public double z;
        /// <summary>
        /// Maps basis position to column index; xB, dxB, cB, lB and uB are all indexed by position.
        /// </summary>
        internal int[] basisIndexes;
        /// <summary>
        /// Objective contribution of non-basic variables held at bounds; RecalculateSolutionVectors
        /// reads it but does not recompute it.
        /// </summary>
        internal double cN;
        /// <summary>
        /// cB, lB and uB are built over the data arrays of c, l and u together with basisIndexes,
        /// so they are indexed by basis position.
        /// </summary>
        internal IndexedVector cB;
        internal IndexedVector uB;
        internal IndexedVector lB;

        /// <summary>
        /// One entry per column; the bound each status names is the one CalculateRightHandSide and
        /// CalculateNonBasisCost use.
        /// </summary>
        internal BasisStatus[] status;
        /// <summary>
        /// While set, SolveDual never declares optimality but ends at Feasible, handing over to the
        /// primal loop.
        /// </summary>
        internal bool costPerturbed = false;
        /// <summary>
        /// While set, SolvePrimal ends at DualFeasible instead of Optimal.
        /// </summary>
        internal bool boundsPerturbed = false;

        /// <summary>
        /// Basis factorization behind every solve with B or Bᵀ; when Solve or SolveTranspose
        /// returns true, the callers rebuild all solution vectors.
        /// </summary>
        internal UpdateAlgorithm Updater { get { return updater; } }
        UpdateAlgorithm updater;

        /// <summary>
        /// Copies the first ColumnCount − RowCount columns from ilp.A and builds each remaining
        /// column as a unit vector, so the slack block is an identity matrix usable as a starting
        /// basis.
        /// </summary>
        public RevisedSimplexSolver(InternalLinearProgram ilp)
        {
            this.ilp = ilp;
            A = new SparseVector[this.ilp.ColumnCount];
            for (int j = 0; j < this.ilp.ColumnCount - this.ilp.RowCount; j++)
            {
                A[j] = (SparseVector)this.ilp.A.GetColumn(j);
            }
            for (int j = this.ilp.ColumnCount - this.ilp.RowCount; j < this.ilp.ColumnCount; j++)
            {
                A[j] = new SparseGeneralVector(this.ilp.RowCount);
                // Column j gets its one in row j − (ColumnCount − RowCount); with 5 columns and 2
                // rows, columns 3 and 4 get rows 0 and 1.
                A[j][j + this.ilp.RowCount - this.ilp.ColumnCount] = 1.0;
            }

            // The update algorithm, pricer and ratio test receive the solver itself and work on
            // its fields.
            updater = new DenseUpdate(this);
            primalPricer = new Pricer(this);
            dualPricer = primalPricer;
            ratioTest = new HarrisRatioTest(this);
        }

        /// <summary>
        /// Gets the status of the linear program.
        /// </summary>
        public LinearProgramStatus Status
        {
            get
            {
                return programStatus;
            }
        }

        #region Initialization
        /// <summary>
        /// Allocates all working state for the currently loaded ilp and sets up the slack basis, so
        /// it must run whenever ilp or A is swapped. rhs and xB stay zero here until a
        /// recalculation fills them.
        /// </summary>
        private void Initialize()
        {
            m = ilp.RowCount;
            n = ilp.ColumnCount;

            status = new BasisStatus[n];
            c = ilp.c.ToGeneralVector();
            l = ilp.l.ToGeneralVector();
            u = ilp.u.ToGeneralVector();
            rhs = new GeneralVector(m);

            // Non-basic starting status: free columns rest at zero, columns with only an upper
            // bound sit at that bound, equal bounds are Fixed, and all others sit at the lower
            // bound.
            for (int j=0; j<n; j++)
            {
                // Determine starting status for each variable
                if (double.IsNegativeInfinity(l[j]))
                {
                    if (double.IsPositiveInfinity(u[j]))
                    {
                        status[j] = BasisStatus.Zero;
                    }
                    else
                    {
                        status[j] = BasisStatus.AtUpperBound;
                    }
                }
                else if (l[j] == u[j])
                {
                    status[j] = BasisStatus.Fixed;
                }
                else
                {
                    status[j] = BasisStatus.AtLowerBound;
                }
            }

            // Make first variables in basis (artificial variables)
            basisIndexes = new int[m];
            // The last m columns are the unit slacks, so B starts as the identity; this overrides
            // the status the loop above gave them.
            for (int j = 0; j < m; j++)
            {
                status[n - m + j] = BasisStatus.InBasis;
                basisIndexes[j] = n - m + j;
            }

            xB = new GeneralVector(m);
            dxB = new GeneralVector(m);
            d = new SparseGeneralVector(n);
            pi = new GeneralVector(m);
            // Built after basisIndexes exists, so position lookups into c, l and u follow the
            // basis.
            cB = new IndexedVector(c.data, basisIndexes);
            lB = new IndexedVector(l.data, basisIndexes);
            uB = new IndexedVector(u.data, basisIndexes);

            // cN must match the statuses just set before z can be formed.
            CalculateNonBasisCost();
        }

        /// <summary>
        /// Creates a linear program to find an initial feasible point of the
        /// original linear problem, using the artificial variables defined in
        /// the constructor as starting point.
        /// </summary>
        public InternalLinearProgram GetPhase1Subproblem(out SparseVector[] A)
        {
            // Builds an auxiliary problem from the columns that have at least one infinite bound
            // plus the slacks, each with a finite box and a zero right-hand side. It returns the
            // problem and passes its columns out through A; oldIndex records the original column
            // of every subproblem column.
            m = ilp.RowCount;
            n = ilp.ColumnCount;

            // Count number of variables with a finite range
            int notFixed = 0;
            // Only structural columns are counted; the range is infinite exactly when at least one
            // bound is infinite, since inf − (−inf) is also +inf.
            for (int j = 0; j < n - m; j++)
            {
                double range = ilp.u[j] - ilp.l[j];
                if (!double.IsPositiveInfinity(range))
                {
                    notFixed++;
                }
            }

            // Create problem for feasibility formulation 
            GeneralVector c = new GeneralVector(n - notFixed);
            GeneralVector l = new GeneralVector(n - notFixed);
            GeneralVector u = new GeneralVector(n - notFixed);

            int size = m;
            int n_new = n - notFixed;

            // With no structural column having an infinite bound, the subproblem would hold only
            // slacks; null tells the caller to start the original problem directly.
            if (size == n_new)
            {
                A = null;
                return null;
            }

            int k = 0;
            oldIndex = new int[n];
            // Subproblem bounds start at zero, and a missing lower bound becomes −1 and a missing
            // upper bound 1: [0, inf) becomes [0, 1] and (−inf, 5] becomes [−1, 0].
            for (int j = 0; j < n - m; j++)
            {
                double range = ilp.u[j] - ilp.l[j];
                if (double.IsPositiveInfinity(range))
                {
                    c[k] = ilp.c[j];
                    if (double.IsNegativeInfinity(ilp.l[j]))
                        l[k] = -1;
                    if (double.IsPositiveInfinity(ilp.u[j]))
                        u[k] = 1;
                    // Only a free column gets both −1 and 1, whose product is nonzero; it is
                    // widened to [−10000, 10000].
                    if (l[k] * u[k] != 0)
                    {
                        l[k] = -10000;
                        u[k] = 10000;
                    }
                    this.oldIndex[k] = j;
                    k++;
                }
            }
            // Slack columns are kept last with zero bounds (l equal to u), so once one leaves the
            // basis UpdateBasis gives it Fixed status.
            for (int j = n - m; j < n; j++)
            {
                this.oldIndex[k++] = j;
            }

            SparseVector[] newA = new SparseVector[n_new];
            for (int j=0; j<n_new; j++)
            {
                newA[j] = this.A[this.oldIndex[j]];
            }
            A = newA;
            // The subproblem keeps the original costs for the kept structural columns and leaves
            // the slack costs unassigned.
            GeneralVector b = new GeneralVector(m);
            InternalLinearProgram p = new InternalLinearProgram(c, b, l, u);
            return p;
        }

        /// <summary>
        /// Updates the basis by making the variable at the specified position
        /// in the basis leave the basis, and having the variable with the specified
        /// index enter. 
        /// </summary>
        public void UpdateBasis(int leavingBasisIndex, BasisStatus leavingStatus, int enteringIndex)
        {
            // Update basic variable corresponding to leaving variable
            int leavingIndex = this.basisIndexes[leavingBasisIndex];

            // If the variable is fixed, go with fixed status
            if (l[leavingIndex] == u[leavingIndex])
            {
                leavingStatus = BasisStatus.Fixed;
            }
            else if (double.IsNegativeInfinity(l[leavingIndex]) && double.IsPositiveInfinity(u[leavingIndex]))
            {   // Variable has been freed
                leavingStatus = BasisStatus.Zero;
            }

            // The leaving status must be stored before UpdateBasisVariable, which reads it to
            // choose the bound whose column is subtracted from rhs. The entering variable is still
            // non-basic at its call, so its old bound is added back.
            this.status[leavingIndex] = leavingStatus;
            this.UpdateBasisVariable(Action.Leave, leavingIndex);

            // Update basic variable corresponding to entering variable
            UpdateBasisVariable(Action.Enter, enteringIndex);

            // Make entering variable basic
            this.basisIndexes[leavingBasisIndex] = enteringIndex;
            // status and basisIndexes change only after both variable updates have read the old
            // statuses.
            this.status[enteringIndex] = BasisStatus.InBasis;

            // cN is recomputed from all statuses, replacing the incremental changes
            // UpdateBasisVariable made to it.
            CalculateNonBasisCost();
        }

        /// <summary>
        /// Moves one column's bound contribution in or out of rhs: a column leaving at bound b
        /// subtracts b·A_j, and an entering column adds its b·A_j back, keeping rhs = b − Σ
        /// non-basic bound·A_j. Zero and InBasis statuses give bound 0 and leave rhs unchanged.
        /// </summary>
        private void UpdateBasisVariable(Action action, int index)
        {
            // Update basic solution by subtracting the contribution made
            // by the leaving (non-basic) initial.
            double bound = 0.0;
            switch (status[index])
            {
                case BasisStatus.AtLowerBound:
                    bound = l[index];
                    break;
                case BasisStatus.AtUpperBound:
                case BasisStatus.Fixed:
                    bound = u[index];
                    break;
            }
            if (bound != 0)
            {
                if (action == Action.Leave)
                {
                    rhs.Add(-bound, A[index]);
                    this.cN += bound * ilp.c[index];
                }
                else
                {
                    rhs.Add(bound, A[index]);
                    this.cN -= bound * this.c[index];
                }
            }

            // A basic column's reduced cost is zero by definition.
            if (action == Action.Enter)
            {
                d[index] = 0;
            }
        }

        /// <summary>
        /// Flips the status of a non-basic variable, from at lower bound to at upper bound 
        /// or vice versa.
        /// </summary>
        public bool FlipNonBasisVariable(int index)
        {
            // Moves a boxed non-basic variable to its other bound and shifts rhs and cN by the
            // signed range. It returns false when nothing moved, so SolvePrimal can treat the ray
            // as unbounded. Example: l = 0, u = 4 at lower becomes at upper, rhs loses 4·A_j and
            // cN gains 4·c_j.
            double difference = u[index] - l[index];

            if (double.IsInfinity(difference))
            {
                return false;
            }

            // Other statuses keep difference as u − l; a Fixed column has difference 0 and returns
            // false.
            switch (status[index])
            {
                case BasisStatus.AtLowerBound:
                    status[index] = BasisStatus.AtUpperBound;
                    break;
                case BasisStatus.AtUpperBound:
                    difference = -difference;
                    status[index] = BasisStatus.AtLowerBound;
                    break;
            }
            if (difference != 0)
            {
                this.cN += difference * c[index];
                rhs.Add(-difference, A[index]);
                return true;
            }

            return false;
        }
        #endregion

        #region Perturbation
        /// <summary>
        /// Ensures that all basic variables are within their bounds.
        /// </summary>
        public void ForcePrimalFeasible()
        {
            // Widens each basic variable's working bounds to contain its current value, so the
            // basis counts as primal feasible; for xB = 7 with u = 5, u becomes 7. RestoreBounds
            // later copies the original bounds back.
            for (int i = 0; i < xB.Length; i++)
            {
                int index = basisIndexes[i];

                u[index] = Math.Max(u[index], xB[i]);
                l[index] = Math.Min(l[index], xB[i]);
            }

            boundsPerturbed = true;
            // Feasible makes SolveInternal skip the dual loop and go to SolvePrimal, which stops
            // at DualFeasible while boundsPerturbed is set.
            programStatus = LinearProgramStatus.Feasible;
        }

        /// <summary>
        /// Checks the original bounds, so perturbed working bounds do not change the answer.
        /// </summary>
        public bool IsVariableFixed(int index)
        {
            return (ilp.u[index] == ilp.l[index]);
        }

        /// <summary>
        /// Perturbs the bounds of the basic variables to ensure that there
        /// will be no small steps taken.
        /// </summary>
        public void PerturbBounds()
        {
            // Each non-fixed basic variable within 1e-7 of a bound has that bound pushed outward
            // by 1e-6·(1 + r), a random amount in [1e-6, 2e-6), so ratio tests stop yielding zero
            // steps there. The lower bound is tested first; a variable near both bounds moves only
            // its lower bound.
            double perturbation = 1e-7;
            Random r = new Random();
            // Perturb bounds that are near the current values
            for (int i = 0; i < basisIndexes.Length; i++)
            {
                int index = basisIndexes[i];

                if (!IsVariableFixed(index))
                {
                    if (Math.Abs(xB[i] - l[index]) < perturbation)
                    {
                        l[index] -= 10 * perturbation * (1.0 + r.NextDouble());
                    }
                    else if (Math.Abs(xB[i] - u[index]) < perturbation)
                    {
                        u[index] += 10 * perturbation * (1.0 + r.NextDouble());
                    }
                }
            }
            boundsPerturbed = true;
        }

        /// <summary>
        /// Restores the previous bounds after a perturbation
        /// </summary>
        public void RestoreBounds()
        {
            // Copies ilp's bounds into the existing working vectors rather than replacing them.
            if (boundsPerturbed)
            {
                ilp.l.CopyTo(l);
                ilp.u.CopyTo(u);
                boundsPerturbed = false;
            }
        }

        /// <summary>
        /// Perturbs the non-basic variable reduced costs.
        /// </summary>
        public void PerturbCost(double ratio)
        {
            // Perturbs only when the costs have few distinct values: distinct non-NaN values are
            // counted in the sorted array, and the shift is applied when that count is below ratio
            // times the column count. With ratio 0.25 and 100 columns, 20 distinct costs trigger
            // it and 30 do not.
            double[] values = c.GetComponents();
            Array.Sort(values);

            double lastValue = double.NaN;
            int distinct = 0;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != lastValue && !double.IsNaN(values[i]))
                {
                    distinct++;
                    lastValue = values[i];
                }
            }

            if (distinct < ratio * values.Length)
            {
                double perturbation = 1e-7;
                Random r = new Random();
                for (int i = 0; i < d.Length; i++)
                {
                    if (status[i] != BasisStatus.Fixed)
                    {
                        // The shift is 1e-6 + 1e-4·|c_j| times a random factor in [1, 2); for c_j
                        // = 3 it lies between 3.01e-4 and 6.02e-4. Columns with a finite upper
                        // bound are raised and the rest lowered. Basic columns are included,
                        // unlike in the parameterless overload.
                        double adjust = 10 * perturbation + Math.Abs(c[i]) * 0.0001;
                        if (!double.IsInfinity(u[i]))
                        {
                            c[i] += adjust * (1.0 + r.NextDouble());
                        }
                        else
                        {
                            c[i] -= adjust * (1.0 + r.NextDouble());
                        }
                    }
                }

                // cN depends on c and must be recomputed; costPerturbed keeps SolveDual from
                // declaring optimality on these costs.
                CalculateNonBasisCost();
                costPerturbed = true;
            }
        }

        /// <summary>
        /// Perturbs the non-basic variable reduced costs.
        /// </summary>
        public void PerturbCost()
        {
            // Targets only dual-degenerate columns: non-basic, not fixed, with |d_j| below 1e-7,
            // using the same shift size and direction as the ratio overload. SolveDual calls it
            // after 150 stalled iterations.
            double perturbation = 1e-7;
            Random r = new Random();
            for (int i = 0; i < d.Length; i++)
            {
                if (status[i] != BasisStatus.Fixed &&
                    status[i] != BasisStatus.InBasis &&
                    Math.Abs(d.GetValue(i)) < perturbation)
                {
                    double adjust = 10 * perturbation + Math.Abs(c[i])*0.0001;
                    if (!double.IsInfinity(u[i]))
                    {
                        c[i] += adjust * (1.0 + r.NextDouble());
                    }
                    else
                    {
                        c[i] -= adjust * (1.0 + r.NextDouble());
                    }
                }
            }

            CalculateNonBasisCost();
            costPerturbed = true;
        }

        /// <summary>
        /// Restores the cost coefficients after a perturbation
        /// </summary>
        public void RestoreCost()
        {
            // Copies ilp.c back and recomputes cN; d and pi are not rebuilt here.
            if (costPerturbed)
            {
                ilp.c.CopyTo(c);
                costPerturbed = false;
                CalculateNonBasisCost();
            }
        }
        #endregion

        #region Calculations
        /// <summary>
        /// Calculated the cost of the non-basic variables.
        /// </summary>
        private void CalculateNonBasisCost()
        {
            // Sums bound·c_j over non-basic columns, using l for AtLowerBound and u for
            // AtUpperBound or Fixed; Zero and InBasis columns add nothing. Example: c = (2, 3)
            // with column 0 at lower bound 1 and column 1 at upper bound 4 gives cN = 2 + 12 = 14.
            cN = 0;

            for (int i = 0; i < c.Length; i++)
            {
                double bound = 0.0;
                switch (status[i])
                {
                    case BasisStatus.AtLowerBound:
                        bound = l[i];
                        break;
                    case BasisStatus.AtUpperBound:
                    case BasisStatus.Fixed:
                        bound = u[i];
                        break;
                }
                if (bound != 0)
                {
                    cN += bound * c[i];
                }
            }
        }

        /// <summary>
        /// Calculates the right-hand side vector.
        /// </summary>
        public void CalculateRightHandSide()
        {
            // Starts from the original right-hand side and subtracts bound·A_j for each non-basic
            // column at a bound; it uses the working bounds, so widened or perturbed bounds shift
            // the result.
            ilp.rhs.CopyTo(rhs);

            for (int j = 0; j < status.Length; j++)
            {
                double value = 0.0;
                switch (status[j])
                {
                    case BasisStatus.AtLowerBound:
                        value = l[j];
                        break;
                    case BasisStatus.AtUpperBound:
                    case BasisStatus.Fixed:
                        value = u[j];
                        break;
                }
                if (value != 0)
                {
                    rhs.Add(-value, A[j]);
                }
            }
        }
        #endregion

        #region Solution
        /// <summary>
        /// Solves the internal linear subproblem.
        /// </summary>
        private void SolveInternal()
        {
            // Alternates the dual and primal loops, and the status each loop ends with chooses
            // what runs next. Unless the start is DualFeasible, bounds are widened first so the
            // primal loop can begin.
            if (programStatus != LinearProgramStatus.DualFeasible)
            {
                ForcePrimalFeasible();
            }

            bool optimalized = false;
            while (true)
            {
                // Dual phase
                if (programStatus != LinearProgramStatus.Feasible)
                {
                    // The dual loop works on the true bounds, and the flip correction first gives
                    // each boxed variable the bound its reduced-cost sign calls for.
                    RestoreBounds();
                    this.DualFeasibilityCorrection();
                    SolveDual();
                }
                // Anything other than Feasible or Unknown from the dual loop is final.
                if (programStatus != LinearProgramStatus.Feasible && programStatus != LinearProgramStatus.Unknown)
                {
                    return;
                }

                // The primal loop runs on the true costs.
                RestoreCost();
                SolvePrimal();

                // The first Optimal from the primal loop sends control through the dual loop once
                // more, because its status is not Feasible. A second Optimal, or any status other
                // than DualFeasible or Unknown, ends the loop; DualFeasible and Unknown repeat it.
                if (!optimalized && programStatus == LinearProgramStatus.Optimal)
                {
                    optimalized = true;
                }
                else if (programStatus != LinearProgramStatus.DualFeasible && programStatus != LinearProgramStatus.Unknown)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Solves the linear program.
        /// </summary>
        public LinearProgramStatus Solve()
        {
            // Phase 1 leaves a starting basis and status for SolveInternal; afterwards the
            // statuses and xB are written into ilp.x and the multipliers into ilp.y.
            SolveDualPhase1Subproblem();
            SolveInternal();
            SetPrimalSolution();
            SetDualSolution();
            return programStatus;
        }

        /// <summary>
        /// Computes row r of B⁻¹ as dh = B⁻ᵀ·e_r, then the pivot row alpha_j = A_j·dh into dg for
        /// non-basic, non-fixed columns. ep is a scratch vector that must be all zero on entry,
        /// which is why its single entry is reset afterward.
        /// </summary>
        private void CalculateDualDirection(int leavingBasisIndex, SparseVector ep, GeneralVector dh, SparseVector dg)
        {
            ep[leavingBasisIndex] = 1.0;
            if (Updater.SolveTranspose(ep, dh))
            {
                RecalculateSolutionVectors();
            }
            ep[leavingBasisIndex] = 0.0;

            // Clears dg from the previous iteration so only this row's entries remain.
            dg.SetValue(0.0);
            for (int i = 0; i < n; i++)
            {
                if (status[i] != BasisStatus.InBasis && status[i] != BasisStatus.Fixed)
                {
                    double sum = A[i].DotProduct(dh);
                    // The negated less-than also stores a NaN product, which a plain
                    // greater-or-equal test would drop.
                    if (!(Math.Abs(sum) < dropTolerance))
                    {
                        dg.SetValue(sum, i);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the dual step thetaD = d_q/alpha_q to the reduced costs and returns it. Example:
        /// d_q = −0.5 and alpha_q = 2 give thetaD = −0.25; a column with alpha_j = 4 and d_j = 1
        /// becomes 2, the leaving column gets 0.25 and the entering column 0.
        /// </summary>
        private double UpdateReducedCost(LinearProgramFormulation formulation, int enteringIndex, int leavingBasisIndex, double maxViolation,
            Vector d, SparseVector dg)
        {
            // This is the amount which we would like to update the non-basic variables with:
            double thetaD = d[enteringIndex] / dg[enteringIndex];

            // A step below dropTolerance changes no reduced cost and returns 0.
            if (Math.Abs(thetaD) < dropTolerance)
            {
                thetaD = 0.0;
            }
            else
            {
                int leavingIndex = this.basisIndexes[leavingBasisIndex];
                // In the dual loop, a step whose sign opposes maxViolation is replaced by
                // ±zeroTolerance with maxViolation's sign; maxViolation 3 with thetaD −0.25 gives
                // 1e-12. Instead of subtracting thetaD·alpha, costs are shifted so that each
                // sign-constrained column keeps d_j ≥ thetaD·alpha_j − tolerance, or ≤
                // thetaD·alpha_j + tolerance.
                if (formulation == LinearProgramFormulation.Dual && thetaD * maxViolation < 0.0)
                {   // This constitutes an asymmetric adjustment of the reduced costs.
                    thetaD = maxViolation > 0 ? zeroTolerance : -zeroTolerance;

                    double t = (thetaD * dg[leavingIndex] - d[leavingIndex]);
                    if (t != 0)
                    {
                        // Every cost shift goes into both c and d, so d_j = c_j − A_j·pi still
                        // holds; the flag lets RestoreCost undo it later.
                        c[leavingIndex] += t;
                        this.d[leavingIndex] += t;
                        costPerturbed = true;
                    }
                    foreach (IndexValuePair pair in dg.NonzeroComponents)
                    {
                        if (pair.Value > 0.0 && (status[pair.Index] == BasisStatus.Zero ||
                            status[pair.Index] == BasisStatus.AtLowerBound))
                        {
                            t = Math.Max(thetaD * pair.Value - d[pair.Index] - optimalityTolerance, 0.0);
                        }
                        else if (pair.Value < 0.0 && (status[pair.Index] == BasisStatus.Zero ||
                            status[pair.Index] == BasisStatus.AtUpperBound))
                        {
                            t = Math.Min(thetaD * pair.Value - d[pair.Index] + optimalityTolerance, 0.0);
                        }
                        else
                        {
                            continue;
                        }

                        if (t != 0)
                        {
                            c[pair.Index] += t;
                            this.d[pair.Index] += t;
                            costPerturbed = true;
                        }
                    }
                }
                else if (Math.Abs(thetaD) >= zeroTolerance)
                {   // This constitutes a symmetric adjustment of the reduced costs.
                    foreach (IndexValuePair pair in dg.NonzeroComponents)
                    {
                        double value = d.GetValue(pair.Index) - thetaD * pair.Value;
                        if (Math.Abs(value) < dropTolerance)
                        {
                            value = 0.0;
                        }
                        d[pair.Index] = value;
                    }
                }

                // The leaving column becomes non-basic with reduced cost −thetaD, and the entering
                // column becomes basic with zero.
                d[leavingIndex] = -thetaD;
                d[enteringIndex] = 0;
            }

            return thetaD;
        }


        /// <summary>
        /// Recalculates the right-hand side vector and updates
        /// the solution vectors.
        /// </summary>
        private void RecalculateSolutionVectors()
        {
            // Rebuilds rhs, xB = B⁻¹·rhs, pi = B⁻ᵀ·cB, every reduced cost and z from scratch,
            // discarding drift from the incremental updates; cN is taken as already current.
            CalculateRightHandSide();
            this.Updater.Solve(rhs, xB);
            Updater.SolveTranspose(cB, pi);
            for (int j = 0; j < n; j++)
            {
                if (status[j] == BasisStatus.InBasis)
                {
                    d.SetValue(0.0, j);
                }
                else if (status[j] == BasisStatus.Fixed)
                {
                    d.SetValue(0.0, j);
                }
                else
                {
                    d.SetValue(c.GetValue(j) - A[j].DotProduct(pi), j);
                }
            }

            z = cN + xB.DotProduct(cB);
        }

        private void DualFeasibilityCorrection()
        {
            // Moves each boxed non-basic variable whose reduced cost has the wrong sign for its
            // bound (at lower with d_j < 0, at upper with d_j > 0) to the other bound, after
            // rebuilding d on the true costs. bnd collects the signed range·A_j of every flip, so
            // xB, cN and z are adjusted with one solve instead of one per flip.
            RestoreCost();

            List<int> flipped = new List<int>();
            GeneralVector bnd = new GeneralVector(m);
            double shift = 0.0;
            RecalculateSolutionVectors();
            for (int j = 0; j < n; j++)
            {
                if (status[j] != BasisStatus.InBasis && status[j] != BasisStatus.Fixed)
                {
                    // The local d is the range u − l and hides the field, which is why the reduced
                    // cost is read as this.d.
                    double d = u[j] - l[j];
                    if (!double.IsInfinity(d))
                    {
                        if (status[j] == BasisStatus.AtLowerBound && this.d.GetValue(j) < 0.0)
                        {
                            flipped.Add(j);
                            bnd.Add(-d, A[j]);
                            shift += d * c[j];
                        }
                        else if (status[j] == BasisStatus.AtUpperBound && this.d.GetValue(j) > 0.0)
                        {
                            flipped.Add(j);
                            bnd.Add(d, A[j]);
                            shift -= d * c[j];
                        }
                    }

                }
            }

            if (flipped.Count > 0)
            {
                GeneralVector shifts = new GeneralVector(m);
                this.Updater.Solve(bnd, shifts);
                xB.Subtract(shifts);
                shift -= shifts.DotProduct(cB);
            }

            cN += shift;
            z += shift;
            // Statuses are flipped last; SolveDual's first RecalculateSolutionVectors then
            // rebuilds rhs and xB from these statuses.
            foreach (int index in flipped)
            {
                if (status[index] == BasisStatus.AtLowerBound)
                {
                    status[index] = BasisStatus.AtUpperBound;
                }
                else
                {
                    status[index] = BasisStatus.AtLowerBound;
                }
            }
            flipped.Clear();
        }

        /// <summary>
        /// Solves the linear program using the primal simplex method.
        /// </summary>
        private void SolvePrimal()
        {
            // Coming from Unknown, xB is computed for the current basis and the bounds are widened
            // around it, making the basis primal feasible with boundsPerturbed set.
            if (programStatus == LinearProgramStatus.Unknown)
            {
                CalculateRightHandSide();
                this.Updater.Solve(rhs, xB);
                ForcePrimalFeasible();
            }

            // Scratch vectors for CalculateDualDirection: pyi is the unit vector, a the row of B⁻¹
            // and g the pivot row.
            SparseVector pyi = new SparseGeneralVector(m);
            GeneralVector a = new GeneralVector(m);
            SparseVector g = new SparseGeneralVector(n);
            int degenerateSequence = 0;

            RecalculateSolutionVectors();
            do
            {
                phase1Iterations++;

                // Pricing
                double improvement;
                int enteringIndex = primalPricer.SelectEnteringVariable(out improvement);

                // No candidate improves the objective by more than optimalityTolerance. With true
                // bounds and Feasible status this is optimal, after a refactor and fresh xB and z
                // when more than 10 updates have accumulated. With widened bounds the basis is
                // optimal only for the relaxed problem, so DualFeasible hands control back.
                if (improvement >= -optimalityTolerance)
                {
                    if (programStatus == LinearProgramStatus.Feasible && !boundsPerturbed)
                    {
                        if (this.Updater.IterationsSinceReset > 10)
                        {
                            this.Updater.Refactor();
                            this.Updater.Solve(rhs, xB);
                            z = cN + cB.DotProduct(xB);
                        }

                        programStatus = LinearProgramStatus.Optimal;
                        break;
                    }
                    else
                    {
                        programStatus = LinearProgramStatus.DualFeasible;
                        break;
                    }

                }
                // dxB = B⁻¹·A_q, the change in xB per unit move of the entering variable.
                if (Updater.Solve(A[enteringIndex], dxB))
                {
                    RecalculateSolutionVectors();
                }

                // Current value of the entering variable; Zero and Fixed leave it at 0.
                double enteringBound = 0;
                switch (status[enteringIndex])
                {
                    case BasisStatus.AtLowerBound:
                        enteringBound = l[enteringIndex];
                        break;
                    case BasisStatus.AtUpperBound:
                        enteringBound = u[enteringIndex];
                        break;
                }

                // Ratio test
                BasisStatus leavingBasisExitStatus;
                int leavingBasisIndex = ratioTest.SelectLeavingVariable(
                    enteringIndex, out leavingBasisExitStatus);

                // No basic variable limits the step: a boxed entering variable just moves to its
                // other bound and the iteration ends without a basis change. Only an infinite
                // range makes the problem unbounded.
                if (leavingBasisIndex == -1)
                {   // The entering variable causes the problem to be unbounded
                    if (!FlipNonBasisVariable(enteringIndex))
                    {
                        programStatus = LinearProgramStatus.Unbounded;
                        break;
                    }
                }
                else
                {
                    #region Update basis
                    // Make a step in direction of entering variable
                    double pivotFactor = (double)(
                        this.status[enteringIndex] == BasisStatus.AtUpperBound ? 1 : -1);

                    // pivotFactor is +1 when the entering variable sits at its upper bound and −1
                    // otherwise; the sign of dxB_r·pivotFactor picks the bound the leaving
                    // variable reaches, overriding the ratio test's exit status. Example: entering
                    // at lower 0, dxB_r = −2, xB_r = 1, upper 5: theta = (1 − 5)/(−2) = 2, so xB_r
                    // moves to 5.
                    double theta;
                    if (dxB[leavingBasisIndex] * pivotFactor > 0)
                    {
                        leavingBasisExitStatus = BasisStatus.AtUpperBound;
                        theta = (xB[leavingBasisIndex] - uB[leavingBasisIndex]) / dxB[leavingBasisIndex];
                    }
                    else
                    {
                        leavingBasisExitStatus = BasisStatus.AtLowerBound;
                        theta = (xB[leavingBasisIndex] - lB[leavingBasisIndex]) / dxB[leavingBasisIndex];
                    }
                    xB.Subtract(theta * dxB);
                    // Position r now holds the entering variable, whose value is its bound plus
                    // theta; in the example above, 0 + 2 = 2.
                    xB[leavingBasisIndex] = enteringBound + theta;

                    // Select reduced costs for non-basis variables
                    CalculateDualDirection(leavingBasisIndex, pyi, a, g);
                    UpdateReducedCost(LinearProgramFormulation.Primal, enteringIndex, leavingBasisIndex, 0,
                        d, g);
                    // dxB_r (from the column) and alpha_q (from the row) are the same pivot
                    // element computed two ways; a gap above 1e-9·(1 + |dxB_r|) triggers a
                    // refactor. Example: 2 against 2.00000001 differs by 1e-8 > 3e-9.
                    if (Math.Abs(dxB[leavingBasisIndex] - g[enteringIndex]) >
                        1e-9 * (1.0 + Math.Abs(dxB[leavingBasisIndex])))
                    {
                        Updater.Refactor();
                    }

                    // The entering reduced cost recomputed from cB and dxB is compared with the
                    // value held in d; a gap above optimalityTolerance rebuilds all solution
                    // vectors after the basis change.
                    double updateTest = c[enteringIndex] - dxB.DotProduct(cB) - d[enteringIndex];
                    // UpdateBasis reads the leaving column from position r before replacing it;
                    // UpdateInverse then replaces that position using the same dxB.
                    UpdateBasis(leavingBasisIndex, leavingBasisExitStatus, enteringIndex);

                    Updater.UpdateInverse(leavingBasisIndex, dxB);

                    if (Math.Abs(updateTest) > optimalityTolerance)
                    {
                        RecalculateSolutionVectors();
                    }
                    #endregion

                    #region Recalculation
                    // theta·improvement is the objective change of this step. Scaled by 1 + |z|,
                    // which is 100 for z = 99: above 1e-4 the vectors are rebuilt, and above 1 the
                    // basis is refactored too. Between −1e-6 and 1e-4 the step counts as
                    // degenerate; at or below −1e-6 the stall counter resets.
                    double deltaZ = theta * improvement;
                    z += deltaZ;
                    if (deltaZ > 1e-6 * (1.0 + Math.Abs(z)))
                    {   // The solution vectors should be recalculated
                        if (deltaZ > 0.01 *(1.0 + Math.Abs(z)))
                        {
                            Updater.Refactor();
                        }
                        RecalculateSolutionVectors();
                    }
                    else if (deltaZ > -1e-8 * (1.0 + Math.Abs(z)))
                    {
                        phase1DegenerateIterations++;

                        degenerateSequence++;
                        // 150 degenerate steps in a row perturb the bounds; with status Unknown, a
                        // later optimum in this loop is reported as DualFeasible, so SolveInternal
                        // keeps looping.
                        if (degenerateSequence == 150)
                        {   // Break degeneracy in a stall situation
                            programStatus = LinearProgramStatus.Unknown;
                            PerturbBounds();
                            RecalculateSolutionVectors();
                            degenerateSequence = 0;
                        }
                    }
                    else
                    {
                        degenerateSequence = 0;
                    }
                    #endregion
                }

            } while (phase1Iterations < 8 * m + 8 * n);

        }

        private void SolveDual()
        {
            // Perturbs the costs up front when fewer than a quarter of the cost values are
            // distinct; costPerturbed then ends this loop at Feasible instead of Optimal.
            PerturbCost(0.25);

            SparseVector pyi = new SparseGeneralVector(m);
            GeneralVector a = new GeneralVector(m);
            SparseVector g = new SparseGeneralVector(n);
            int degenerateSequence = 0;

            // Fresh rhs, xB, pi, d and z for the current statuses before iterating.
            RecalculateSolutionVectors();
            do
            {
                phase2Iterations++;

                // Pricing
                double maxViolation;
                BasisStatus enteringBasisExitStatus;
                // The pricer returns the leaving basis position, its violation and the status it
                // will leave with.
                int leavingBasisIndex = dualPricer.SelectLeavingVariable(out maxViolation, out enteringBasisExitStatus);

                // Optimality test
                leavingBasisIndex = dualPricer.SelectLeavingVariable(out maxViolation, out enteringBasisExitStatus);
                // A violation below feasibilityTolerance·(1 + |xB_r|) means the basis is primal
                // feasible. With unperturbed costs and status DualFeasible this is optimal, but
                // after more than 6 updates the basis is first refactored and the test repeated on
                // fresh values. Otherwise Feasible passes control to the primal loop, which
                // restores the costs.
                if (maxViolation == 0 || Math.Abs(maxViolation) < feasibilityTolerance * (1.0 + Math.Abs(xB[leavingBasisIndex])))
                {
                    if (programStatus == LinearProgramStatus.DualFeasible && !costPerturbed)
                    {
                        if (this.Updater.IterationsSinceReset > 6)
                        {
                            this.Updater.Refactor();
                            RecalculateSolutionVectors();
                        }
                        else
                        {
                            this.Updater.Solve(rhs, xB);
                            z = cN + cB.DotProduct(xB);
                            programStatus = LinearProgramStatus.Optimal;
                            break;
                        }
                    }
                    else
                    {
                        programStatus = LinearProgramStatus.Feasible;
                        break;
                    }
                }
                else
                {
                    // Pivot row alpha for the leaving position, used by the ratio test and the
                    // reduced-cost update.
                    CalculateDualDirection(leavingBasisIndex, pyi, a, g);

                    // Ratio test
                    int enteringIndex = ratioTest.SelectEnteringVariable(
                        enteringBasisExitStatus, d, g);

                    // No entering candidate. After more than 20 updates the basis is refactored
                    // and the refactor interval halved, but not below 10 (50 becomes 25, 16
                    // becomes 10), and the iteration is retried; otherwise the problem is declared
                    // infeasible.
                    if (enteringIndex < 0)
                    {
                        // Infeasibility or stall
                        if (this.Updater.IterationsSinceReset > 20)
                        {
                            this.Updater.Refactor();
                            this.Updater.ResetIterations = Math.Max(10, 
                                this.Updater.ResetIterations/2);
                        }
                        else
                        {
                            programStatus = LinearProgramStatus.Infeasible;
                            break;
                        }
                    }
                    else
                    {
                        #region Conditioning test
                        // dxB = B⁻¹·A_q, needed for the primal update and the pivot consistency
                        // test.
                        if (Updater.Solve(A[enteringIndex], dxB))
                        {
                            RecalculateSolutionVectors();
                        }

                        // Here d_q still holds the pre-step reduced cost, so the difference
                        // measures drift in d; beyond optimalityTolerance all vectors are rebuilt.
                        double updateTest = c[enteringIndex] - dxB.DotProduct(cB) - d[enteringIndex];
                        if (Math.Abs(updateTest) > optimalityTolerance)
                        {
                            RecalculateSolutionVectors();
                        }
                        #endregion
                        // Returns the dual step length thetaD, used below for the objective
                        // change.
                        double deltaD = UpdateReducedCost(LinearProgramFormulation.Dual, enteringIndex, leavingBasisIndex, maxViolation, d, g);

                        if (Math.Abs(dxB[leavingBasisIndex] - g[enteringIndex]) >
                            1e-9 * (1.0 + Math.Abs(dxB[leavingBasisIndex])))
                        {
                            Updater.Refactor();
                            RecalculateSolutionVectors();
                        }

                        // Calculate effect of change in primal torwards bound,
                        // and update primal vectors.
                        double delta = maxViolation / dxB[leavingBasisIndex];
                        // delta = maxViolation/dxB_r moves every basic variable along dxB so the
                        // leaving one reaches its bound. Position r then takes the entering
                        // variable at its bound (0 for Zero) plus delta. Example: maxViolation
                        // −0.5 and dxB_r = 2 give delta = −0.25.
                        xB.Subtract(delta * dxB);
                        switch (status[enteringIndex])
                        {
                            case BasisStatus.Zero:
                                xB[leavingBasisIndex] = 0;
                                break;
                            case BasisStatus.AtLowerBound:
                                xB[leavingBasisIndex] = l[enteringIndex];
                                break;
                            case BasisStatus.AtUpperBound:
                                xB[leavingBasisIndex] = u[enteringIndex];
                                break;
                        }
                        xB[leavingBasisIndex] += delta;
                        // The pricer gets the row of B⁻¹ (a) before the basis changes.
                        dualPricer.Update(leavingBasisIndex, a);

                        // Objective change thetaD·maxViolation.
                        double deltaZ = deltaD * maxViolation;
                        z += deltaZ;

                        // Same order as in the primal loop: UpdateBasis reads the leaving column
                        // from position r before UpdateInverse replaces it using dxB.
                        UpdateBasis(leavingBasisIndex, enteringBasisExitStatus, enteringIndex);
                        Updater.UpdateInverse(leavingBasisIndex, dxB);

                        // Thresholds scale with 1 + |z|, which is 10 for z = 9. A drop below −0.1,
                        // or a change above 1000 in either direction, refactors and rebuilds; a
                        // drop below −1e-5 rebuilds; anything below 1e-7 counts as degenerate; a
                        // larger gain resets the stall counter.
                        if (deltaZ < -1e-2 * (1.0 + Math.Abs(z)) ||
                            Math.Abs(deltaZ)/(1.0 +Math.Abs(z)) > 100)
                        {
                            Updater.Refactor();
                            RecalculateSolutionVectors();
                        }
                        else if (deltaZ < -1e-6 * (1.0 + Math.Abs(z)))
                        {
                            RecalculateSolutionVectors();
                        }
                        else if (deltaZ < 1e-8 * (1.0 + Math.Abs(z)))
                        {
                            phase2DegenerateIterations++;
                            degenerateSequence++;
                            // 150 degenerate steps in a row perturb the near-zero reduced costs;
                            // with status Unknown, primal feasibility then ends this loop at
                            // Feasible rather than Optimal.
                            if (degenerateSequence == 150)
                            {   // Break degeneracy in a stall situation
                                programStatus = LinearProgramStatus.Unknown;
                                PerturbCost();
                                RecalculateSolutionVectors();
                                degenerateSequence = 0;
                            }
                        }
                        else
                        {
                            degenerateSequence = 0;
                        }
                    }
                }
            } while (phase2Iterations < 9 * m + 6 * n);
        }

        /// <summary>
        /// Maps each phase-1 subproblem column to its original column; filled by
        /// GetPhase1Subproblem and sized for the original column count.
        /// </summary>
        int[] oldIndex;
        /// <summary>
        /// Finds a starting basis for the original problem by solving the bounded subproblem and
        /// translating its basis and statuses back. The original ilp and A are saved locally
        /// because GetPhase1Subproblem's out argument replaces this.A.
        /// </summary>
        private void SolveDualPhase1Subproblem()
        {
            InternalLinearProgram ilp = this.ilp;

            SparseVector[] A = this.A;
            this.ilp = GetPhase1Subproblem(out this.A);
            // No subproblem: every structural column has a finite range, so the slack basis is
            // used with status DualFeasible. The dual loop then starts directly, where
            // DualFeasibilityCorrection can repair wrong reduced-cost signs by bound flips.
            if (this.ilp == null)
            {
                this.ilp = ilp;
                this.A = A;
                Initialize();
                Updater.Initialize();
                programStatus = LinearProgramStatus.DualFeasible;
                return;
            }
            Initialize();
            Updater.Initialize();
            // Both pricers are one object; phase1 is switched on only while the subproblem is
            // solved.
            primalPricer.phase1 = true;
            dualPricer.phase1 = true;
            // Unknown makes SolveInternal widen the bounds and start with the primal loop.
            programStatus = LinearProgramStatus.Unknown;
            this.SolveInternal();
            primalPricer.phase1 = false;
            dualPricer.phase1 = false;

            // n, basisIndexes and status still describe the subproblem, so they are saved before
            // Initialize replaces them with the original problem's.
            int xLen = n;
            int[] oldbasis = this.basisIndexes;
            BasisStatus[] oldstatus = this.status;

            this.ilp = ilp;
            this.A = A;

            Initialize();
            // Basis positions keep their order; each subproblem column index is translated through
            // oldIndex.
            for (int k = 0; k < basisIndexes.Length; k++)
            {
                basisIndexes[k] = oldIndex[oldbasis[k]];
            }
            // Columns absent from the subproblem keep Initialize's bound-based status, and basic
            // subproblem columns become InBasis. A non-basic subproblem column keeps its original
            // default status unless that default is InBasis, which only slack columns have; such a
            // slack gets a status from its own bounds.
            for (int k = 0; k < xLen; k++)
            {
                int j = oldIndex[k];
                BasisStatus s = oldstatus[k];
                if (s != BasisStatus.InBasis)
                {
                    if (status[j] != BasisStatus.InBasis)
                    {
                        s = status[j];
                    }
                    else
                    {
                        // Choose a better basis status for non-basis variables
                        // in the original problem
                        if (double.IsNegativeInfinity(l[j]))
                        {
                            s = BasisStatus.AtUpperBound;
                        }
                        else
                        {
                            s = BasisStatus.AtLowerBound;
                        }
                        if (l[j] == u[j])
                        {
                            s = BasisStatus.Fixed;
                        }
                        else if (double.IsNegativeInfinity(l[j]) && double.IsPositiveInfinity(u[j]))
                        {
                            s = BasisStatus.Zero;
                        }
                    }
                }
                status[j] = s;
            }

            // z still holds the subproblem's objective, since Initialize does not reset it.
            // Optimal with a zero objective gives DualFeasible. Any other outcome gives Unbounded,
            // which SolveInternal treats like any non-DualFeasible start by widening bounds and
            // running the primal loop.
            if (programStatus == LinearProgramStatus.Optimal && Math.Abs(z) < optimalityTolerance)
            {
                programStatus = LinearProgramStatus.DualFeasible;
            }
            else
            {
                programStatus = LinearProgramStatus.Unbounded;
            }
        }
        #endregion

        #region Solutions       
        public GeneralVector GetPrimalSolution()
        {
            // Throws while the status is Unknown. It reads the basic values that SetPrimalSolution
            // stored in ilp.x and overwrites the non-basic entries with the original, unperturbed
            // bounds.
            if (programStatus == LinearProgramStatus.Unknown)
            {
                ThrowException.InvalidOperation();
            }

            GeneralVector x = ilp.x;

            for (int j = 0; j < n; j++)
            {
                switch (status[j])
                {
                    case BasisStatus.Fixed:
                    case BasisStatus.AtLowerBound:
                        x[j] = ilp.l[j];
                        break;
                    case BasisStatus.AtUpperBound:
                        x[j] = ilp.u[j];
                        break;
                    case BasisStatus.Zero:
                        x[j] = 0;
                        break;
                    default:
                        // variable in basis, so the value has already been set
                        break;
                }
            }

            // Only the part of x before the slack columns, which begin at n − m, is returned.
            return (GeneralVector)x.GetSubvector(0, n - m - 1);
        }

        public GeneralVector GetDualSolution()
        {
            // Throws while the status is Unknown; otherwise returns ilp.y as filled by
            // SetDualSolution.
            if (programStatus == LinearProgramStatus.Unknown)
            {
                ThrowException.InvalidOperation();
            }

            GeneralVector y = ilp.y;

            return y;
        }

        private void SetPrimalSolution()
        {
            // Writes non-basic values from the working bounds, which may be perturbed, and Zero
            // columns as 0, then basic values from xB by basis position.
            GeneralVector x = ilp.x;

            for (int j = 0; j < n; j++)
            {
                switch (status[j])
                {
                    case BasisStatus.AtLowerBound:
                        x[j] = l[j];
                        break;
                    case BasisStatus.Fixed:
                    case BasisStatus.AtUpperBound:
                        x[j] = u[j];
                        break;
                    case BasisStatus.Zero:
                        x[j] = 0;
                        break;
                    default:
                        // variable in basis, so the value has already been set
                        break;
                }
            }
            for (int j = 0; j < m; j++)
            {
                x[basisIndexes[j]] = xB[j];
            }
        }

        private void SetDualSolution()
        {
            // Dual values solve Bᵀ·y = cB for the final basis and the current working costs.
            updater.SolveTranspose(cB, ilp.y);
        }


        #endregion
    }
}
