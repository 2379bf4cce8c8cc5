/*
 * Runs a bounded-variable simplex solver over the problem assigned to Problem, moving through a
 * Phase state machine. The phases are Start, refactorization, dual phase one on an auxiliary
 * problem with finite bounds, dual phase two, and an optional primal pass. Each Iterate call
 * performs at most one pivot before returning, so TestConvergence can judge the status between
 * pivots. The pivot routines keep the shared costs, bounds, basicValues, reducedCosts,
 * infeasibilities, rhs and objective values in step, and a full recomputation follows each
 * refactorization. Costs and bounds are cloned before any perturbation, so problem.abm, abn and
 * abo keep the values that RestoreCosts and RestoreBounds fall back to. Problem must be set before
 * running; OnInit then sizes the work vectors, and Iterated writes the point and multipliers back
 * into the problem's vectors.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme
{
    internal partial class UBB : ManagedIterativeAlgorithm<Vector>
    {
        /// <summary>
        /// Read by ComputePivotRow: above 4000 structural columns the column-wise worker count is
        /// structural columns / 4000, capped at HL.get_O() / 2; e.g. 10000 columns give k = 2
        /// before the cap.
        /// </summary>
        private const int ColumnsPerThread = 4000;
        /// <summary>
        /// UpdateReducedCosts runs in parallel only when the pivot row's entry count divided by
        /// 10000 is at least 2; e.g. 25000 entries give two threads unless HL.get_O() is smaller.
        /// </summary>
        private const int EntriesPerThread = 10000;
        /// <summary>
        /// Set by FindFeasiblePoint; Iterate then stops at the first primal feasible basis, and
        /// TestConvergence treats Feasible as converged.
        /// </summary>
        private bool stopWhenFeasible;
        internal AQ problem;
        /// <summary>
        /// When true, OnInit starts from status DualFeasible and the Start phase skips the
        /// degeneracy cost perturbation; CreateWarmStartSolver sets it.
        /// </summary>
        internal bool dualFeasibleStart;
        /// <summary>
        /// After construction both pricing fields refer to the same IBB, and OnInit initializes the
        /// dual one separately only when it is a different object.
        /// </summary>
        private EBB primalPricing;
        private EBB dualPricing;
        private JBB ratioTest;
        private NBB basisKind;
        private OptimizationModelStatus status;
        private int primalIterations;
        private int dualIterations;
        private int degeneratePrimalIterations;
        private int degenerateDualIterations;
        /// <summary>
        /// The Problem setter stores only the structural count in columnCount; OnInit adds one
        /// column per row, so indexes from columnCount - rowCount onward belong to the per-row
        /// columns.
        /// </summary>
        private int rowCount;
        private int columnCount;
        /// <summary>
        /// columns is indexed by variable over all columnCount entries; rows is indexed by
        /// constraint row and is read only by ComputePivotRowByRows.
        /// </summary>
        internal Vector[] columns;
        internal LV<double>[] rows;
        /// <summary>
        /// These start as references to problem.abm, abn and abo; every writer clones first when
        /// ReferenceEquals still reports the problem's own array.
        /// </summary>
        internal double[] cost;
        internal double[] lower;
        internal double[] upper;
        /// <summary>
        /// Holds minus the sum of each nonbasic column scaled by the bound it sits at;
        /// ComputeBasicSolution rebuilds it, and bound flips adjust it in place.
        /// </summary>
        internal DenseVector rhs;
        internal DenseVector reducedCosts;
        internal DenseVector duals;
        internal DenseVector basicValues;
        /// <summary>
        /// Receives get_PC().BB of the entering column on each pivot; CorrectDualInfeasibilities
        /// reuses it for the basic-value change of its flips.
        /// </summary>
        internal SparseVector enteringColumn;
        /// <summary>
        /// One entry per basis position: value minus the violated bound (positive above the upper,
        /// negative below the lower), or zero within tolerance; dual pricing reads it to choose the
        /// leaving row.
        /// </summary>
        internal SparseVector infeasibilities;
        /// <summary>
        /// ComputeBasicSolution sets objectiveValue to nonbasicObjective plus basicValues dotted
        /// with basicCosts; pivots then add their computed change incrementally.
        /// </summary>
        internal double objectiveValue;
        internal double nonbasicObjective;
        private VAB basis;
        /// <summary>
        /// Position-indexed copies of the cost and bounds of the variable in each basis position;
        /// LoadProblemData, UpdateBasis and RestoreBounds keep them aligned with lower and upper.
        /// </summary>
        internal IndexedVector basicCosts;
        internal DenseVector basicUpper;
        internal DenseVector basicLower;
        private SparseVector rowOfInverse;
        private SparseVector pivotRow;
        /// <summary>
        /// Counts consecutive degenerate pivots. EnterAuxiliaryProblem saves it and
        /// LeaveAuxiliaryProblem restores it, so the count from before the auxiliary problem
        /// resumes afterwards.
        /// </summary>
        private int degenerateCount;
        private int savedDegenerateCount;
        internal bool costsPerturbed;
        internal bool boundsPerturbed;
        private AQ auxiliaryProblem;
        private AQ originalProblem;
        /// <summary>
        /// Persists across Iterate calls, so each call resumes at the phase recorded by the
        /// previous one.
        /// </summary>
        private Phase phase;
        private bool basisUpdated;
        private SparseVector unitVector;
        /// <summary>
        /// Lazily allocated dense scratch for the pivot-row builders; scatteredRow is zeroed again
        /// after each use, so it is all-zero between calls.
        /// </summary>
        private double[] rowWork;
        private DenseVector scatteredRow;
        /// <summary>
        /// When true, UpdateReducedCosts flips nonbasic columns whose reduced cost has the wrong
        /// sign and ApplyBoundFlips hands them to the basis; switching problems clears it.
        /// </summary>
        internal bool boundFlipping;
        /// <summary>
        /// Counts ShiftCosts calls whose requested shift was below -0.1.
        /// </summary>
        private int largeShiftCount;
        /// <summary>
        /// Basis position chosen by the last dual pricing; Permute remaps it when positions are
        /// reordered.
        /// </summary>
        internal int leavingIndex;
        /// <summary>
        /// Unseeded, so the random factors in PerturbBounds and PerturbCosts differ from run to
        /// run.
        /// </summary>
        internal Random random = new Random();
        /// <summary>
        /// The feasibility slack for a basic value is primalTolerance plus |value| times
        /// relativePrimalTolerance; e.g. a value of 1e6 gets 1e-7 + 1e-3.
        /// </summary>
        private double primalTolerance = 1e-07;
        private double relativePrimalTolerance = 1e-09;
        private double dualTolerance = 1e-07;
        private double pivotTolerance = 1e-07;
        /// <summary>
        /// Pivot-row sums at or below entryTolerance in magnitude are not stored; ShiftCosts also
        /// uses it as its shift. Reduced costs smaller than dropTolerance are stored as zero.
        /// </summary>
        private double entryTolerance = 1e-12;
        private double dropTolerance = 1e-14;
        private Stack<int> pivotStack = new Stack<int>();
        /// <summary>
        /// The value -1 forces the first OnInit to allocate; later runs reuse the vectors while the
        /// sizes stay the same.
        /// </summary>
        private int allocatedRows = -1;
        private int allocatedColumns = -1;
        /// <summary>
        /// Per-thread sparse rows reused across parallel pricing calls; GetLocalRow replaces one
        /// that is too short.
        /// </summary>
        private ThreadLocal<SparseVector> localRows = new ThreadLocal<SparseVector>();
        /// <summary>
        /// Filled by UpdateReducedCosts with the columns flipped during the current pivot and
        /// consumed by ApplyBoundFlips.
        /// </summary>
        private List<int> flippedColumns = new List<int>();

        public UBB()
        {
            // The iteration limit is set to int.MaxValue; one IBB serves as both primal and dual
            // pricing, and the LBB ratio test is given this solver.
            this.MaxIterations = (int.MaxValue);
            this.primalPricing = (new IBB());
            this.dualPricing = this.primalPricing;
            this.ratioTest = (new LBB(this));
        }

        /// <summary>
        /// Indexed by a column's nonzero count capped at 10 in PerturbCosts. An empty column gives
        /// factor 0, so its cost is left as is; a column with 3 nonzeros gives factor 1, and one
        /// with 1 nonzero gives 0.01.
        /// </summary>
        private static double[] densityFactors = new double[] { 0, 0.01, 0.1, 1, 2,
                                                                5, 10, 20, 30, 40, 100 };

        /// <summary>
        /// Builds a solver whose XAB basis is set up from this one through O(basis), with fresh IBB
        /// pricing, BasisKind NBB.Z and a dual-feasible start. OnInit builds a new basis only for
        /// NBB.O, so the basis set up here is kept. The caller must still assign Problem before
        /// running.
        /// </summary>
        public UBB CreateWarmStartSolver()
        {
            UBB solver = new UBB();
            solver.basis = new XAB(solver);
            solver.basis.O(basis);
            solver.primalPricing = solver.dualPricing = new IBB();
            solver.BasisKind = NBB.Z;
            solver.dualFeasibleStart = true;
            return solver;
        }

        public int RowCount
        {
            get { return rowCount; }
        }

        public int ColumnCount
        {
            get { return columnCount; }
        }

        public EBB Pricing
        {
            get { return dualPricing; }
        }

        public double PrimalTolerance
        {
            get { return primalTolerance; }
            set { primalTolerance = value; }
        }

        public double RelativePrimalTolerance
        {
            get { return relativePrimalTolerance; }
            set { relativePrimalTolerance = value; }
        }

        public double DualTolerance
        {
            get { return dualTolerance; }
            set { dualTolerance = value; }
        }

        public double PivotTolerance
        {
            get { return pivotTolerance; }
            set { pivotTolerance = value; }
        }

        public double EntryTolerance
        {
            get { return entryTolerance; }
            set { entryTolerance = value; }
        }

        public double DropTolerance
        {
            get { return dropTolerance; }
            set { dropTolerance = value; }
        }

        public int PrimalIterationCount
        {
            get { return primalIterations; }
        }

        public int DegeneratePrimalIterationCount
        {
            get { return degeneratePrimalIterations; }
        }

        public int DualIterationCount
        {
            get { return dualIterations; }
        }

        public int DegenerateDualIterationCount
        {
            get { return degenerateDualIterations; }
        }

        public OptimizationModelStatus ModelStatus
        {
            get { return status; }
        }

        public NBB BasisKind
        {
            get { return basisKind; }
            set { basisKind = value; }
        }

        public AQ Problem
        {
            get { return problem; }
            // Loads the dimensions and the column and row storage of the problem; columnCount
            // holds only the structural count until OnInit adds rowCount.
            set
            {
                problem = value;
                rowCount = problem.get_V();
                columnCount = problem.get_Z();
                columns = problem.ddm();
                rows = problem.ddn();
            }
        }

        /// <summary>
        /// Iterated casts SolutionReport back to PT, so the report must be of that type.
        /// </summary>
        protected override SolutionReport<Vector> CreateSolutionReport()
        {
            return new PT();
        }

        protected override void OnInit()
        {
            base.OnInit();
            rowCount = problem.get_V();
            // Each row adds one column; e.g. 3 rows and 5 structurals give columnCount 8, with the
            // row columns at indexes 5 to 7.
            columnCount = problem.get_Z() + rowCount;
            // With no rows and no columns, status becomes Optimal and the rest of the setup,
            // including the phase reset, is skipped.
            if (rowCount + columnCount == 0)
            {
                // Vacuous problem!
                status = OptimizationModelStatus.Optimal;
                return;
            }

            originalProblem = problem;

            cost = problem.abm;
            lower = problem.abn;
            upper = problem.abo;

            // Only NBB.O builds a new XAB basis from the bounds; any other kind keeps the basis
            // already held, such as the one from CreateWarmStartSolver.
            switch (basisKind)
            {
                case NBB.O:
                    {
                        basis = new XAB(this);
                        basis.GB(rowCount, lower, upper);
                        break;
                    }
            }

            primalPricing.O(basis);
            if (!ReferenceEquals(primalPricing, dualPricing))
            {
                dualPricing.O(basis);
            }

            // Vectors are reallocated only when the size differs from the last allocation, so
            // repeated solves of same-sized problems reuse them.
            if (rowCount != allocatedRows)
            {
                rhs = Vector.Create(rowCount);
                basicLower = Vector.Create(rowCount);
                basicUpper = Vector.Create(rowCount);
                basicValues = Vector.Create(rowCount);
                enteringColumn = Vector.CreateSparse(rowCount, 0.5);
                infeasibilities = Vector.CreateSparse(rowCount, 0.5);
                infeasibilities.set_AG(true);
                duals = Vector.Create(rowCount);
                rowOfInverse = Vector.CreateSparse(rowCount);
                allocatedRows = rowCount;
            }

            if (columnCount != allocatedColumns)
            {
                reducedCosts = Vector.Create(columnCount);
                pivotRow = Vector.CreateSparse(columnCount);
                allocatedColumns = columnCount;
            }

            if ((dualFeasibleStart))
            {
                this.status = OptimizationModelStatus.DualFeasible;
            }
            else
            {
                this.status = OptimizationModelStatus.Unknown;
            }

            // Start makes the next Iterate call load the data and refactor.
            this.phase = Phase.Start;
        }

        /// <summary>
        /// Loads costs and bounds of the current problem, including those of the basic variables.
        /// </summary>
        private void LoadProblemData()
        {
            cost = problem.abm;
            lower = problem.abn;
            upper = problem.abo;
            // Must run whenever problem, cost or the bound arrays are replaced, because
            // basicCosts, basicLower and basicUpper are gathered per basis position from them.
            basicCosts = basis.FB(cost);
            for (int i = 0; i < basicLower.Length; i++)
            {
                basicLower[i] = lower[basis.FB(i)];
                basicUpper[i] = upper[basis.FB(i)];
            }
            basis.FB(lower, upper);
        }

        private void EnterAuxiliaryProblem()
        {
            originalProblem = problem;
            // The auxiliary problem is built once and cached, so later entries into phase one
            // reuse it.
            if (auxiliaryProblem == null) auxiliaryProblem = CreateAuxiliaryProblem();
            problem = auxiliaryProblem;
            this.boundFlipping = false;
            savedDegenerateCount = degenerateCount;

            // With no auxiliary problem nothing is loaded; Iterate tests problem for null right
            // after this call and goes straight to dual phase two.
            if (problem == null) return;
            LoadProblemData();
            this.status = OptimizationModelStatus.Unknown;
        }

        private void LeaveAuxiliaryProblem()
        {
            // Reloading the data puts the original bounds and costs back into the position-indexed
            // copies that the auxiliary problem had replaced.
            problem = originalProblem;
            boundFlipping = false;
            degenerateCount = savedDegenerateCount;
            LoadProblemData();
        }

        /// <summary>
        /// Creates the auxiliary problem in which infinite bounds are replaced by finite ones.
        /// </summary>
        /// <returns>The auxiliary problem</returns>
        public AQ CreateAuxiliaryProblem()
        {
            // Each infinite lower bound becomes -1 and each infinite upper bound becomes 1, while
            // finite bounds become 0; a column infinite on both sides gets [-10000, 10000]. E.g.
            // [0, inf) becomes [0, 1], (-inf, 5] becomes [-1, 0], and (-inf, inf) becomes [-10000,
            // 10000].
            double[] ymin = new double[columnCount];
            double[] ymax = new double[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                if (Elementary.IsInfinite(problem.abn[i])) ymin[i] = -1;
                if (Elementary.IsInfinite(problem.abo[i])) ymax[i] = 1;
                if (ymax[i] * ymin[i] != 0)
                {
                    ymin[i] = -10000;
                    ymax[i] = 10000;
                }
            }

            // The auxiliary problem has the same row and structural counts and receives the
            // current cost array.
            return new AQ(this.rowCount, this.columnCount - this.rowCount, cost, ymin, ymax);
        }

        public bool UpdateBasis(int leavingRow, TP bound,
            int entering, SparseVector column, SparseVector inverseRow)
        {
            // The leaving bound passed in is overridden: a fixed leaving variable gets TP.Z, and
            // one with both bounds infinite gets TP.V. The position's bounds then become the
            // entering variable's bounds. The returned flag from the basis is treated by
            // DualIterate as a refactor request.
            int leaving = basis.FB(leavingRow);
            if (lower[leaving] == upper[leaving]) bound = TP.Z;
            else if (Elementary.IsInfinite(lower[leaving]))
            {
                if (Elementary.IsInfinite(upper[leaving]))
                    bound = TP.V;
            }

            bool b = basis.FB(leavingRow, bound, entering, column, inverseRow);
            basicLower[leavingRow] = lower[entering];
            basicUpper[leavingRow] = upper[entering];
            return b;
        }

        internal void AdjustRhsForNonbasic(MBB direction, int j)
        {
            // Moves column j's bound value c into rhs and nonbasicObjective: lower for TP.AB,
            // upper for TP.Z and TP.BB, zero otherwise. With MBB.O the sign is reversed, which
            // takes the same contribution back out, and the reduced cost of j is cleared.
            double c = 0d;
            switch (((UAB)basis).FB(j))
            {
                case TP.AB:
                    c = lower[j];
                    break;

                case TP.Z:
                case TP.BB:
                    c = upper[j];
                    break;
            }

            if (c != 0)
            {
                if (direction == MBB.O) c = -c;
                rhs.AddScaledInPlace(-c, columns[j]);
                nonbasicObjective += c * problem.abm[j];
            }

            if (direction == MBB.O) reducedCosts[j] = 0;
        }

        public bool FlipBound(int j)
        {
            // Moves a nonbasic variable to its opposite bound and returns false, changing nothing,
            // when the range is infinite or zero. E.g. bounds [2, 5] at TP.AB give g = 3:
            // nonbasicObjective gains 3 times cost[j] and rhs loses 3 times column j; at TP.BB g
            // is -3 instead.
            double g = upper[j] - lower[j];
            if (double.IsInfinity(g))
            {
                return false;
            }
            else if (g == 0)
            {
                return false;
            }
            else
            {
                switch (((UAB)basis).FB(j))
                {
                    case TP.AB:
                        basis.dga(j);
                        break;
                    case TP.BB:
                        g = -g;
                        basis.dga(j);
                        break;
                }
                nonbasicObjective += g * cost[j];
                rhs.AddScaledInPlace(-g, columns[j]);
                return true;
            }
        }

        internal VAB Basis
        {
            get { return basis; }
        }

        /// <summary>
        /// Widens the bounds of the basic variables so that the current basic values are within them.
        /// </summary>
        public void RelaxBoundsToBasicValues()
        {
            // E.g. a basic value of 7 with bounds [0, 5] widens them to [0, 7]; afterwards status
            // is Feasible and bounds count as perturbed.
            for (int i = 0; i < basis.get_FB(); i++)
            {
                int j = basis.FB(i);
                upper[j] = Math.Max(upper[j], basicValues[i]);
                lower[j] = Math.Min(lower[j], basicValues[i]);
            }

            boundsPerturbed = true;
            status = OptimizationModelStatus.Feasible;
        }

        /// <summary>
        /// Helper function. Returns true if variable is fixed.
        /// </summary>
        /// <param name="i">Variable index</param>
        /// <returns>True if variable is fixed, false otherwise</returns>
        public bool IsFixed(int i)
        {
            return (lower[i] == upper[i]);
        }

        /// <summary>
        /// Helper function. Returns true if variable is (finitely) bounded.
        /// </summary>
        /// <param name="i">Variable index</param>
        /// <returns>True if variable is finitely bounded, false otherwise</returns>
        public bool IsBounded(int i)
        {
            return (Elementary.IsFinite(lower[i]) && Elementary.IsFinite(upper[i]));
        }

        /// <summary>
        /// Perturb bounds
        /// </summary>
        public void PerturbBounds()
        {
            // replace with copies
            if (ReferenceEquals(lower, problem.abn))
            {
                // The bounds are cloned before writing, so problem.abn and abo keep the values
                // that RestoreBounds returns to.
                lower = (double[])problem.abn.Clone();
                upper = (double[])problem.abo.Clone();
            }
            // push active bounds out
            double t = DefaultTolerance;
            // Only basic, non-fixed variables within DefaultTolerance of a bound are moved, each
            // by the factor 1 ∓ t(1 + r) with r in [0, 1); e.g. with t = 1e-7 and r = 0.5, an
            // upper bound of 100 becomes 100(1 + 1.5e-7). Because the lower bound is tested first,
            // a value near both bounds moves only the lower one.
            for (int i = 0; i < basis.get_FB(); i++)
            {
                int r = basis.FB(i);
                if (!IsFixed(r))
                {
                    if (Math.Abs(basicValues[i] - lower[r]) < t)
                    {
                        basicLower[i] = (lower[r] *= 1d - t * (1 + random.NextDouble()));
                    }
                    else if (Math.Abs(basicValues[i] - upper[r]) < t)
                    {
                        basicUpper[i] = (upper[r] *= 1d + t * (1 + random.NextDouble()));
                    }
                }
            }
            boundsPerturbed = true;
        }

        /// <summary>
        /// Resets pushed-out bounds back to original values
        /// </summary>
        public void RestoreBounds()
        {
            if (boundsPerturbed)
            {
                // Points lower and upper back at the problem's arrays, which drops the perturbed
                // copies, and then re-syncs the per-position bounds.
                lower = problem.abn;
                upper = problem.abo;
                for (int i = 0; i < basis.get_FB(); i++)
                {
                    int r = basis.FB(i);
                    basicLower[i] = lower[r];
                    basicUpper[i] = upper[r];
                }
                boundsPerturbed = false;
            }
        }

        public void PerturbCostsIfDegenerate(double fracThreshold)
        {
            // Counts distinct structural costs after sorting, ignoring NaN values. E.g. 100 costs
            // with 20 distinct values and threshold 0.25: 20 < 25, so costs are perturbed.
            double[] tmpy = new double[columnCount - rowCount];
            System.Array.Copy(cost, tmpy, tmpy.Length);
            System.Array.Sort(tmpy, 0, tmpy.Length);

            double prev = tmpy[0];
            int numDistinct = 1;
            for (int i = 1; i < tmpy.Length; i++)
            {
                if (tmpy[i] != prev)
                {
                    if (!Elementary.IsNaN(tmpy[i]))
                    {
                        numDistinct++;
                        prev = tmpy[i];
                    }
                }
            }
            if (numDistinct < fracThreshold * tmpy.Length)
            {
                PerturbCosts(false);
            }
        }

        /// <summary>
        /// Perturbs the costs of the structural variables to avoid degeneracy.
        /// </summary>
        /// <param name="isPrimal">If true, variables with large reduced costs are left alone.</param>
        public void PerturbCosts(bool isPrimal)
        {
            // The costs are cloned before writing, so problem.abm keeps the values that
            // RestoreCosts copies back.
            if (ReferenceEquals(cost, problem.abm))
                cost = (double[])problem.abm.Clone();
            // bigEps is 100 times dualTolerance. Each perturbation is scaled down by tens until it
            // is at most smallEps, the smaller of 1000 times dualTolerance and 1e-4 times the
            // average absolute structural cost. It is then scaled up by tens until it is at least
            // smallerEps, the smaller of 0.01 times dualTolerance and 1e-5.
            double bigEps = 100 * dualTolerance,
                relative = 0.00001,
                smallerEps = Math.Min(0.01 * dualTolerance, relative),
                smallEps = Math.Min(1000 * dualTolerance, relative * 10 * Extreme.Mathematics.CoreImplementations.LinearAlgebra.OneNorm(columnCount - rowCount, (ArraySlice<double>)cost) / (columnCount - rowCount));

            for (int i = 0; i < columnCount - rowCount; i++)
            {
                // Exclude fixed and free variables
                if (((UAB)basis).FB(i) != TP.Z &&
                    ((UAB)basis).FB(i) != TP.V &&
                    cost[i] != 0)
                {
                    // In primal mode, a column whose reduced cost already exceeds bigEps in
                    // magnitude keeps its cost.
                    if (isPrimal && (Math.Abs(reducedCosts.GetValue(i)) > bigEps)) continue;

                    // E.g. dualTolerance 1e-7 and average |cost| 1 give bigEps 1e-5, smallEps 1e-4
                    // and smallerEps 1e-9. A cost of 2 gives diff 3e-5; a column with 3 nonzeros
                    // keeps factor 1, and with r = 0.5 diff becomes 4.5e-5, already in range, so
                    // it is used unchanged.
                    double diff = bigEps + relative * Math.Abs(cost[i]),
                        rand = 1d + random.NextDouble();

                    diff *= UBB.densityFactors[Math.Min(10, columns[i].NonzeroCount)];
                    diff *= rand;
                    while (diff > smallEps) diff /= 10;
                    while (diff > 0 && diff < smallerEps) diff *= 10;

                    // Columns with a finite upper bound have their cost raised, and those with an
                    // infinite upper bound have it lowered.
                    if (!double.IsInfinity(upper[i]))
                        cost[i] += diff;
                    else
                        cost[i] -= diff;
                }
            }
            // nonbasicObjective depends on cost, so it is recomputed here.
            ComputeNonbasicObjective();
            costsPerturbed = true;
        }

        /// <summary>
        /// Recovers the original cost vector
        /// </summary>
        public void RestoreCosts()
        {
            if (costsPerturbed)
            {
                // Copies the values back rather than re-pointing the array, so cost stays a
                // private copy and later perturbations need no new clone.
                System.Array.Copy(problem.abm, cost, cost.Length);
                costsPerturbed = false;
                ComputeNonbasicObjective();
            }
        }

        /// <summary>
        /// Recalculates the objective contribution of the nonbasic variables
        /// </summary>
        private void ComputeNonbasicObjective()
        {
            // Starts from problem.abl except in dual phase one, where it starts at 0. Each
            // nonbasic column adds cost times its bound: lower for TP.Z and TP.AB, upper for
            // TP.BB. Basic and TP.V columns add nothing.
            this.nonbasicObjective = !InDualPhaseOne ? problem.abl : 0;
            for (int i = 0; i < columnCount; i++)
            {
                switch (((UAB)basis).FB(i))
                {
                    case TP.Z:
                    case TP.AB:
                        nonbasicObjective += cost[i] * lower[i];
                        break;
                    case TP.BB:
                        nonbasicObjective += cost[i] * upper[i];
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true while the solver works on the auxiliary (phase one) problem.
        /// </summary>
        internal bool InDualPhaseOne
        {
            get { return phase == Phase.DualPhaseOne || phase == Phase.EnterDualPhaseOne; }
        }

        protected override void Iterate()
        {
            // step is the phase to run now and phase is where the next call resumes. A transition
            // that continues within this call sets both and breaks out of the switch to loop
            // again, while a return ends this call.
            Phase step = phase;
            while (true)
            {
                switch (step)
                {
                    case Phase.Start:
                        // Without a dual-feasible start, costs are perturbed when fewer than a
                        // quarter of the structural costs are distinct.
                        if (!this.dualFeasibleStart)
                        {
                            PerturbCostsIfDegenerate(0.25);
                        }
                        LoadProblemData();
                        phase = Phase.Refactor;
                        step = Phase.Refactor;
                        break;

                    case Phase.Refactor:
                        // After refactoring, basic values and reduced costs are rebuilt and
                        // wrongly signed nonbasic bounds are flipped; only then is dual
                        // feasibility tested to choose between dual phase one and dual phase two.
                        Refactor();
                        ComputeBasicSolution();
                        ComputeReducedCosts();
                        CorrectDualInfeasibilities();

                        // In feasibility mode a primal feasible basis ends this call. With
                        // perturbed costs, only the costs are restored and phase stays Refactor,
                        // so the next call checks again on the true costs.
                        if (stopWhenFeasible)
                        {
                            if (IsPrimalFeasible())
                            {
                                if (costsPerturbed)
                                {
                                    RestoreCosts();
                                    return;
                                }
                                status = OptimizationModelStatus.Feasible;
                                return;
                            }
                        }

                        if (IsDualFeasible())
                        {
                            phase = Phase.DualPhaseTwo;
                            step = Phase.DualPhaseTwo;
                            break;
                        }

                        phase = Phase.EnterDualPhaseOne;
                        step = Phase.EnterDualPhaseOne;
                        break;

                    case Phase.EnterDualPhaseOne:
                        // After the switch, bounds are restored and every derived quantity is
                        // recomputed against the auxiliary problem's bounds; degenerate counting
                        // then starts over.
                        EnterAuxiliaryProblem();

                        if (problem == null)
                        {
                            status = OptimizationModelStatus.DualFeasible;
                            LeaveAuxiliaryProblem();
                            step = Phase.EnterDualPhaseTwo;
                            break;
                        }

                        RestoreBounds();
                        ComputeBasicSolution();
                        ComputeReducedCosts();
                        CorrectDualInfeasibilities();

                        this.degenerateCount = 0;
                        phase = Phase.DualPhaseOne;
                        step = Phase.DualPhaseOne;
                        break;

                    case Phase.DualPhaseOne:
                        // Each call performs at most one dual pivot. A failed ratio test or a
                        // refactor request is handled here by refactoring and recomputing, and
                        // phase stays DualPhaseOne.
                        switch (DualIterate())
                        {
                            case PivotResult.RatioTestFailed:
                            case PivotResult.NeedsRefactorization:
                                Refactor();
                                ComputeBasicSolution();
                                ComputeReducedCosts();
                                return;

                            case PivotResult.NoLeavingVariable:
                                // With no leaving row, phase one has ended. A phase-one objective
                                // above -dualTolerance counts as dual feasible for the original
                                // problem; e.g. -1e-6 falls below -1e-7 and gives DualInfeasible.
                                LeaveAuxiliaryProblem();

                                if (stopWhenFeasible)
                                {
                                    if (costsPerturbed)
                                    {
                                        RestoreCosts();
                                    }
                                    if (IsPrimalFeasible())
                                    {
                                        ComputeBasicSolution();
                                        status = OptimizationModelStatus.Feasible;
                                        return;
                                    }
                                }

                                if (objectiveValue > -this.dualTolerance)
                                {
                                    status = OptimizationModelStatus.DualFeasible;
                                    phase = Phase.EnterDualPhaseTwo;
                                    return;
                                }

                                status = OptimizationModelStatus.DualInfeasible;
                                return;

                            case PivotResult.NoEnteringVariable:
                                // With no entering column and perturbed costs, the costs are
                                // restored and the next call refactors; without perturbation the
                                // outcome is DualUnbounded.
                                if (costsPerturbed)
                                {
                                    RestoreCosts();
                                    phase = Phase.Refactor;
                                    return;
                                }

                                status = OptimizationModelStatus.DualUnbounded;
                                return;

                            default:
                                return;
                        }

                    case Phase.EnterDualPhaseTwo:
                        // RestoreBounds and basis.dgb() come first, so the recomputation below
                        // uses the restored bounds.
                        RestoreBounds();
                        basis.dgb();
                        ComputeBasicSolution();
                        ComputeReducedCosts();
                        CorrectDualInfeasibilities();

                        if (stopWhenFeasible && IsPrimalFeasible())
                        {
                            status = OptimizationModelStatus.Feasible;
                            return;
                        }

                        this.degenerateCount = 0;
                        phase = Phase.DualPhaseTwo;
                        step = Phase.DualPhaseTwo;
                        break;

                    case Phase.DualPhaseTwo:
                        switch (DualIterate())
                        {
                            case PivotResult.RatioTestFailed:
                            case PivotResult.NeedsRefactorization:
                                phase = Phase.Refactor;
                                return;

                            case PivotResult.NoLeavingVariable:
                                // With no leaving row the basis is primal feasible. If costs were
                                // perturbed or basis.get_GB() exceeds 5, a primal pass follows on
                                // the true costs before Optimal can be reported.
                                if (costsPerturbed || basis.get_GB() > 5)
                                {
                                    status = OptimizationModelStatus.Feasible;
                                    phase = Phase.EnterPrimal;
                                    return;
                                }

                                status = OptimizationModelStatus.Optimal;
                                return;

                            case PivotResult.NoEnteringVariable:
                                if (costsPerturbed)
                                {
                                    RestoreCosts();
                                    phase = Phase.Refactor;
                                    return;
                                }
                                status = OptimizationModelStatus.DualUnbounded;
                                return;

                            default:
                                return;
                        }

                    case Phase.EnterPrimal:
                        // Restoring the costs changes the reduced costs, so they are recomputed
                        // before primal pivoting resumes from the current basic values.
                        RestoreCosts();
                        basis.dgb();
                        ComputeReducedCosts();
                        phase = Phase.Primal;
                        step = Phase.Primal;
                        break;

                    case Phase.Primal:
                        switch (PrimalIterate())
                        {
                            case PivotResult.NoEnteringVariable:
                                // With perturbed bounds, a primal optimum is not final: bounds are
                                // restored and dual phase two runs again on them.
                                if (boundsPerturbed)
                                {
                                    RestoreBounds();
                                    status = OptimizationModelStatus.DualFeasible;
                                    phase = Phase.EnterDualPhaseTwo;
                                    return;
                                }
                                status = OptimizationModelStatus.Optimal;
                                return;

                            case PivotResult.NeedsRefactorization:
                                // Only refactors here; phase stays Primal, so the next call keeps
                                // pivoting.
                                Refactor();
                                return;

                            case PivotResult.NoLeavingVariable:
                                break;

                            default:
                                return;
                        }

                        // A primal blocking failure becomes dual unbounded if that was suspected
                        // earlier. An unbounded status set by the pivot is kept. Otherwise it is
                        // reported as infeasible.
                        if (status == OptimizationModelStatus.Unbounded)
                        {
                            return;
                        }
                        if (status == OptimizationModelStatus.MaybeDualUnbounded)
                        {
                            status = OptimizationModelStatus.DualUnbounded;
                            return;
                        }
                        status = OptimizationModelStatus.Infeasible;
                        return;

                    default:
                        return;
                }
            }
        }

        protected override void Iterated()
        {
            // Runs after every iteration. The full variable vector and the multipliers are written
            // into problem.abw and problem.AB, and the report receives the status and
            // objectiveValue.
            AssembleSolution();
            AssembleMultipliers();

            // Generate solution report

            PT report = SolutionReport as PT;

            report.ModelStatus = status;
            report.OptimalValue = objectiveValue;

            Vector x = problem.abw;
            Vector y = problem.AB;

            switch (status)
            {
                // Optimal reports success with the multipliers. Unbounded and DualUnbounded report
                // a divergent failure, Infeasible and Invalid a bad-function failure, and every
                // other status an iteration-limit failure.
                case OptimizationModelStatus.Optimal:
                    ReportSuccess(x, Double.NaN);
                    report.set_O(y);
                    return;

                case OptimizationModelStatus.Unbounded:

                case OptimizationModelStatus.DualUnbounded:
                    ReportFailure(x, Double.NaN, AlgorithmStatus.Divergent);
                    return;

                case OptimizationModelStatus.Infeasible:

                case OptimizationModelStatus.Invalid:
                    ReportFailure(x, Double.NaN, AlgorithmStatus.BadFunction);
                    return;

                default:
                    ReportFailure(x, Double.NaN, AlgorithmStatus.IterationLimitExceeded);
                    return;
            }
        }

        protected override AlgorithmStatus TestConvergence()
        {
            // While any perturbation is in place the run stays Busy whatever the status, so an
            // optimum on perturbed data is never reported as converged.
            if (costsPerturbed || boundsPerturbed)
            {
                return AlgorithmStatus.Busy;
            }
            else
            {
                // Optimal converges unless the solver is in dual phase one. Infeasible and Invalid
                // give BadFunction, the unbounded and dual-infeasible statuses give Divergent, and
                // Feasible converges only in feasibility mode.
                switch (status)
                {
                    case OptimizationModelStatus.Optimal:
                        if (InDualPhaseOne)
                        {
                            return AlgorithmStatus.Busy;
                        }
                        else if ((costsPerturbed == false) && boundsPerturbed == false)
                        {
                            return AlgorithmStatus.Converged;
                        }
                        else
                        {
                            return AlgorithmStatus.Busy;
                        }

                    case OptimizationModelStatus.Infeasible:

                    case OptimizationModelStatus.Invalid:
                        return AlgorithmStatus.BadFunction;

                    case OptimizationModelStatus.Unbounded:
                    case OptimizationModelStatus.DualUnbounded:
                    case OptimizationModelStatus.DualInfeasible:
                        return AlgorithmStatus.Divergent;

                    case OptimizationModelStatus.Feasible:
                        if (stopWhenFeasible)
                        {
                            return AlgorithmStatus.Converged;
                        }
                        return AlgorithmStatus.Busy;

                    default:
                        return AlgorithmStatus.Busy;

                }
            }
        }

        public OptimizationModelStatus FindFeasiblePoint()
        {
            // The run ends at the first primal feasible basis, and the final status is returned.
            this.stopWhenFeasible = (true);
            Run();
            return status;
        }

        public OptimizationModelStatus Solve()
        {
            return Solve((ParallelOptions)null);
        }

        public OptimizationModelStatus Solve(ParallelOptions parallelOptions)
        {
            Run(parallelOptions);
            return status;
        }

        private void ComputeRowOfInverse(int row)
        {
            // One sparse unit vector is kept and re-zeroed on each call. The unit vector for the
            // given position is passed through get_PC().CB into rowOfInverse, which the pivot-row
            // builders and UpdateBasis read.
            if (unitVector == null)
            {
                unitVector = Vector.CreateSparse(rowCount, 1);
            }
            else
            {
                unitVector.SetToZero();
            }
            unitVector.AG(1, row);
            get_PC().CB(unitVector, rowOfInverse);
        }

        private SparseVector PriceColumns(int start, int end, SparseVector result, double[] denseRow)
        {
            // For each structural column in [start, end) whose attribute is not TP.O, takes the
            // sparse dot product of the column with denseRow (rowOfInverse scattered densely).
            // Sums above entryTolerance are stored into result at index k.
            TP[] attributeSet = ((UAB)basis).O;
            Vector[] cols = columns;
            for (int k = start; k < end; k++)
            {
                if (attributeSet[k] != TP.O)
                {
                    LV<double> column = ((TU<double>)cols[k]).LF();
                    int first = column.get_V();
                    int last = column.get_Z();
                    int[] idx = column.get_O();
                    double[] val = column.get_O();
                    double sum = 0d;
                    for (int t = first; t < last; t++)
                    {
                        sum += val[t] * denseRow[idx[t]];
                    }
                    if (Math.Abs(sum) > entryTolerance && ((UAB)basis).FB(k) != TP.O)
                    {
                        result.AG(sum, k);
                    }
                }
            }
            return result;
        }

        private SparseVector GetLocalRow()
        {
            SparseVector row;
            // The thread's cached row is replaced when missing or shorter than the structural
            // count. It is zeroed on every call, because ThreadLocal values persist between
            // parallel loops.
            if (!localRows.IsValueCreated || (row = localRows.Value).Length < columnCount - rowCount)
            {
                localRows.Value = row = Vector.CreateSparse(columnCount - rowCount);
            }
            row.SetToZero();
            return row;
        }

        private void ComputePivotRowByColumns(int k)
        {
            LV<double> pivotStorage = ((TU<double>)rowOfInverse).LF();
            int start = pivotStorage.get_V();
            int end = pivotStorage.get_Z();
            int[] pivotIndex = pivotStorage.get_O();
            double[] pivotValue = pivotStorage.get_O();
            TP[] attributeSet = ((UAB)basis).O;
            // rowOfInverse is scattered once into a dense array, so each column's dot product
            // needs only direct lookups; the same entries are zeroed after pricing.
            if (scatteredRow == null)
            {
                scatteredRow = Vector.Create(rowOfInverse.Length);
            }
            double[] denseRow = scatteredRow.StorageArray;
            for (int i = start; i < end; i++) denseRow[pivotIndex[i]] = pivotValue[i];

            // Price columns independently
            if (k > 1)
            {
                // Structural columns are split into ranges of 1 + n / k; each worker prices into
                // its thread-local row, and MergeLocalRow adds the row into pivotRow. E.g. 12000
                // columns and k = 3 give ranges of 4001 columns.
                int span = 1 + (columnCount - rowCount) / k;

                OrderablePartitioner<Tuple<int, int>> ranges =
                    Partitioner.Create(0, columnCount - rowCount, span);
                ParallelOptions parallelOptions = new ParallelOptions();
                parallelOptions.MaxDegreeOfParallelism = k;

                Parallel.ForEach<Tuple<int, int>, SparseVector>(ranges, parallelOptions, CreateLocalRow,
                    (range, loopState, index, localRow) =>
                    {
                        return PriceColumns(range.Item1, range.Item2, localRow, denseRow);
                    },
                    MergeLocalRow);
            }
            else
            {
                PriceColumns(0, columnCount - rowCount, pivotRow, denseRow);
            }
            for (int i = start; i < end; i++) denseRow[pivotIndex[i]] = 0;

            // A row column's pivot entry is the rowOfInverse value itself, stored at columnCount -
            // rowCount + r; e.g. with 5 structurals, row 2 maps to column 7.
            pivotRow.AG(pivotRow.NonzeroCount + pivotStorage.get_O());
            for (int i = pivotStorage.get_V(); i < end; i++)
            {
                int attr_j = columnCount - rowCount + pivotIndex[i];
                if (attributeSet[attr_j] == TP.O)
                {
                    continue;
                }
                pivotRow.AG(pivotValue[i], attr_j);
            }
        }

        private void ComputePivotRowByRows()
        {
            LV<double> pivotStorage = ((TU<double>)rowOfInverse).LF();
            int start = pivotStorage.get_V();

            int end = pivotStorage.get_Z();
            int[] pivotIndex = pivotStorage.get_O();
            double[] pivotValue = pivotStorage.get_O();

            TP[] attributeSet = ((UAB)basis).O;

            // For each nonzero of rowOfInverse at row r, row r scaled by that value is added into
            // the dense work array for every column whose attribute is not TP.O. pivotRow.CG is
            // called for a column when its work entry is found at zero, and pivotRow.AG(work) then
            // takes the accumulated values.
            double[] work = rowWork;
            for (; start < end; start++)
            {
                double pivotDotEntering = pivotValue[start];
                LV<double> row = rows[pivotIndex[start]];

                int[] idx = row.get_O();
                double[] val = row.get_O();

                for (int j = row.get_V(), exitEnd = row.get_Z(); j < exitEnd; j++)
                {
                    int zindx = idx[j];
                    if (attributeSet[zindx] != TP.O)
                    {
                        double enterVal = pivotDotEntering * val[j];
                        double temp = work[zindx];
                        if (temp == 0d)
                            pivotRow.CG(zindx);
                        else
                            enterVal += temp;
                        work[zindx] = enterVal;
                    }
                }
            }
            pivotRow.AG(work);

            // As in the column-wise builder, the row columns receive the rowOfInverse values at
            // columnCount - rowCount + r, skipping TP.O attributes.
            pivotRow.AG(pivotRow.NonzeroCount + pivotStorage.get_O());
            for (int i = pivotStorage.get_V(); i < end; i++)
            {
                int attr_j = columnCount - rowCount + pivotIndex[i];
                if (attributeSet[attr_j] == TP.O)
                {
                    continue;
                }
                pivotRow.AG(pivotValue[i], attr_j);
            }
        }

        private void ComputePivotRow()
        {
            // pivotRow is cleared first because both builders add into it.
            pivotRow.SetValue(0);

            int k = 1;

            // k is the worker count for column-wise pricing. It is 1 unless there are more than
            // 4000 structural columns; otherwise it is structural / 4000, capped at HL.get_O() /
            // 2.
            if (columnCount - rowCount > ColumnsPerThread)
            {
                k = Math.Min((columnCount - rowCount) / ColumnsPerThread, HL.get_O() / 2);
            }

            // Row-wise building is chosen when nonzeros times min(columnCount / rowCount, 3) times
            // (1 + k) is below 0.8 times the vector length times rowCount. E.g. 100 rows and k = 1
            // allow up to 1333 nonzeros, more than the vector can hold, so rows are used; 2 rows,
            // 10 columns and 2 nonzeros give 12 against 3.2, so columns are used.
            int mediocre = Math.Min(columnCount / rowCount, 3);
            if ((double)rowOfInverse.NonzeroCount * (double)mediocre * (1 + k) < 0.8 * rowOfInverse.Length * rowCount)
            {
                if (rowWork == null)
                {
                    rowWork = new double[columnCount - rowCount];
                }
                ComputePivotRowByRows();
                return;
            }
            ComputePivotRowByColumns(k);
        }

        public double ShiftCosts(double multiplier, int index, double shift)
        {
            if (shift < -0.1)
            {
                largeShiftCount++;
            }
            // The shift actually applied is always entryTolerance, and it is also the return
            // value. The cost and reduced cost of column index move so that its reduced cost
            // becomes shift times multiplier times pivotRow[index]; the cost array is cloned
            // before the first write.
            shift = entryTolerance;
            double relTol = shift * multiplier * pivotRow[index] - reducedCosts[index];
            if (relTol != 0)
            {
                if (ReferenceEquals(cost, problem.abm))
                {
                    cost = (double[])problem.abm.Clone();
                }
                costsPerturbed = true;
                cost[index] += relTol;
                reducedCosts[index] = reducedCosts[index] + relTol;
            }
            LV<double> tempSet = ((TU<double>)pivotRow).LF();

            for (int start = tempSet.get_V(); start < tempSet.get_Z(); start++)
            {
                int idx = tempSet.get_O()[start];
                TP att = ((UAB)basis).FB(idx);

                if (att == TP.O || att == TP.Z)
                {
                    continue;
                }

                // Every other nonbasic column in the pivot row that is not TP.Z is pushed just far
                // enough to reach the shifted ratio within dualTolerance, in the direction its
                // bound allows. E.g. shift 1e-12, multiplier 1, entry 2, reduced cost -1e-6 and
                // dualTolerance 1e-7 give relTol of about 9e-7, so the reduced cost rises to about
                // -1e-7.
                if (idx != index)
                {
                    double mult = multiplier * tempSet.get_O()[start];
                    relTol = 0;
                    if (mult > 0 && ((UAB)basis).FB(idx) != TP.BB)
                    {
                        relTol = Math.Max(shift * mult - reducedCosts[idx] - dualTolerance, 0);
                    }
                    else if (mult < 0 && ((UAB)basis).FB(idx) != TP.AB)
                    {
                        relTol = Math.Min(shift * mult - reducedCosts[idx] + dualTolerance, 0);
                    }
                    if (relTol != 0)
                    {
                        if (ReferenceEquals(cost, problem.abm))
                        {
                            cost = (double[])problem.abm.Clone();
                        }
                        costsPerturbed = true;
                        cost[idx] += relTol;
                        reducedCosts[idx] = reducedCosts[idx] + relTol;
                    }
                }
            }
            return shift;
        }

        private void UpdateBasicValues(double step, SparseVector column)
        {
            // Adds step times the column to each basic value the sparse column touches, then
            // recomputes that position's infeasibility with tolerance primalTolerance plus |value|
            // times relativePrimalTolerance. Positions the column does not touch keep their
            // entries.
            double[] upperBounds = basicUpper.StorageArray;
            double[] lowerBounds = basicLower.StorageArray;

            LV<double> u = ((TU<double>)column).LF();

            for (int start = u.get_V(); start < u.get_Z(); start++)
            {
                int j = u.get_O()[start];
                double u_j = step * u.get_O()[start];

                double value = basicValues.GetValue(j) + u_j;
                basicValues.SetValue(value, j);

                double tolerance = primalTolerance + Math.Abs(value) * relativePrimalTolerance;

                double ub = upperBounds[j];
                if (Elementary.IsFinite(ub))
                {
                    double excess = value - ub;
                    if (excess > tolerance)
                    {
                        // In dual phase one only a violated bound equal to 0 is recorded. A
                        // violated nonzero upper bound falls through to the lower-bound test
                        // instead of being stored.
                        if (!InDualPhaseOne || ub == 0d)
                        {
                            infeasibilities[j] = excess;
                            continue;
                        }
                    }
                }

                double lb = lowerBounds[j];
                if (Elementary.IsFinite(lb))
                {
                    double shortfall = value - lb;
                    if (shortfall < -tolerance)
                    {
                        if (!InDualPhaseOne || lb == 0d)
                        {
                            infeasibilities[j] = shortfall;
                            continue;
                        }
                    }
                }
                infeasibilities[j] = 0d;
            }
        }

        private void UpdateReducedCostRange(int lo, int hi, int[] indices, double[] values, double step)
        {
            // Subtracts step times the pivot-row entry from each listed column's reduced cost,
            // skipping TP.O attributes, and stores results below dropTolerance as zero. Each call
            // covers one slice [lo, hi) of the row's storage.
            for (; lo < hi; lo++)
            {
                int i = indices[lo];
                double row_i = values[lo];
                if (((UAB)basis).FB(i) != TP.O)
                {
                    double d_i = reducedCosts.GetValue(i) - step * row_i;
                    if (Math.Abs(d_i) < dropTolerance)
                    {
                        d_i = 0;
                    }
                    reducedCosts.SetValue(d_i, i);
                }
            }
        }

        private double UpdateReducedCosts(int entering, int leavingRow, double step, DenseVector costs, SparseVector row)
        {
            // A step below dropTolerance changes nothing, including the leaving and entering
            // entries.
            if (Math.Abs(step) < dropTolerance)
            {
                return 0d;
            }

            int leaving = basis.FB(leavingRow);
            double result = 0d;
            LV<double> storage = ((TU<double>)row).LF();

            // Runs in parallel only when the entry count gives at least two threads of 10000
            // entries, capped at HL.get_O(); each thread gets a slice of 1 + entries / threads.
            int threads = Math.Min(storage.get_O() / EntriesPerThread, HL.get_O());
            if (threads > 1)
            {
                OrderablePartitioner<Tuple<int, int>> ranges =
                    Partitioner.Create(storage.get_V(), storage.get_Z(), 1 + storage.get_O() / threads);

                Action<Tuple<int, int>> body = (range) =>
                {
                    UpdateReducedCostRange(range.Item1, range.Item2, storage.get_O(), storage.get_O(), step);
                };

                Parallel.ForEach(ranges, body);
            }
            else
            {
                UpdateReducedCostRange(storage.get_V(), storage.get_Z(), storage.get_O(), storage.get_O(), step);
            }

            // Nonbasic columns at lower with reduced cost below -dualTolerance, and those at upper
            // with reduced cost above dualTolerance, are flipped by their bound range. rhs and
            // nonbasicObjective shift accordingly, and the basic values move by
            // get_PC().BB(delta). objectiveValue gains the nonbasic price plus the change in basic
            // cost.
            if (boundFlipping)
            {
                SparseVector delta = Vector.CreateSparse(rowCount);
                double rhsPrice = 0;
                flippedColumns.Clear();

                for (int i = 0; i < columnCount; i++)
                {
                    switch (((UAB)basis).FB(i))
                    {
                        case TP.O:
                        case TP.Z:
                            continue;
                    }

                    if (((UAB)basis).FB(i) == TP.AB && reducedCosts.GetValue(i) < -dualTolerance)
                    {
                        flippedColumns.Add(i);
                        double diff = upper[i] - lower[i];
                        delta.AddScaledInPlace(-diff, columns[i]);
                        rhsPrice += diff * cost[i];
                    }
                    else if (((UAB)basis).FB(i) == TP.BB)
                    {
                        if (reducedCosts.GetValue(i) > dualTolerance)
                        {
                            flippedColumns.Add(i);
                            double diff = upper[i] - lower[i];
                            delta.AddScaledInPlace(diff, columns[i]);
                            rhsPrice -= diff * cost[i];
                        }
                    }
                }

                if (flippedColumns.Count > 0)
                {
                    nonbasicObjective += rhsPrice;
                    SparseVector change = Vector.CreateSparse(rowCount);
                    get_PC().BB(delta, change);
                    rhs.AddInPlace(delta);

                    UpdateBasicValues(1, change);
                    rhsPrice += change.DotProduct(basicCosts);
                    objectiveValue += rhsPrice;
                }
            }
            // After the pivot the leaving variable's reduced cost is -step and the entering one's
            // is 0.
            costs[leaving] = -step;
            costs[entering] = 0;
            return result;
        }

        private void ApplyBoundFlips()
        {
            // DualIterate calls this after UpdateBasis, so flipped columns are handed to the basis
            // only once the pivot has been recorded.
            if (boundFlipping)
            {
                ((UAB)basis).FB(flippedColumns);
            }
        }

        private void ComputeInfeasibilities()
        {
            // Rebuilds every basis position's entry with the same tolerance rules as
            // UpdateBasicValues. E.g. a value of 1.5 with upper 1 stores 0.5; in dual phase one
            // only bounds equal to 0 count.
            infeasibilities.SetToZero();

            double[] upperBounds = basicUpper.StorageArray;
            double[] lowerBounds = basicLower.StorageArray;

            if (InDualPhaseOne)
            {
                for (int i = 0; i < basicValues.Length; i++)
                {
                    double val = basicValues[i];
                    double ub = upperBounds[i];
                    double tolerance = primalTolerance + Math.Abs(val) * relativePrimalTolerance;

                    if (Elementary.IsFinite(ub))
                    {
                        double diff = val - ub;
                        if (diff > tolerance && ub == 0)
                        {
                            infeasibilities.AG(diff, i);
                            continue;
                        }
                    }

                    double lb = lowerBounds[i];
                    if (Elementary.IsFinite(lb))
                    {
                        double diff = val - lb;
                        if (diff < -tolerance && lb == 0)
                        {
                            infeasibilities.AG(diff, i);
                        }
                    }
                }
                return;
            }

            for (int i = 0; i < basicValues.Length; i++)
            {
                double val = basicValues[i];
                double ub = upperBounds[i];
                double tolerance = primalTolerance + Math.Abs(val) * relativePrimalTolerance;

                if (Elementary.IsFinite(ub))
                {
                    double diff = val - ub;
                    if (diff > tolerance)
                    {
                        infeasibilities.AG(diff, i);
                        continue;
                    }
                }

                double lb = lowerBounds[i];
                if (Elementary.IsFinite(lb))
                {
                    double diff = val - lb;
                    if (diff < -tolerance)
                    {
                        infeasibilities.AG(diff, i);
                    }
                }
            }
        }

        private void ComputeBasicSolution()
        {
            // rhs is rebuilt from the nonbasic bounds (lower for TP.AB, upper for TP.Z and TP.BB),
            // and basic values come from get_PC().BB(rhs). Infeasibilities and both objective
            // values are then recomputed, so the incremental updates start again from exact
            // values.
            rhs.SetValue(0);
            for (int i = 0; i < ((UAB)basis).O.Length; i++)
            {
                switch (((UAB)basis).FB(i))
                {
                    case TP.AB:
                        double temp = lower[i];
                        if (temp != 0)
                        {
                            rhs.AddScaledInPlace(-temp, columns[i]);
                        }
                        break;
                    case TP.Z:
                    case TP.BB:
                        double temp2 = upper[i];
                        if (temp2 != 0)
                        {
                            rhs.AddScaledInPlace(-temp2, columns[i]);
                        }
                        break;
                }
            }

            get_PC().BB(rhs, basicValues);

            ComputeInfeasibilities();

            ComputeNonbasicObjective();
            objectiveValue = nonbasicObjective + basicValues.DotProduct(basicCosts);
        }

        private void ComputeReducedCosts()
        {
            // The duals come from basicCosts passed through get_PC().CB, and each reduced cost is
            // cost minus column dotted with duals; e.g. cost 3 and a dot product of 2.5 give 0.5.
            // Values within dropTolerance are stored as zero.
            basicCosts.CopyTo(duals, 0);
            get_PC().CB(duals, duals);
            reducedCosts.SetValue(0);
            for (int i = 0; i < columnCount; i++)
            {
                double val = cost[i] - columns[i].DotProduct(duals);
                if (Math.Abs(val) > dropTolerance)
                {
                    reducedCosts.SetValue(val, i);
                }
            }
        }

        private void CorrectDualInfeasibilities()
        {
            List<int> xx = new List<int>();

            DenseVector delta = Vector.Create(rowCount);
            double objectiveChange = 0;

            // Flips nonbasic columns whose reduced cost has the wrong sign when the target bound
            // is finite. E.g. bounds [0, 4] at lower with reduced cost -1 move to upper: rhs gains
            // -4 times the column and the objective gains 4 times the cost. Columns whose target
            // bound is infinite stay as they are.
            for (int i = 0; i < columnCount; i++)
            {
                switch (((UAB)basis).FB(i))
                {
                    case TP.Z:
                        break;

                    case TP.AB:
                        if (reducedCosts.GetValue(i) < -dualTolerance)
                        {
                            if (Elementary.IsFinite(upper[i]))
                            {
                                xx.Add(i);

                                double diff = upper[i] - lower[i];
                                delta.AddScaledInPlace(-diff, columns[i]);
                                objectiveChange += diff * cost[i];
                            }
                        }
                        break;
                    case TP.BB:
                        if (reducedCosts.GetValue(i) > dualTolerance)
                        {
                            if (Elementary.IsFinite(lower[i]))
                            {
                                xx.Add(i);
                                double diff = upper[i] - lower[i];
                                delta.AddScaledInPlace(diff, columns[i]);
                                objectiveChange -= diff * cost[i];
                            }
                        }
                        break;
                }
            }

            // The combined rhs change goes through get_PC().BB once to update every basic value.
            // The objective takes the nonbasic price change plus the basic cost change, and the
            // flipped list is then handed to the basis.
            if (xx.Count > 0)
            {
                nonbasicObjective += objectiveChange;
                rhs.AddInPlace(delta);

                get_PC().BB(delta, enteringColumn);

                UpdateBasicValues(1, enteringColumn);
                objectiveChange += enteringColumn.DotProduct(basicCosts);
                objectiveValue += objectiveChange;
                ((UAB)basis).FB(xx);
            }
        }

        /// <summary>
        /// Executes a primal pivot operation
        /// </summary>
        private PivotResult PrimalIterate()
        {
            double slope;
            // Pricing returns the entering column and its slope; a negative index means no column
            // qualifies.
            int entering = primalPricing.V(basis, reducedCosts, get_PC(), out slope);

            if (entering < 0)
            {
                return PivotResult.NoEnteringVariable;
            }

            ++primalIterations;

            get_PC().BB(columns[entering], enteringColumn);

            // target is the bound the entering variable sits at, which becomes the base of its new
            // basic value.
            double target = 0;
            switch (((UAB)basis).FB(entering))
            {
                case TP.AB:
                    target = lower[entering];
                    break;
                case TP.BB:
                    target = upper[entering];
                    break;
            }

            TP exitDirection;
            int exitIndex = ratioTest.V(basis, entering, out exitDirection);

            // With no blocking row, the entering variable moves to its opposite bound if that
            // bound is finite; otherwise the problem is reported unbounded.
            if ((exitIndex == -1))
            {
                if (!FlipBound(entering))
                {
                    status = OptimizationModelStatus.Unbounded;
                    return PivotResult.NoLeavingVariable;
                }
                return PivotResult.Pivoted;
            }

            // The sign of the pivot entry times direction decides whether the blocking variable
            // leaves at its upper or its lower bound, and step is the distance that puts it
            // exactly there. E.g. value 3, upper 5, entry -2 and direction -1 give step (3 - 5) /
            // -2 = 1, and 3 - 1 × (-2) = 5.
            double direction = ((UAB)basis).FB(entering) == TP.BB ? 1d : -1d;

            double step;
            if (enteringColumn[exitIndex] * direction > 0)
            {
                exitDirection = TP.BB;
                step = (basicValues[exitIndex] - basicUpper[exitIndex]) / enteringColumn[exitIndex];
            }
            else
            {
                exitDirection = TP.AB;
                step = (basicValues[exitIndex] - basicLower[exitIndex]) / enteringColumn[exitIndex];
            }

            basicValues.AddScaledInPlace(-step, enteringColumn);

            basicValues[exitIndex] = target + step;
            ComputeRowOfInverse(exitIndex);

            ComputePivotRow();
            // The pivot element taken from the column and the one taken from the row must agree
            // within 1e-9 relative; otherwise a refactor is requested before the basis changes.
            if (Math.Abs(enteringColumn[exitIndex] - pivotRow[entering]) > 1e-09 * (1d + Math.Abs(enteringColumn[exitIndex])))
            {
                return PivotResult.NeedsRefactorization;
            }

            // Reduced costs are updated with the dual step that zeroes the entering reduced cost,
            // before the basis update so the leaving variable is still known.
            UpdateReducedCosts(entering, exitIndex, reducedCosts[entering] / pivotRow[entering], reducedCosts, pivotRow);
            basisUpdated = UpdateBasis(exitIndex, exitDirection, entering, enteringColumn, rowOfInverse);
            // Changes above 1% of (1 + |objective|) request a refactor. Changes between -1e-8 and
            // 1e-6 relative count as degenerate, and after 150 in a row the bounds are perturbed
            // and the basic solution is rebuilt. Larger decreases reset the counter.
            double change = step * slope;

            if (change > 1E-06 * (1 + Math.Abs(objectiveValue)))
            {
                if (change > 0.01 * (1 + Math.Abs(objectiveValue)))
                {
                    return PivotResult.NeedsRefactorization;
                }
            }
            else if (change > -1E-08 * (1 + Math.Abs(objectiveValue)))
            {
                ++degeneratePrimalIterations;
                ++degenerateCount;
                if (degenerateCount == 150)
                {
                    status = OptimizationModelStatus.Unknown;
                    PerturbBounds();
                    ComputeBasicSolution();
                    degenerateCount = 0;
                }
            }
            else degenerateCount = 0;

            objectiveValue += change;
            return PivotResult.Pivoted;
        }

        /// <summary>
        /// Tests primal feasibility of the current basic solution
        /// </summary>
        private bool IsPrimalFeasible()
        {
            // Each position is tested against its bounds widened by primalTolerance plus
            // relativePrimalTolerance times the bound's magnitude, stopping at the first
            // violation. E.g. upper 1000 allows values up to 1000 + 1e-6 + 1e-7, and infinite
            // bounds always pass.
            bool primalFeasible = true;
            int h = 0;

            while (primalFeasible && h < basis.get_FB())
            {
                double lb = basicLower[h];
                double ub = basicUpper[h];
                double value = basicValues[h];
                bool lowerOk = Elementary.IsInfinite(lb) ||
                    lb - relativePrimalTolerance * Math.Abs(lb) - primalTolerance <= value;
                primalFeasible = primalFeasible & lowerOk;
                primalFeasible &= Elementary.IsInfinite(ub) ||
                    value <= ub + relativePrimalTolerance * Math.Abs(ub) + primalTolerance;
                h++;
            }
            return primalFeasible;
        }

        private bool IsDualFeasible()
        {
            return IsDualFeasible(this.dualTolerance);
        }

        private bool IsDualFeasible(double tolerance)
        {
            // TP.V columns need |d| below tolerance, TP.AB columns need d above -tolerance, and
            // TP.BB columns need d below tolerance. TP.O, TP.Z and any other attribute are not
            // checked, and the loop stops at the first failure.
            bool r = true;
            for (int j = 0; r && j < ((UAB)basis).O.Length; j++)
            {
                switch (((UAB)basis).O[j])
                {
                    case TP.V:
                        r &= Math.Abs(reducedCosts.GetValue(j)) < tolerance;
                        break;

                    case TP.AB:
                        r &= reducedCosts.GetValue(j) > -tolerance;
                        break;

                    case TP.BB:
                        r &= reducedCosts.GetValue(j) < tolerance;
                        break;

                    case TP.O:
                        break;
                }
            }
            return r;
        }

        /// <summary>
        /// Executes a dual pivot operation
        /// </summary>
        private PivotResult DualIterate()
        {
            // The counter rises even when this call ends without a pivot.
            ++dualIterations;
            double infeasibility;
            TP bound;
            // Dual pricing picks the leaving position, its infeasibility and its target bound. A
            // missing position, or an infeasibility below primalTolerance, ends the phase.
            this.leavingIndex = dualPricing.Z(infeasibilities, basicUpper, basicLower, get_PC(), out infeasibility, out bound);
            if (leavingIndex < 0)
            {
                return PivotResult.NoLeavingVariable;
            }
            if (Math.Abs(infeasibility) < this.primalTolerance)
            {
                return PivotResult.NoLeavingVariable;
            }

            ComputeRowOfInverse(leavingIndex);
            ComputePivotRow();
            double dualStep;

            // The ratio test on the pivot row returns the entering column and the dual step; -2
            // marks a failed test, and any other negative value means nothing can enter.
            int entering = ratioTest.Z(basis, bound, infeasibility, reducedCosts, pivotRow, out dualStep);
            if (entering < 0)
            {
                if (entering == -2)
                {
                    return PivotResult.RatioTestFailed;
                }
                return PivotResult.NoEnteringVariable;
            }

            get_PC().BB(columns[entering], enteringColumn);

            // This runs before UpdateBasis, while basis.FB(leavingIndex) still names the leaving
            // variable whose reduced cost it writes.
            UpdateReducedCosts(entering, leavingIndex, dualStep, reducedCosts, pivotRow);

            // primalStep moves the leaving variable by exactly its infeasibility. E.g.
            // infeasibility -0.5 and pivot entry 2 give -0.25, so every basic value changes by
            // 0.25 times its entry and the leaving one lands on its bound.
            double primalStep = infeasibility / enteringColumn[leavingIndex];

            UpdateBasicValues(-primalStep, enteringColumn);

            // The entering variable takes over the position at its old bound plus primalStep, with
            // 0 as the base for TP.V.
            switch (((UAB)basis).FB(entering))
            {
                case TP.V:
                    basicValues[leavingIndex] = 0 + primalStep;
                    break;
                case TP.AB:
                    basicValues[leavingIndex] = lower[entering] + primalStep;
                    break;
                case TP.BB:
                    basicValues[leavingIndex] = upper[entering] + primalStep;
                    break;
            }

            bool needsRefactorization = UpdateBasis(leavingIndex, bound, entering, enteringColumn, rowOfInverse);

            // The new occupant's infeasibility uses entryTolerance on the upper side and no
            // tolerance on the lower side; in dual phase one only bounds equal to 0 count.
            int k = leavingIndex;
            double value = basicValues.GetValue(k);
            double ub = basicUpper[k];
            double lb = basicLower[k];
            if (Elementary.IsFinite(ub) && value - ub > entryTolerance && (!InDualPhaseOne || ub == 0))
            {
                infeasibilities[k] = value - ub;
            }
            else if (Elementary.IsFinite(lb) && value - lb < 0 && (!InDualPhaseOne || lb == 0))
            {
                infeasibilities[k] = value - lb;
            }
            else
            {
                infeasibilities[k] = 0;
            }

            ApplyBoundFlips();

            // A drop beyond 1% of (1 + |objective|), or a jump above 100 times it, requests a
            // refactor. A smaller drop beyond 1e-6 rebuilds the basic solution. Changes below 1e-8
            // relative are degenerate, and after 3 × basis.get_HB() in a row costs are perturbed
            // with isPrimal true and values are rebuilt.
            double change = dualStep * infeasibility;
            if ((change < -0.01 * (1 + Math.Abs(objectiveValue))) ||
                (Math.Abs(change) > 100 * (1 + Math.Abs(objectiveValue))))
            {
                needsRefactorization = true;
            }
            else if (change < -1E-6 * (1 + Math.Abs(objectiveValue)))
            {
                ComputeBasicSolution();
            }
            else if (change < 1E-08 * (1 + Math.Abs(objectiveValue)))
            {
                ++degenerateDualIterations;
                ++degenerateCount;
                if (degenerateCount == 3 * basis.get_HB())
                {
                    status = OptimizationModelStatus.Unknown;

                    PerturbCosts(true);
                    ComputeBasicSolution();
                    ComputeReducedCosts();
                    degenerateCount = 0;
                }
            }
            else
            {
                degenerateCount = 0;
            }

            objectiveValue += change;

            if (needsRefactorization)
            {
                return PivotResult.NeedsRefactorization;
            }
            else
            {
                return PivotResult.Pivoted;
            }
        }

        public void Permute(Permutation permutation)
        {
            // Reorders the position-indexed bound, value and entering-column vectors, and maps
            // leavingIndex through the inverse so it follows its position.
            if (permutation.IsIdentity)
            {
                return;
            }

            permutation.Apply<double>((IList<double>)this.basicUpper);
            permutation.Apply<double>((IList<double>)this.basicLower);
            permutation.Apply<double>((IList<double>)this.basicValues);
            permutation.Apply<double>((IList<double>)this.enteringColumn);

            if (leavingIndex >= 0)
            {
                leavingIndex = permutation.Inverse(leavingIndex);
            }
        }

        /// <summary>
        /// Refactors the basis, replacing dependent columns by slack variables where possible
        /// </summary>
        private bool Refactor()
        {
            // If get_PC().get_V() is false after factoring, basis.GB() is called and false is
            // returned.
            basisUpdated = false;
            get_PC().KB();
            if (!get_PC().get_V())
            {
                basis.GB();
                return false;
            }

            // get_PC().Z() names a row; its basic column is replaced by the first row column from
            // columnCount - rowCount + row onward whose attribute is not TP.O. Factoring is
            // retried once, followed by basis.GB() or basis.HB(), and true is returned.
            int row = get_PC().Z();

            int tj = this.columnCount - this.rowCount + row;

            // Try to replace it with a slack variable
            while (tj < this.columnCount && ((UAB)basis).FB(tj) == TP.O)
            {
                tj++;
            }
            if (tj < this.columnCount)
            {
                UpdateBasis(row, TP.AB, tj, enteringColumn, rowOfInverse);
                get_PC().KB();
            }

            if (!get_PC().get_V())
            {
                basis.GB();
                return true;
            }

            basis.HB();
            return true;
        }

        public DenseVector GetPoint()
        {
            // RY.O() is called while status still holds the enum's default value.
            if (status == default(OptimizationModelStatus))
            {
                RY.O();
            }

            // Starts from problem.abw and overwrites each nonbasic structural entry with its
            // original problem bound, or 0 for TP.V. Basic entries keep what AssembleSolution last
            // wrote.
            DenseVector vecP = problem.abw;

            for (int k = 0; k < columnCount - rowCount; k++)
            {
                switch (((UAB)basis).FB(k))
                {
                    case TP.Z:
                    case TP.AB:
                        vecP[k] = problem.abn[k];
                        continue;

                    case TP.BB:
                        vecP[k] = problem.abo[k];
                        continue;

                    case TP.V:
                        vecP[k] = 0;
                        continue;
                }
            }
            // Indices listed in problem.acc are rounded with Math.Round, which rounds halves to
            // even, so 2.5 becomes 2.
            foreach (int idx in problem.acc)
            {
                vecP[idx] = System.Math.Round(vecP[idx]);
            }
            return (DenseVector)vecP.GetSubvector(0, columnCount - rowCount - 1);
        }

        public DenseVector GetMultipliers()
        {
            if (status == default(OptimizationModelStatus))
            {
                RY.O();
            }

            // Returns problem.AB, as filled by AssembleMultipliers during Iterated.
            DenseVector vecM = problem.AB;

            return vecM;
        }

        /// <summary>
        /// Fills in the values of all variables in the solution vector
        /// </summary>
        private void AssembleSolution()
        {
            // Every nonbasic variable, structural and row alike, is set from the current, possibly
            // perturbed, bounds; each basis position then writes its value over its variable's
            // index.
            DenseVector t = problem.abw;
            for (int k = 0; k < columnCount; k++)
            {
                switch (((UAB)basis).FB(k))
                {
                    case TP.AB:
                        t[k] = lower[k];
                        continue;

                    case TP.Z:
                    case TP.BB:
                        t[k] = upper[k];
                        continue;

                    case TP.V:
                        t[k] = 0;
                        continue;
                }
            }

            for (int k = 0; k < rowCount; k++)
            {
                t[basis.FB(k)] = basicValues[k];
            }
        }

        /// <summary>
        /// Computes the multipliers from the basic costs
        /// </summary>
        private void AssembleMultipliers()
        {
            // Skipped when there are no rows; otherwise basicCosts from the current cost array is
            // copied into problem.AB and transformed in place by basis.CB.
            if (problem.AB.Length == 0)
            {
                return;
            }
            basicCosts.CopyTo(problem.AB);
            basis.CB(problem.AB, problem.AB);
        }

        /// <summary>
        /// Returns a thread-local sparse work vector
        /// </summary>
        private SparseVector CreateLocalRow()
        {
            return GetLocalRow();
        }

        /// <summary>
        /// Called by local iterators to add their part to the pivot row
        /// </summary>
        private void MergeLocalRow(SparseVector localRow)
        {
            // The lock is needed because parallel workers all merge into the shared pivotRow.
            lock (pivotRow)
            {
                pivotRow.AG((TU<double>)localRow);
            }
        }

        /// <summary>
        /// Iterate walks these states: Start loads data, Refactor chooses the dual phase, and each
        /// Enter state switches problem, bounds or costs before moving into its working phase.
        /// </summary>
        private enum Phase
        {
            Start,
            Refactor,
            EnterDualPhaseOne,
            DualPhaseOne,
            EnterDualPhaseTwo,
            DualPhaseTwo,
            EnterPrimal,
            Primal
        }

        /// <summary>
        /// Outcome of one primal or dual pivot; Iterate reads it to pick the next phase or status.
        /// </summary>
        private enum PivotResult
        {
            Pivoted,
            RatioTestFailed,
            NeedsRefactorization,
            NoEnteringVariable,
            NoLeavingVariable,
        }
    }
}
