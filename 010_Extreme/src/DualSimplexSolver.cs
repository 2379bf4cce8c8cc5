/*
 * Solves a bounded linear program with a dual simplex method. Dual phase 1 runs on an auxiliary
 * box-bounded model, and a primal clean-up runs when costs or bounds were altered. Setting Model
 * fetches the column and row storage, OnInit sizes the work vectors and creates or keeps the
 * basis, and each Iterate call runs one step of the Phase state machine. DualIteration and
 * PrimalIteration share basicValues, reducedCosts, infeasibilities, objectiveValue and the basis,
 * and their results tell the phase handlers whether to carry on, refactor, restart or stop.
 * Against stalling, costs are perturbed and bounds shifted on private copies of the model arrays,
 * and TestConvergence reports Busy until those changes are removed.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.Algorithms;
    using Extreme.Mathematics.LinearAlgebra;
    using Extreme.Mathematics.Optimization;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// OnInit appends one extra column per row, so indices below columnCount − rowCount are model
    /// columns and the extra column of row r is at (columnCount − rowCount) + r; the tableau-row
    /// code, PerturbCosts, GetSolution and Refactor all rely on this split.
    /// </summary>
    internal class DualSimplexSolver : ManagedIterativeAlgorithm<Vector<double>>
    {
        /// <summary>
        /// Holds the original model, or the auxiliary one during dual phase 1; originalModel keeps
        /// the other while they are swapped.
        /// </summary>
        internal LO model;
        private OptimizationModelStatus status;
        /// <summary>
        /// The per-value primal limit is primalTolerance + |value|·relativePrimalTolerance, e.g.
        /// 1e-7 + 1e-3 for a basic value of 1e6, so large values get a proportionally looser check.
        /// </summary>
        private double primalTolerance = 1e-07;
        private double relativePrimalTolerance = 1e-09;
        /// <summary>
        /// Set by FindFeasibleSolution and never cleared here; it makes the phases stop with
        /// Feasible as soon as every basic value lies within its bounds.
        /// </summary>
        private bool feasibilityOnly;
        private int primalIterations;
        private int dualIterations;
        private int primalDegenerateIterations;
        private int dualDegenerateIterations;
        private int rowCount;
        private int columnCount;
        /// <summary>
        /// Column vectors of the current model, read by ComputeBasicValues, ComputeReducedCosts,
        /// the bound-flip code and the column-wise tableau row.
        /// </summary>
        internal Vector<double>[] columns;
        /// <summary>
        /// Row-wise storage, indexed by row, read only by ComputeTableauRowByRows.
        /// </summary>
        internal HW<double>[] rows;
        /// <summary>
        /// costs, lowerBounds and upperBounds point at the model's afe, aff and afg arrays until a
        /// perturbation or shift first writes to them. They are then replaced by clones, so the
        /// model arrays keep the unaltered values that RestoreCosts and RestoreBounds return to.
        /// </summary>
        internal double[] costs;
        internal double[] lowerBounds;
        internal double[] upperBounds;
        /// <summary>
        /// Built in ComputeBasicValues as the sum of −bound·column over columns held at a bound,
        /// and updated in place by bound flips and FlipBound; Basis.DB turns it into basicValues.
        /// </summary>
        internal DenseVector<double> basicRhs;
        internal DenseVector<double> reducedCosts;
        internal DenseVector<double> duals;
        /// <summary>
        /// One value per row in basis order; basicCosts, basicLowerBounds, basicUpperBounds and
        /// infeasibilities use the same row order, which Permute keeps aligned.
        /// </summary>
        internal DenseVector<double> basicValues;
        /// <summary>
        /// Output of Basis.DB for the entering column; CorrectDualInfeasibilities and Refactor also
        /// use it as scratch space.
        /// </summary>
        internal SparseVector<double> enteringColumn;
        /// <summary>
        /// Signed per-row bound violations: positive excess above the upper bound, negative
        /// shortfall below the lower bound, zero when in range. The dual pricing reads it to choose
        /// the leaving row.
        /// </summary>
        internal SparseVector<double> infeasibilities;
        private OO primalPricing;
        private OO dualPricing;
        private PO ratioTest;
        private QO initialBasis;
        /// <summary>
        /// objectiveValue is fixedObjective plus basicValues·basicCosts. Between full
        /// recomputations in ComputeBasicValues, each iteration updates it by its own change.
        /// </summary>
        internal double objectiveValue;
        internal double fixedObjective;
        private SO basis;
        /// <summary>
        /// Per-row copies of the cost and bounds of the column the basis reports for that row;
        /// LoadModelData, Pivot, ShiftBounds and RestoreBounds keep them in step.
        /// </summary>
        internal IndexedVector<double> basicCosts;
        internal DenseVector<double> basicUpperBounds;
        internal DenseVector<double> basicLowerBounds;
        /// <summary>
        /// Sparse result of ComputeInverseRow for the chosen row, combined with the columns to form
        /// tableauRow.
        /// </summary>
        private SparseVector<double> inverseRow;
        /// <summary>
        /// Sparse row over all columns, rebuilt by ComputeTableauRow for each pivot; the ratio
        /// tests, UpdateReducedCosts and AdjustCosts read it.
        /// </summary>
        private SparseVector<double> tableauRow;
        internal bool isWarmStart;
        /// <summary>
        /// Length of the current run of degenerate iterations. SwitchToAuxiliaryModel saves it into
        /// savedDegenerateCount, and RestoreOriginalModel puts it back, so the original model
        /// resumes its own count.
        /// </summary>
        private int degenerateCount;
        private int savedDegenerateCount;
        /// <summary>
        /// While either flag is set, TestConvergence reports Busy unless the status is Infeasible
        /// or DualInfeasible.
        /// </summary>
        internal bool costsPerturbed;
        internal bool boundsShifted;
        private LO auxiliaryModel;
        private LO originalModel;
        /// <summary>
        /// Source of the random factors in ShiftBounds and PerturbCosts; it has no fixed seed, so
        /// perturbed values differ between solver instances.
        /// </summary>
        internal Random random = new Random();
        /// <summary>
        /// Model-column count above which ComputeTableauRow uses several workers, e.g. 20000
        /// columns on 8 processors gives min(20000/4000, 8/2) = 4.
        /// </summary>
        private const int ParallelThreshold = 4000;
        private Phase phase;
        /// <summary>
        /// Set from Pivot's result in PrimalIteration and cleared at the start of Refactor.
        /// </summary>
        private bool refactorRequired;
        /// <summary>
        /// Created once on first use and zeroed before each reuse in ComputeInverseRow.
        /// </summary>
        private SparseVector<double> unitVector;
        /// <summary>
        /// Dense accumulator of model-column length for ComputeTableauRowByRows, allocated on first
        /// use.
        /// </summary>
        private double[] rowWork;
        /// <summary>
        /// UpdateReducedCosts divides the tableau row's stored-entry count by this, so it goes
        /// parallel only with at least 20000 entries.
        /// </summary>
        private const int ParallelChunkSize = 10000;
        /// <summary>
        /// Per-thread sparse rows for the parallel column-wise tableau row; GetLocalRow creates or
        /// reuses them.
        /// </summary>
        private ThreadLocal<SparseVector<double>> localRows = new ThreadLocal<SparseVector<double>>();
        /// <summary>
        /// All zero between calls: ComputeTableauRowByColumns scatters the inverse row into it and
        /// afterwards clears exactly those entries.
        /// </summary>
        private DenseVector<double> denseRowWork;
        private double dualTolerance = 1e-07;
        private double stabilityTolerance = 1e-07;
        private double pivotTolerance = 1e-12;
        private double dropTolerance = 1e-14;
        /// <summary>
        /// When set, UpdateReducedCosts records columns whose reduced cost has the wrong sign for
        /// their bound; both model swaps clear it.
        /// </summary>
        internal bool boundFlipping;
        /// <summary>
        /// Filled by UpdateReducedCosts and passed to the basis by ApplyBoundFlips after the pivot
        /// of the same iteration.
        /// </summary>
        private List<int> flippedIndices = new List<int>();
        /// <summary>
        /// Counts AdjustCosts calls whose incoming step was below −0.1.
        /// </summary>
        private int negativeStepCount;
        /// <summary>
        /// Row chosen by the dual pricing in the current DualIteration; Permute remaps it when the
        /// basis reorders its rows.
        /// </summary>
        internal int leavingRow;
        /// <summary>
        /// Sizes the work vectors were last allocated for; −1 forces allocation on the first
        /// OnInit, and later runs with equal sizes reuse the buffers.
        /// </summary>
        private int allocatedRows = -1;
        private int allocatedColumns = -1;
        /// <summary>
        /// Scale for a cost perturbation, indexed by the column's nonzero count capped at 10: 3
        /// nonzeros use 1.0, and 10 or more use 100.0.
        /// </summary>
        private static double[] densityFactors = new double[] { 0.0, 0.01, 0.1, 1.0, 2.0, 5.0, 10.0, 20.0, 30.0, 40.0, 100.0 };

        /// <summary>
        /// One pricing object serves as both primal and dual pricing, and the ratio test gets a
        /// reference to this solver. MaxIterations is unlimited, so stopping rests on
        /// TestConvergence.
        /// </summary>
        public DualSimplexSolver()
        {
            this.MaxIterations = int.MaxValue;
            this.primalPricing = new HO();
            this.dualPricing = this.primalPricing;
            this.ratioTest = new JO(this);
        }

        /// <summary>
        /// The copy gets a new YN basis that receives this solver's basis through O, plus fresh
        /// pricing, and InitialBasis QO.Z. OnInit therefore keeps that basis; isWarmStart makes it
        /// start as DualFeasible and skips the initial cost perturbation. The copy has no model, so
        /// Model must be set before it runs.
        /// </summary>
        public DualSimplexSolver CloneForWarmStart()
        {
            DualSimplexSolver copy = new DualSimplexSolver();
            copy.basis = new YN(copy);
            copy.basis.O(this.basis);
            copy.primalPricing = copy.dualPricing = new HO();
            copy.InitialBasis = QO.Z;
            copy.isWarmStart = true;
            return copy;
        }

        public int RowCount => 
            this.rowCount;

        public int ColumnCount => 
            this.columnCount;

        public OO DualPricing => 
            this.dualPricing;

        public double PrimalTolerance
        {
            get => this.primalTolerance;
            set => this.primalTolerance = value;
        }

        public double RelativePrimalTolerance
        {
            get => this.relativePrimalTolerance;
            set => this.relativePrimalTolerance = value;
        }

        public double DualTolerance
        {
            get => this.dualTolerance;
            set => this.dualTolerance = value;
        }

        public double StabilityTolerance
        {
            get => this.stabilityTolerance;
            set => this.stabilityTolerance = value;
        }

        /// <summary>
        /// Tableau-row entries at or below this magnitude are dropped, and AdjustCosts uses this
        /// value as its step.
        /// </summary>
        public double PivotTolerance
        {
            get => this.pivotTolerance;
            set => this.pivotTolerance = value;
        }

        /// <summary>
        /// Reduced costs and dual steps smaller than this in magnitude are treated as zero.
        /// </summary>
        public double DropTolerance
        {
            get => this.dropTolerance;
            set => this.dropTolerance = value;
        }

        public int PrimalIterations => 
            this.primalIterations;

        public int PrimalDegenerateIterations => 
            this.primalDegenerateIterations;

        public int DualIterations => 
            this.dualIterations;

        public int DualDegenerateIterations => 
            this.dualDegenerateIterations;

        public OptimizationModelStatus ModelStatus => 
            this.status;

        public QO InitialBasis
        {
            get => this.initialBasis;
            set => this.initialBasis = value;
        }

        /// <summary>
        /// The setter stores the model's row and column counts and fetches its column and row
        /// storage. OnInit later adds rowCount to columnCount, so ColumnCount reads differently
        /// before and after a run starts.
        /// </summary>
        public LO Model
        {
            get => this.model;
            set
            {
                this.model = value;
                this.rowCount = this.model.get_V();
                this.columnCount = this.model.get_Z();
                this.columns = this.model.eda();
                this.rows = this.model.edb();
            }
        }

        protected override SolutionReport<Vector<double>, double> CreateSolutionReport() => 
            new ON();

        /// <summary>
        /// Prepares a run: counts, model arrays, basis, pricing, work buffers, status and phase.
        /// Its end state is Phase.Initial, so the first Iterate call loads data and factorizes.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            // E.g. 3 rows and 5 model columns give columnCount 8, with the extra columns at
            // indices 5, 6 and 7.
            this.rowCount = this.model.get_V();
            this.columnCount = this.model.get_Z() + this.rowCount;
            // A model with no rows and no columns ends at once with status Optimal; the remaining
            // setup is skipped.
            if (this.rowCount + this.columnCount == 0)
            {
                this.status = OptimizationModelStatus.Optimal;
                return;
            }
            this.originalModel = this.model;
            this.costs = this.model.afe;
            this.lowerBounds = this.model.aff;
            this.upperBounds = this.model.afg;
            // Only QO.O builds a fresh basis from the row count and bounds. Any other value keeps
            // the existing basis, which must already be present, as CloneForWarmStart arranges.
            if (this.initialBasis == QO.O)
            {
                this.basis = new YN(this);
                this.basis.GB(this.rowCount, this.lowerBounds, this.upperBounds);
            }
            // Pricing is attached to the basis before any iteration. The comparison avoids
            // attaching the shared pricing object twice.
            this.primalPricing.O(this.basis);
            if (this.primalPricing != this.dualPricing)
            {
                this.dualPricing.O(this.basis);
            }
            // Buffers are reallocated only when the sizes differ from those of the last run.
            if (this.rowCount != this.allocatedRows)
            {
                this.basicRhs = Vector.Create<double>(this.rowCount);
                this.basicLowerBounds = Vector.Create<double>(this.rowCount);
                this.basicUpperBounds = Vector.Create<double>(this.rowCount);
                this.basicValues = Vector.Create<double>(this.rowCount);
                this.enteringColumn = Vector.CreateSparse<double>(this.rowCount, 0.5);
                this.infeasibilities = Vector.CreateSparse<double>(this.rowCount, 0.5);
                this.infeasibilities.set_EG(true);
                this.duals = Vector.Create<double>(this.rowCount);
                this.inverseRow = Vector.CreateSparse<double>(this.rowCount);
                this.allocatedRows = this.rowCount;
            }
            if (this.columnCount != this.allocatedColumns)
            {
                this.reducedCosts = Vector.Create<double>(this.columnCount);
                this.tableauRow = Vector.CreateSparse<double>(this.columnCount);
                this.allocatedColumns = this.columnCount;
            }
            // A warm start begins as DualFeasible, anything else as Unknown.
            if (this.isWarmStart)
            {
                this.status = OptimizationModelStatus.DualFeasible;
            }
            else
            {
                this.status = OptimizationModelStatus.Unknown;
            }
            this.phase = Phase.Initial;
        }

        /// <summary>
        /// Runs exactly one handler per call according to phase. Handlers update phase and status,
        /// and every Begin handler runs its phase's first iteration at once, so no call is spent on
        /// setup alone.
        /// </summary>
        protected override void Iterate()
        {
            switch (this.phase)
            {
                case Phase.Initial:
                    this.BeginSolve();
                    break;

                case Phase.Restart:
                    this.Restart();
                    break;

                case Phase.DualPhase1Start:
                    this.BeginDualPhase1();
                    break;

                case Phase.DualPhase1:
                    this.IterateDualPhase1();
                    break;

                case Phase.DualPhase2Start:
                    this.BeginDualPhase2();
                    break;

                case Phase.DualPhase2:
                    this.IterateDualPhase2();
                    break;

                case Phase.PrimalStart:
                    this.BeginPrimal();
                    break;

                case Phase.Primal:
                    this.IteratePrimal();
                    break;
            }
        }

        /// <summary>
        /// Loads the model arrays and, except on warm starts, perturbs costs when fewer than a
        /// quarter of the model-column costs are distinct. It then restarts from a fresh
        /// factorization.
        /// </summary>
        private void BeginSolve()
        {
            this.LoadModelData();
            if (!this.isWarmStart)
            {
                this.PerturbCostsIfDegenerate(0.25);
            }
            this.phase = Phase.Restart;
            this.Restart();
        }

        /// <summary>
        /// Rebuilds all derived state from the basis: refactor, basic values, reduced costs, then
        /// bound moves for columns with wrong-signed reduced costs. The order matters, since
        /// reduced costs need the refactored basis and the correction reads the reduced costs. A
        /// dual feasible result goes straight to phase 2, otherwise phase 1 starts.
        /// </summary>
        private void Restart()
        {
            this.Refactor();
            this.ComputeBasicValues();
            this.ComputeReducedCosts();
            this.CorrectDualInfeasibilities();
            if (this.feasibilityOnly && this.IsPrimalFeasible())
            {
                // In feasibility mode, a feasible point found under perturbed costs only restores
                // the costs and leaves phase at Restart, so the next call checks again with the
                // true costs before reporting Feasible.
                if (this.costsPerturbed)
                {
                    this.RestoreCosts();
                    return;
                }
                this.status = OptimizationModelStatus.Feasible;
                return;
            }
            if (this.IsDualFeasible())
            {
                this.phase = Phase.DualPhase2;
                this.IterateDualPhase2();
                return;
            }
            this.phase = Phase.DualPhase1Start;
            this.BeginDualPhase1();
        }

        /// <summary>
        /// Swaps in the auxiliary model, whose bounds are all finite, recomputes the basic state on
        /// it, resets the degenerate count and runs the first phase-1 iteration.
        /// </summary>
        private void BeginDualPhase1()
        {
            this.SwitchToAuxiliaryModel();
            if (this.model == null)
            {
                this.status = OptimizationModelStatus.DualFeasible;
                this.RestoreOriginalModel();
                this.BeginDualPhase2();
                return;
            }
            // Shifted bounds are dropped before the auxiliary data is used.
            this.RestoreBounds();
            this.ComputeBasicValues();
            this.ComputeReducedCosts();
            this.CorrectDualInfeasibilities();
            this.degenerateCount = 0;
            this.phase = Phase.DualPhase1;
            this.IterateDualPhase1();
        }

        private void IterateDualPhase1()
        {
            // Unstable and Refactor both rebuild the factorization and recompute values in place
            // and stay in phase 1, whereas phase 2 goes through Restart.
            switch (this.DualIteration())
            {
                case IterationResult.Unstable:
                case IterationResult.Refactor:
                    this.Refactor();
                    this.ComputeBasicValues();
                    this.ComputeReducedCosts();
                    break;

                // No leaving row ends phase 1, and the solver returns to the original model. In
                // feasibility mode a primal feasible point stops here; otherwise the sign of the
                // phase-1 objective decides between phase 2 and DualInfeasible.
                case IterationResult.NoLeavingVariable:
                    this.RestoreOriginalModel();
                    if (this.feasibilityOnly)
                    {
                        if (this.costsPerturbed)
                        {
                            this.RestoreCosts();
                        }
                        if (this.IsPrimalFeasible())
                        {
                            this.ComputeBasicValues();
                            this.status = OptimizationModelStatus.Feasible;
                            return;
                        }
                    }
                    // With dualTolerance 1e-7, an objective of −5e-8 still counts as DualFeasible,
                    // while −1e-6 gives DualInfeasible.
                    if (this.objectiveValue > -this.dualTolerance)
                    {
                        this.status = OptimizationModelStatus.DualFeasible;
                        this.phase = Phase.DualPhase2Start;
                    }
                    else
                    {
                        this.status = OptimizationModelStatus.DualInfeasible;
                    }
                    break;

                // With perturbed costs, a missing entering column leads to a cost restore and a
                // restart; without perturbation it ends with DualUnbounded.
                case IterationResult.NoEnteringVariable:
                    if (this.costsPerturbed)
                    {
                        this.RestoreCosts();
                        this.phase = Phase.Restart;
                    }
                    else
                    {
                        this.status = OptimizationModelStatus.DualUnbounded;
                    }
                    break;
            }
        }

        /// <summary>
        /// Restores shifted bounds and calls basis.ede. It then recomputes values, corrects
        /// wrong-signed reduced costs by bound moves and runs the first phase-2 iteration.
        /// </summary>
        private void BeginDualPhase2()
        {
            this.RestoreBounds();
            this.basis.ede();
            this.ComputeBasicValues();
            this.ComputeReducedCosts();
            this.CorrectDualInfeasibilities();
            if (this.feasibilityOnly && this.IsPrimalFeasible())
            {
                this.status = OptimizationModelStatus.Feasible;
                return;
            }
            this.degenerateCount = 0;
            this.phase = Phase.DualPhase2;
            this.IterateDualPhase2();
        }

        private void IterateDualPhase2()
        {
            switch (this.DualIteration())
            {
                // Any instability sends the solver through Restart, which refactors and rechecks
                // dual feasibility before choosing a phase.
                case IterationResult.Unstable:
                case IterationResult.Refactor:
                    this.phase = Phase.Restart;
                    break;

                // All basic values are within bounds. When costs are perturbed or basis.get_GB()
                // exceeds 5, the point is only Feasible, and a primal phase with the true costs
                // follows; otherwise it is Optimal.
                case IterationResult.NoLeavingVariable:
                    if (this.costsPerturbed || (this.basis.get_GB() > 5))
                    {
                        this.status = OptimizationModelStatus.Feasible;
                        this.phase = Phase.PrimalStart;
                    }
                    else
                    {
                        this.status = OptimizationModelStatus.Optimal;
                    }
                    break;

                case IterationResult.NoEnteringVariable:
                    if (this.costsPerturbed)
                    {
                        this.RestoreCosts();
                        this.phase = Phase.Restart;
                    }
                    else
                    {
                        this.status = OptimizationModelStatus.DualUnbounded;
                    }
                    break;
            }
        }

        /// <summary>
        /// Restores the true costs, calls basis.ede and recomputes reduced costs. The primal phase
        /// then starts from phase 2's basic values.
        /// </summary>
        private void BeginPrimal()
        {
            this.RestoreCosts();
            this.basis.ede();
            this.ComputeReducedCosts();
            this.phase = Phase.Primal;
            this.IteratePrimal();
        }

        private void IteratePrimal()
        {
            switch (this.PrimalIteration())
            {
                // No entering column. With shifted bounds, the bounds are restored and dual phase
                // 2 resumes from a DualFeasible status; otherwise the solve is Optimal.
                case IterationResult.NoEnteringVariable:
                    if (this.boundsShifted)
                    {
                        this.RestoreBounds();
                        this.status = OptimizationModelStatus.DualFeasible;
                        this.phase = Phase.DualPhase2Start;
                    }
                    else
                    {
                        this.status = OptimizationModelStatus.Optimal;
                    }
                    break;

                case IterationResult.Refactor:
                    this.Refactor();
                    break;

                // PrimalIteration sets Unbounded before returning NoLeavingVariable, and that
                // status is kept; MaybeDualUnbounded becomes DualUnbounded, and any other status
                // becomes Infeasible.
                case IterationResult.NoLeavingVariable:
                    if (this.status == OptimizationModelStatus.MaybeDualUnbounded)
                    {
                        this.status = OptimizationModelStatus.DualUnbounded;
                    }
                    else if (this.status != OptimizationModelStatus.Unbounded)
                    {
                        this.status = OptimizationModelStatus.Infeasible;
                    }
                    break;
            }
        }

        /// <summary>
        /// Points costs and bounds at the current model's own arrays and rebuilds basicCosts and
        /// the per-row basic bounds in basis order. It runs on every model swap so that row data
        /// matches the active model.
        /// </summary>
        private void LoadModelData()
        {
            this.costs = this.model.afe;
            this.lowerBounds = this.model.aff;
            this.upperBounds = this.model.afg;
            this.basicCosts = this.basis.FB(this.costs);
            for (int i = 0; i < this.basicLowerBounds.Length; i++)
            {
                this.basicLowerBounds[i] = this.lowerBounds[this.basis.FB(i)];
                this.basicUpperBounds[i] = this.upperBounds[this.basis.FB(i)];
            }
            this.basis.FB(this.lowerBounds, this.upperBounds);
        }

        /// <summary>
        /// The auxiliary model is built on first use and reused by later phase-1 entries. Bound
        /// flipping is switched off and the degenerate count saved before data is loaded.
        /// </summary>
        private void SwitchToAuxiliaryModel()
        {
            this.originalModel = this.model;
            if (this.auxiliaryModel == null)
            {
                this.auxiliaryModel = this.CreateAuxiliaryModel();
            }
            this.model = this.auxiliaryModel;
            this.boundFlipping = false;
            this.savedDegenerateCount = this.degenerateCount;
            if (this.model == null)
            {
                return;
            }
            this.LoadModelData();
            this.status = OptimizationModelStatus.Unknown;
        }

        /// <summary>
        /// Returns to the saved model, restores its degenerate count and reloads its arrays.
        /// </summary>
        private void RestoreOriginalModel()
        {
            this.model = this.originalModel;
            this.boundFlipping = false;
            this.degenerateCount = this.savedDegenerateCount;
            this.LoadModelData();
        }

        /// <summary>
        /// Keeps the row count, the model-column count and the current costs, but sets the bounds
        /// only from which original bounds are infinite. Both arrays start at zero: both finite
        /// gives [0, 0], only lower infinite gives [−1, 0], and only upper infinite gives [0, 1].
        /// Both infinite first gives [−1, 1], whose nonzero product widens it to [−10000, 10000].
        /// </summary>
        public LO CreateAuxiliaryModel()
        {
            double[] lower = new double[this.columnCount];
            double[] upper = new double[this.columnCount];
            for (int i = 0; i < this.columnCount; i++)
            {
                if (Elementary.IsInfinite(this.model.aff[i]))
                {
                    lower[i] = -1.0;
                }
                if (Elementary.IsInfinite(this.model.afg[i]))
                {
                    upper[i] = 1.0;
                }
                if ((upper[i] * lower[i]) != 0.0)
                {
                    lower[i] = -10000.0;
                    upper[i] = 10000.0;
                }
            }
            return new LO(this.rowCount, this.columnCount - this.rowCount, this.costs, lower, upper);
        }

        /// <summary>
        /// Before handing the pivot to the basis, it overrides the leaving kind: a leaving column
        /// with equal bounds gets KN.Z, and one with both bounds infinite gets KN.V. The row's
        /// basic bounds then become the entering column's, keeping them aligned with basis order.
        /// DualIteration reads the returned flag as a refactor request.
        /// </summary>
        public bool Pivot(int row, KN leavingKind, int entering, SparseVector<double> column, SparseVector<double> inverseRow)
        {
            int index = this.basis.FB(row);
            if (this.lowerBounds[index] == this.upperBounds[index])
            {
                leavingKind = KN.Z;
            }
            else if (Elementary.IsInfinite(this.lowerBounds[index]) && Elementary.IsInfinite(this.upperBounds[index]))
            {
                leavingKind = KN.V;
            }
            bool flag = this.basis.FB(row, leavingKind, entering, column, inverseRow);
            this.basicLowerBounds[row] = this.lowerBounds[entering];
            this.basicUpperBounds[row] = this.upperBounds[entering];
            return flag;
        }

        /// <summary>
        /// Applies a column's bound contribution with sign set by action: basicRhs gets
        /// −bound·column and fixedObjective gets +bound·cost, and KO.O reverses both signs and
        /// zeroes the reduced cost. E.g. lower bound 2 and cost 3 add 6 to fixedObjective, and KO.O
        /// subtracts 6. A zero bound changes nothing but the reduced cost.
        /// </summary>
        internal void ApplyNonbasicBound(KO action, int index)
        {
            double bound = 0.0;
            switch (((RO)this.basis).FB(index))
            {
                case KN.AB:
                    bound = this.lowerBounds[index];
                    break;

                case KN.Z:
                case KN.BB:
                    bound = this.upperBounds[index];
                    break;
            }
            if (bound != 0.0)
            {
                if (action == KO.O)
                {
                    bound = -bound;
                }
                this.basicRhs.AddScaledInPlace(-bound, this.columns[index]);
                this.fixedObjective += bound * this.model.afe[index];
            }
            if (action == KO.O)
            {
                this.reducedCosts[index] = 0.0;
            }
        }

        /// <summary>
        /// Fails for an infinite or zero bound range, which PrimalIteration reads as unboundedness.
        /// For KN.AB or KN.BB columns it calls basis.edd, then charges the range to fixedObjective
        /// and basicRhs. E.g. bounds [0, 4] and cost 2: from KN.AB, fixedObjective gains 8 and
        /// basicRhs loses 4·column; from KN.BB the range is negated, giving −8 and +4·column.
        /// </summary>
        public bool FlipBound(int index)
        {
            double range = this.upperBounds[index] - this.lowerBounds[index];
            if (double.IsInfinity(range))
            {
                return false;
            }
            if (range == 0.0)
            {
                return false;
            }
            switch (((RO)this.basis).FB(index))
            {
                case KN.AB:
                    this.basis.edd(index);
                    break;

                case KN.BB:
                    range = -range;
                    this.basis.edd(index);
                    break;
            }
            this.fixedObjective += range * this.costs[index];
            this.basicRhs.AddScaledInPlace(-range, this.columns[index]);
            return true;
        }

        internal SO Basis => 
            this.basis;

        /// <summary>
        /// Widens each basic column's bounds, on private copies, just enough to contain its current
        /// value; e.g. bounds [0, 5] with value 7 become [0, 7]. boundsShifted lets RestoreBounds
        /// return to the model's bounds later.
        /// </summary>
        public void RelaxBoundsToBasicValues()
        {
            this.EnsurePrivateBounds();
            for (int i = 0; i < this.basis.get_FB(); i++)
            {
                int index = this.basis.FB(i);
                this.upperBounds[index] = Math.Max(this.upperBounds[index], this.basicValues[i]);
                this.lowerBounds[index] = Math.Min(this.lowerBounds[index], this.basicValues[i]);
            }
            this.boundsShifted = true;
            this.status = OptimizationModelStatus.Feasible;
        }

        public bool IsFixed(int index) => 
            (this.lowerBounds[index] == this.upperBounds[index]);

        public bool IsBoxed(int index) => 
            (Elementary.IsFinite(this.lowerBounds[index]) && Elementary.IsFinite(this.upperBounds[index]));

        /// <summary>
        /// Copy-on-write: both bound arrays are cloned only while lowerBounds is still the model's
        /// own array, so later edits never reach the model.
        /// </summary>
        private void EnsurePrivateBounds()
        {
            if (this.lowerBounds == this.model.aff)
            {
                this.lowerBounds = (double[]) this.model.aff.Clone();
                this.upperBounds = (double[]) this.model.afg.Clone();
            }
        }

        /// <summary>
        /// Called after 150 degenerate primal steps in a row. For each basic column that is not
        /// fixed, a bound within DefaultTolerance of its value moves outward by |bound|·tol·(1 +
        /// r), with r in [0, 1). E.g. lower 5, tol 1e-7 and r = 0.5 give 4.99999925. The lower
        /// bound is checked first, and a bound of zero stays put because the shift scales with its
        /// magnitude.
        /// </summary>
        public void ShiftBounds()
        {
            this.EnsurePrivateBounds();
            double defaultTolerance = this.DefaultTolerance;
            for (int i = 0; i < this.basis.get_FB(); i++)
            {
                int index = this.basis.FB(i);
                if (!this.IsFixed(index))
                {
                    if (Math.Abs(this.basicValues[i] - this.lowerBounds[index]) < defaultTolerance)
                    {
                        this.lowerBounds[index] -= Math.Abs(this.lowerBounds[index]) * (defaultTolerance * (1.0 + this.random.NextDouble()));
                        this.basicLowerBounds[i] = this.lowerBounds[index];
                    }
                    else if (Math.Abs(this.basicValues[i] - this.upperBounds[index]) < defaultTolerance)
                    {
                        this.upperBounds[index] += Math.Abs(this.upperBounds[index]) * (defaultTolerance * (1.0 + this.random.NextDouble()));
                        this.basicUpperBounds[i] = this.upperBounds[index];
                    }
                }
            }
            this.boundsShifted = true;
        }

        /// <summary>
        /// Points both arrays back at the model's bounds and refreshes the per-row copies; it does
        /// nothing unless bounds were shifted.
        /// </summary>
        public void RestoreBounds()
        {
            if (this.boundsShifted)
            {
                this.lowerBounds = this.model.aff;
                this.upperBounds = this.model.afg;
                for (int i = 0; i < this.basis.get_FB(); i++)
                {
                    int index = this.basis.FB(i);
                    this.basicLowerBounds[i] = this.lowerBounds[index];
                    this.basicUpperBounds[i] = this.upperBounds[index];
                }
                this.boundsShifted = false;
            }
        }

        /// <summary>
        /// Sorts a copy of the model-column costs and counts distinct values, ignoring NaN after
        /// the first entry. It perturbs when the count is below fraction times the column count;
        /// e.g. 100 columns with fraction 0.25 and 20 distinct costs triggers it, and 25 does not.
        /// </summary>
        public void PerturbCostsIfDegenerate(double fraction)
        {
            double[] sorted = new double[this.columnCount - this.rowCount];
            Array.Copy(this.costs, sorted, sorted.Length);
            Array.Sort<double>(sorted, 0, sorted.Length);
            double current = sorted[0];
            int distinctCount = 1;
            for (int i = 1; i < sorted.Length; i++)
            {
                if ((sorted[i] != current) && !Elementary.IsNaN(sorted[i]))
                {
                    distinctCount++;
                    current = sorted[i];
                }
            }
            if (distinctCount < (fraction * sorted.Length))
            {
                this.PerturbCosts(false);
            }
        }

        /// <summary>
        /// Adds a small random amount to selected nonzero costs, scaled by column density and cost
        /// size and kept within fixed limits, then recomputes fixedObjective and marks costs as
        /// perturbed.
        /// </summary>
        public void PerturbCosts(bool onlyNearZeroReducedCosts)
        {
            // The first perturbation clones the model costs and rebuilds basicCosts from the
            // clone, so the model's afe keeps the true costs.
            if (this.costs == this.model.afe)
            {
                this.costs = (double[]) this.model.afe.Clone();
                this.basicCosts = this.basis.FB(this.costs);
            }
            // With the default dualTolerance of 1e-7: base 1e-5, minimum min(1e-9, 1e-5) = 1e-9,
            // and maximum min(1e-4, 1e-4 × mean absolute model-column cost).
            double basePerturbation = 100.0 * this.dualTolerance;
            double relativePerturbation = 1E-05;
            double minimum = Math.Min(0.01 * this.dualTolerance, relativePerturbation);
            double maximum = Math.Min(1000.0 * this.dualTolerance, ((relativePerturbation * 10.0) * LinearAlgebraOperations.OneNorm<double>(this.columnCount - this.rowCount, BC.V<double>(this.costs))) / ((double) (this.columnCount - this.rowCount)));
            for (int i = 0; i < (this.columnCount - this.rowCount); i++)
            {
                // Only columns whose status is neither KN.Z nor KN.V are changed. With
                // onlyNearZeroReducedCosts, columns whose reduced cost already exceeds the base in
                // magnitude are skipped.
                if ((((RO)this.basis).FB(i) != KN.Z) && (((RO)this.basis).FB(i) != KN.V) && (this.costs[i] != 0.0))
                {
                    if (onlyNearZeroReducedCosts && (Math.Abs(this.reducedCosts.GetValue(i)) > basePerturbation))
                    {
                        continue;
                    }
                    // E.g. cost 3, 2 nonzeros and random factor 1.5 give (1e-5 + 3e-5)·0.1·1.5 =
                    // 6e-6. The loops then rescale by powers of ten into [minimum, maximum].
                    double perturbation = basePerturbation + (relativePerturbation * Math.Abs(this.costs[i]));
                    double randomFactor = 1.0 + this.random.NextDouble();
                    perturbation *= densityFactors[Math.Min(10, this.columns[i].NonzeroCount)];
                    perturbation *= randomFactor;
                    while (perturbation > maximum)
                    {
                        perturbation /= 10.0;
                    }
                    while (perturbation < minimum)
                    {
                        perturbation *= 10.0;
                    }
                    // The sign depends only on the upper bound: a finite upper bound adds the
                    // amount, an infinite one subtracts it.
                    if (!double.IsInfinity(this.upperBounds[i]))
                    {
                        this.costs[i] += perturbation;
                    }
                    else
                    {
                        this.costs[i] -= perturbation;
                    }
                }
            }
            // fixedObjective depends on the costs, so it is recomputed.
            this.ComputeNonbasicObjective();
            this.costsPerturbed = true;
        }

        /// <summary>
        /// Copies the true costs back into the private array rather than swapping arrays, then
        /// recomputes fixedObjective; callers recompute the reduced costs themselves.
        /// </summary>
        public void RestoreCosts()
        {
            if (this.costsPerturbed)
            {
                Array.Copy(this.model.afe, this.costs, this.costs.Length);
                this.costsPerturbed = false;
                this.ComputeNonbasicObjective();
            }
        }

        /// <summary>
        /// Sums cost·bound over columns at a bound, with KN.Z and KN.AB at the lower bound and
        /// KN.BB at the upper, starting from the model constant afd, or from zero in phase 1. E.g.
        /// afd 1, a column at lower 2 with cost 3 and one at upper 4 with cost −1 give 1 + 6 − 4 =
        /// 3.
        /// </summary>
        private void ComputeNonbasicObjective()
        {
            if (this.InAuxiliaryPhase)
            {
                this.fixedObjective = 0.0;
            }
            else
            {
                this.fixedObjective = this.model.afd;
            }
            for (int i = 0; i < this.columnCount; i++)
            {
                switch (((RO)this.basis).FB(i))
                {
                    case KN.Z:
                    case KN.AB:
                        this.fixedObjective += this.costs[i] * this.lowerBounds[i];
                        break;

                    case KN.BB:
                        this.fixedObjective += this.costs[i] * this.upperBounds[i];
                        break;
                }
            }
        }

        /// <summary>
        /// True in phase 1 and its start phase; infeasibility checks then count only zero bounds,
        /// and fixedObjective starts from zero.
        /// </summary>
        internal bool InAuxiliaryPhase => 
            ((this.phase == Phase.DualPhase1) || (this.phase == Phase.DualPhase1Start));

        /// <summary>
        /// After each step, stores the values and duals into the current model, which is the
        /// auxiliary one during phase 1, and fills the report. Duals are attached only for Optimal.
        /// Unboundedness maps to Divergent, Infeasible and Invalid map to BadFunction, and any
        /// other status maps to IterationLimitExceeded.
        /// </summary>
        protected override void Iterated()
        {
            this.StoreSolution();
            this.StoreDuals();
            ON report = this.SolutionReport as ON;
            report.ModelStatus = this.status;
            report.OptimalValue = this.objectiveValue;
            Vector<double> solution = this.model.afo;
            // Only model columns are reported, as a slice from 0 to (columnCount − rowCount) − 1,
            // and only when there is at least one.
            if (((this.columnCount - this.rowCount) - 1) >= 0)
            {
                solution = solution.GetSlice(0, ((this.columnCount - this.rowCount) - 1));
            }
            Vector<double> dualValues = this.model.AB;
            switch (this.status)
            {
                case OptimizationModelStatus.Optimal:
                    base.ReportSuccess(solution, double.NaN);
                    report.set_O(dualValues);
                    break;

                case OptimizationModelStatus.Unbounded:
                case OptimizationModelStatus.DualUnbounded:
                    base.ReportFailure(solution, double.NaN, AlgorithmStatus.Divergent);
                    break;

                case OptimizationModelStatus.Infeasible:
                case OptimizationModelStatus.Invalid:
                    base.ReportFailure(solution, double.NaN, AlgorithmStatus.BadFunction);
                    break;

                default:
                    base.ReportFailure(solution, double.NaN, AlgorithmStatus.IterationLimitExceeded);
                    break;
            }
        }

        /// <summary>
        /// Altered costs or bounds hold off every status except Infeasible and DualInfeasible with
        /// Busy. Optimal converges only outside phase 1, and Feasible only in feasibility mode.
        /// </summary>
        protected override AlgorithmStatus TestConvergence()
        {
            if ((this.costsPerturbed || this.boundsShifted) && (this.status != OptimizationModelStatus.Infeasible) && (this.status != OptimizationModelStatus.DualInfeasible))
            {
                return AlgorithmStatus.Busy;
            }
            switch (this.status)
            {
                case OptimizationModelStatus.Optimal:
                    if (this.InAuxiliaryPhase)
                    {
                        return AlgorithmStatus.Busy;
                    }
                    if (!this.costsPerturbed && !this.boundsShifted)
                    {
                        return AlgorithmStatus.Converged;
                    }
                    return AlgorithmStatus.Busy;

                case OptimizationModelStatus.Infeasible:
                case OptimizationModelStatus.Invalid:
                    return AlgorithmStatus.BadFunction;

                case OptimizationModelStatus.Unbounded:
                case OptimizationModelStatus.DualUnbounded:
                case OptimizationModelStatus.DualInfeasible:
                    return AlgorithmStatus.Divergent;

                case OptimizationModelStatus.Feasible:
                    if (this.feasibilityOnly)
                    {
                        return AlgorithmStatus.Converged;
                    }
                    return AlgorithmStatus.Busy;

                default:
                    return AlgorithmStatus.Busy;
            }
        }

        /// <summary>
        /// Runs with feasibilityOnly set, so the phases stop at the first primal feasible basis.
        /// </summary>
        public OptimizationModelStatus FindFeasibleSolution()
        {
            this.feasibilityOnly = true;
            this.Run();
            return this.status;
        }

        public OptimizationModelStatus Solve() => 
            this.Solve(null);

        /// <summary>
        /// Runs the algorithm with the given parallel options and returns the status it ended with.
        /// </summary>
        public OptimizationModelStatus Solve(ParallelOptions options)
        {
            this.Run(options);
            return this.status;
        }

        /// <summary>
        /// Sets the chosen row of the reused unit vector to 1 and passes it through Basis.EB into
        /// inverseRow, which ComputeTableauRow then combines with the columns.
        /// </summary>
        private void ComputeInverseRow(int row)
        {
            if (this.unitVector == null)
            {
                this.unitVector = Vector.CreateSparse<double>(this.rowCount, 1);
            }
            else
            {
                this.unitVector.SetToZero();
            }
            this.unitVector.EG(1.0, row);
            this.Basis.EB(this.unitVector, this.inverseRow);
        }

        /// <summary>
        /// For model columns start to end − 1 whose status is not KN.O, takes the dot product of
        /// the column's stored entries with the dense inverse row. Products above pivotTolerance in
        /// magnitude are stored in row and smaller ones dropped. Used for the whole range or one
        /// partition per worker.
        /// </summary>
        private SparseVector<double> ComputeTableauRowRange(int start, int end, SparseVector<double> row, double[] inverseRowValues)
        {
            KN[] statuses = ((RO)this.basis).O;
            for (int j = start; j < end; j++)
            {
                if (statuses[j] != KN.O)
                {
                    HW<double> storage = ((GW<double>)(object)this.columns[j]).QD();
                    int first = storage.get_V();
                    int last = storage.get_Z();
                    int[] indices = storage.get_O();
                    double[] values = storage.get_O();
                    double sum = 0.0;
                    for (int k = first; k < last; k++)
                    {
                        sum += values[k] * inverseRowValues[indices[k]];
                    }
                    if (Math.Abs(sum) > this.pivotTolerance)
                    {
                        if (((RO)this.basis).FB(j) != KN.O)
                        {
                            row.EG(sum, j);
                        }
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Each worker thread gets its own sparse row, allocated once per thread and replaced only
        /// when shorter than the model-column count. It is cleared before each use so a partition
        /// never sees another's sums.
        /// </summary>
        private SparseVector<double> GetLocalRow()
        {
            SparseVector<double> localRow;
            if (!this.localRows.IsValueCreated || ((localRow = this.localRows.Value).Length < (this.columnCount - this.rowCount)))
            {
                this.localRows.Value = localRow = Vector.CreateSparse<double>(this.columnCount - this.rowCount);
            }
            localRow.SetToZero();
            return localRow;
        }

        /// <summary>
        /// Column-wise tableau row: one dot product per model column against the scattered inverse
        /// row, sequential or in partitions, followed by the extra-column entries.
        /// </summary>
        private void ComputeTableauRowByColumns(int degreeOfParallelism)
        {
            HW<double> storage = ((GW<double>)this.inverseRow).QD();
            int first = storage.get_V();
            int last = storage.get_Z();
            int[] indices = storage.get_O();
            double[] values = storage.get_O();
            KN[] statuses = ((RO)this.basis).O;
            if (this.denseRowWork == null)
            {
                this.denseRowWork = Vector.Create<double>(this.inverseRow.Length);
            }
            // Scattering the sparse inverse row into a dense buffer makes each column's dot
            // product a plain indexed lookup.
            double[] dense = this.denseRowWork.Storage.Values;
            for (int k = first; k < last; k++)
            {
                dense[indices[k]] = values[k];
            }
            // Partitions are contiguous column ranges of 1 + n/degree columns, e.g. 20000 columns
            // at degree 4 give chunks of 5001. Each worker fills a thread-local row, and
            // MergeLocalRow adds it into tableauRow.
            if (degreeOfParallelism > 1)
            {
                int chunkSize = 1 + ((this.columnCount - this.rowCount) / degreeOfParallelism);
                ParallelOptions parallelOptions = new ParallelOptions();
                parallelOptions.MaxDegreeOfParallelism = degreeOfParallelism;
                Parallel.ForEach<Tuple<int, int>, SparseVector<double>>(Partitioner.Create(0, this.columnCount - this.rowCount, chunkSize), parallelOptions, this.CreateLocalRow, (range, loopState, index, localRow) => this.ComputeTableauRowRange(range.Item1, range.Item2, localRow, dense), this.MergeLocalRow);
            }
            else
            {
                this.ComputeTableauRowRange(0, this.columnCount - this.rowCount, this.tableauRow, dense);
            }
            // Clearing only the scattered entries restores the all-zero buffer for the next call.
            for (int k = first; k < last; k++)
            {
                dense[indices[k]] = 0.0;
            }
            // Room for the extra-column entries is reserved before they are appended.
            this.tableauRow.efm(this.tableauRow.NonzeroCount + storage.get_O());
            // The extra column of row r takes the inverse-row value at r, placed at (columnCount −
            // rowCount) + r, unless that column's status is KN.O.
            for (int i = storage.get_V(); i < last; i++)
            {
                int index = (this.columnCount - this.rowCount) + indices[i];
                if (statuses[index] != KN.O)
                {
                    this.tableauRow.EG(values[i], index);
                }
            }
        }

        /// <summary>
        /// Row-wise tableau row: sums multiplier·row over only the rows where the inverse row is
        /// nonzero, so work scales with those rows' lengths rather than with all columns.
        /// Extra-column entries are appended as in the column-wise version.
        /// </summary>
        private void ComputeTableauRowByRows()
        {
            HW<double> storage = ((GW<double>)this.inverseRow).QD();
            int k = storage.get_V();
            int last = storage.get_Z();
            int[] indices = storage.get_O();
            double[] values = storage.get_O();
            KN[] statuses = ((RO)this.basis).O;
            double[] work = this.rowWork;
            for (; k < last; k++)
            {
                double multiplier = values[k];
                HW<double> rowStorage = this.rows[indices[k]];
                int[] rowIndices = rowStorage.get_O();
                double[] rowValues = rowStorage.get_O();
                int end = rowStorage.get_Z();
                for (int p = rowStorage.get_V(); p < end; p++)
                {
                    int column = rowIndices[p];
                    if (statuses[column] != KN.O)
                    {
                        double value = multiplier * rowValues[p];
                        double existing = work[column];
                        // A zero in work marks a column not yet touched in this call, so GG is
                        // called once for it; later contributions add to the stored sum.
                        if (existing == 0.0)
                        {
                            this.tableauRow.GG(column);
                        }
                        else
                        {
                            value += existing;
                        }
                        work[column] = value;
                    }
                }
            }
            this.tableauRow.EG(work);
            this.tableauRow.efm(this.tableauRow.NonzeroCount + storage.get_O());
            for (int i = storage.get_V(); i < last; i++)
            {
                int index = (this.columnCount - this.rowCount) + indices[i];
                if (statuses[index] != KN.O)
                {
                    this.tableauRow.EG(values[i], index);
                }
            }
        }

        /// <summary>
        /// Chooses between the row-wise and column-wise methods from the inverse row's fill, the
        /// column-to-row ratio and the worker count.
        /// </summary>
        private void ComputeTableauRow()
        {
            this.tableauRow.SetValue(0.0);
            int degreeOfParallelism = 1;
            // More than one worker only for more than ParallelThreshold model columns, and never
            // more than half the processors.
            if ((this.columnCount - this.rowCount) > ParallelThreshold)
            {
                degreeOfParallelism = Math.Min((this.columnCount - this.rowCount) / ParallelThreshold, ParallelHelper.ProcessorCount / 2);
            }
            // E.g. 1000 rows and 5000 columns: degree 1 and density min(5, 3) = 3. The row-wise
            // method is used when nonzeros·3·2 < 0.8·1000·1000 = 800000, which holds for any
            // inverse row of at most 1000 entries.
            int density = Math.Min(this.columnCount / this.rowCount, 3);
            if ((((double) this.inverseRow.NonzeroCount) * density * (1 + degreeOfParallelism)) < ((0.8 * this.inverseRow.Length) * this.rowCount))
            {
                if (this.rowWork == null)
                {
                    this.rowWork = new double[this.columnCount - this.rowCount];
                }
                this.ComputeTableauRowByRows();
            }
            else
            {
                this.ComputeTableauRowByColumns(degreeOfParallelism);
            }
        }

        /// <summary>
        /// Changes costs so that the reduced costs agree with a small fixed step along the tableau
        /// row. The first write clones the model costs, and costsPerturbed is set. The step used
        /// and returned is pivotTolerance; the incoming value only feeds negativeStepCount.
        /// </summary>
        public double AdjustCosts(double direction, int entering, double step)
        {
            if (step < -0.1)
            {
                this.negativeStepCount++;
            }
            // The entering column's reduced cost becomes step·direction·alpha; e.g. step 1e-12,
            // direction 1, alpha 2 and reduced cost −3e-7 give a shift of 3.00000002e-7.
            step = this.pivotTolerance;
            double shift = ((step * direction) * this.tableauRow[entering]) - this.reducedCosts[entering];
            if (shift != 0.0)
            {
                if (this.costs == this.model.afe)
                {
                    this.costs = (double[]) this.model.afe.Clone();
                }
                this.costsPerturbed = true;
                this.costs[entering] += shift;
                this.reducedCosts[entering] += shift;
            }
            HW<double> storage = ((GW<double>)this.tableauRow).QD();
            // For other entries, skipping statuses KN.O and KN.Z and the entering column, alpha
            // includes the direction sign. A positive alpha not at KN.BB raises the reduced cost
            // to at least step·alpha − dualTolerance. A negative alpha not at KN.AB lowers it to
            // at most step·alpha + dualTolerance.
            for (int k = storage.get_V(); k < storage.get_Z(); k++)
            {
                int index = storage.get_O()[k];
                KN kind = ((RO)this.basis).FB(index);
                if ((kind == KN.O) || (kind == KN.Z) || (index == entering))
                {
                    continue;
                }
                double alpha = direction * storage.get_O()[k];
                shift = 0.0;
                if ((alpha > 0.0) && (kind != KN.BB))
                {
                    shift = Math.Max(((step * alpha) - this.reducedCosts[index]) - this.dualTolerance, 0.0);
                }
                else if ((alpha < 0.0) && (kind != KN.AB))
                {
                    shift = Math.Min(((step * alpha) - this.reducedCosts[index]) + this.dualTolerance, 0.0);
                }
                if (shift != 0.0)
                {
                    if (this.costs == this.model.afe)
                    {
                        this.costs = (double[]) this.model.afe.Clone();
                    }
                    this.costsPerturbed = true;
                    this.costs[index] += shift;
                    this.reducedCosts[index] += shift;
                }
            }
            return step;
        }

        /// <summary>
        /// Adds step·column to the basic values on the column's nonzero rows and refreshes only
        /// those rows' infeasibility entries, so the cost follows the column's fill rather than the
        /// row count.
        /// </summary>
        private void UpdateBasicValues(double step, SparseVector<double> column)
        {
            ArraySlice<double> storage = this.basicUpperBounds.Storage;
            double[] upper = storage.Values;
            storage = this.basicLowerBounds.Storage;
            double[] lower = storage.Values;
            HW<double> columnStorage = ((GW<double>)column).QD();
            for (int k = columnStorage.get_V(); k < columnStorage.get_Z(); k++)
            {
                int row = columnStorage.get_O()[k];
                double delta = step * columnStorage.get_O()[k];
                double value = this.basicValues.GetValue(row) + delta;
                this.basicValues.SetValue(value, row);
                // An upper violation is recorded first and skips the lower check. In phase 1 only
                // bounds equal to zero count: value 2 against an auxiliary upper bound of 1 is
                // ignored, while value 2 against 0 records 2.
                double tolerance = this.primalTolerance + (Math.Abs(value) * this.relativePrimalTolerance);
                double upperBound = upper[row];
                if (Elementary.IsFinite(upperBound) && ((value - upperBound) > tolerance) && (!this.InAuxiliaryPhase || (upperBound == 0.0)))
                {
                    this.infeasibilities[row] = value - upperBound;
                    continue;
                }
                double lowerBound = lower[row];
                if (Elementary.IsFinite(lowerBound) && ((value - lowerBound) < -tolerance) && (!this.InAuxiliaryPhase || (lowerBound == 0.0)))
                {
                    this.infeasibilities[row] = value - lowerBound;
                    continue;
                }
                this.infeasibilities[row] = 0.0;
            }
        }

        /// <summary>
        /// Subtracts step·alpha from the reduced cost of each listed column whose status is not
        /// KN.O, snapping magnitudes below dropTolerance to exactly zero. E.g. 3e-7 −
        /// 1e-7·2.99999999 = 1e-15 becomes 0. Each call covers its own slice of the sparse storage,
        /// so parallel slices touch different columns.
        /// </summary>
        private void UpdateReducedCostRange(int start, int end, int[] indices, double[] values, double step)
        {
            for (int i = start; i < end; i++)
            {
                int index = indices[i];
                double alpha = values[i];
                if (((RO)this.basis).FB(index) != KN.O)
                {
                    double reducedCost = this.reducedCosts.GetValue(index) - (step * alpha);
                    if (Math.Abs(reducedCost) < this.dropTolerance)
                    {
                        reducedCost = 0.0;
                    }
                    this.reducedCosts.SetValue(reducedCost, index);
                }
            }
        }

        /// <summary>
        /// Applies the dual step along the tableau row and, if enabled, collects bound flips with
        /// their effect on the basic values. At the end the leaving column's reduced cost becomes
        /// −step and the entering column's zero.
        /// </summary>
        private double UpdateReducedCosts(int entering, int row, double step, DenseVector<double> target, SparseVector<double> alphaRow)
        {
            this.flippedIndices.Clear();
            // The flip list is cleared before this early return, so a step below dropTolerance
            // leaves no flips pending for ApplyBoundFlips.
            if (Math.Abs(step) < this.dropTolerance)
            {
                return 0.0;
            }
            int leaving = this.basis.FB(row);
            HW<double> storage = ((GW<double>)alphaRow).QD();
            // Workers equal the stored entries divided by ParallelChunkSize, capped by QB.get_O();
            // e.g. 35000 entries give 3 workers, each taking about 11667 entries.
            int degreeOfParallelism = Math.Min(storage.get_O() / ParallelChunkSize, QB.get_O());
            if (degreeOfParallelism > 1)
            {
                Parallel.ForEach<Tuple<int, int>>(Partitioner.Create(storage.get_V(), storage.get_Z(), 1 + (storage.get_O() / degreeOfParallelism)), range => this.UpdateReducedCostRange(range.Item1, range.Item2, storage.get_O(), storage.get_O(), step));
            }
            else
            {
                this.UpdateReducedCostRange(storage.get_V(), storage.get_Z(), storage.get_O(), storage.get_O(), step);
            }
            // Columns left with a wrong-signed reduced cost are recorded: below −dualTolerance at
            // KN.AB or above dualTolerance at KN.BB. Their combined column change goes through
            // Basis.DB and updates basicRhs, the basic values and the objective now. Their
            // statuses change only in ApplyBoundFlips after the pivot.
            if (this.boundFlipping)
            {
                SparseVector<double> flipColumn = Vector.CreateSparse<double>(this.rowCount);
                double objectiveChange = 0.0;
                for (int i = 0; i < this.columnCount; i++)
                {
                    KN kind = ((RO)this.basis).FB(i);
                    if ((kind == KN.O) || (kind == KN.Z))
                    {
                        continue;
                    }
                    if ((kind == KN.AB) && (this.reducedCosts.GetValue(i) < -this.dualTolerance))
                    {
                        this.flippedIndices.Add(i);
                        double range = this.upperBounds[i] - this.lowerBounds[i];
                        flipColumn.AddScaledInPlace(-range, this.columns[i]);
                        objectiveChange += range * this.costs[i];
                    }
                    else if ((kind == KN.BB) && (this.reducedCosts.GetValue(i) > this.dualTolerance))
                    {
                        this.flippedIndices.Add(i);
                        double range = this.upperBounds[i] - this.lowerBounds[i];
                        flipColumn.AddScaledInPlace(range, this.columns[i]);
                        objectiveChange -= range * this.costs[i];
                    }
                }
                if (this.flippedIndices.Count > 0)
                {
                    this.fixedObjective += objectiveChange;
                    SparseVector<double> solvedColumn = Vector.CreateSparse<double>(this.rowCount);
                    this.Basis.DB(flipColumn, solvedColumn);
                    this.basicRhs.AddInPlace(flipColumn);
                    this.UpdateBasicValues(1.0, solvedColumn);
                    objectiveChange += solvedColumn.DotProduct(this.basicCosts);
                    this.objectiveValue += objectiveChange;
                }
            }
            // target is the reduced-cost vector passed in, so these two entries are set directly
            // rather than by the loop.
            target[leaving] = -step;
            target[entering] = 0.0;
            return 0.0;
        }

        /// <summary>
        /// Must run after UpdateReducedCosts in the same iteration, because the list is cleared
        /// when the next iteration's update begins.
        /// </summary>
        private void ApplyBoundFlips()
        {
            if (this.boundFlipping)
            {
                ((RO)this.basis).FB(this.flippedIndices);
            }
        }

        /// <summary>
        /// Recomputes the signed violation of every row with the same tolerance and zero-bound rule
        /// as UpdateBasicValues. E.g. value 3 with upper 2 stores +1, and value −0.5 with lower 0
        /// stores −0.5.
        /// </summary>
        private void ComputeInfeasibilities()
        {
            this.infeasibilities.SetToZero();
            ArraySlice<double> storage = this.basicUpperBounds.Storage;
            double[] upper = storage.Values;
            storage = this.basicLowerBounds.Storage;
            double[] lower = storage.Values;
            // In phase 1 only violations of bounds equal to zero are recorded.
            if (this.InAuxiliaryPhase)
            {
                for (int i = 0; i < this.basicValues.Length; i++)
                {
                    double value = this.basicValues[i];
                    double upperBound = upper[i];
                    double tolerance = this.primalTolerance + (Math.Abs(value) * this.relativePrimalTolerance);
                    if (Elementary.IsFinite(upperBound))
                    {
                        double excess = value - upperBound;
                        if ((excess > tolerance) && (upperBound == 0.0))
                        {
                            this.infeasibilities.EG(excess, i);
                            continue;
                        }
                    }
                    double lowerBound = lower[i];
                    if (Elementary.IsFinite(lowerBound))
                    {
                        double shortfall = value - lowerBound;
                        if ((shortfall < -tolerance) && (lowerBound == 0.0))
                        {
                            this.infeasibilities.EG(shortfall, i);
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < this.basicValues.Length; j++)
                {
                    double value = this.basicValues[j];
                    double upperBound = upper[j];
                    double tolerance = this.primalTolerance + (Math.Abs(value) * this.relativePrimalTolerance);
                    if (Elementary.IsFinite(upperBound))
                    {
                        double excess = value - upperBound;
                        if (excess > tolerance)
                        {
                            this.infeasibilities.EG(excess, j);
                            continue;
                        }
                    }
                    double lowerBound = lower[j];
                    if (Elementary.IsFinite(lowerBound))
                    {
                        double shortfall = value - lowerBound;
                        if (shortfall < -tolerance)
                        {
                            this.infeasibilities.EG(shortfall, j);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Full recomputation of everything that depends on where the columns sit: basicRhs gets
        /// −bound·column for each KN.AB, KN.Z or KN.BB column with a nonzero bound. Columns of any
        /// other status add nothing.
        /// </summary>
        private void ComputeBasicValues()
        {
            this.basicRhs.SetValue(0.0);
            for (int i = 0; i < ((RO)this.basis).O.Length; i++)
            {
                switch (((RO)this.basis).FB(i))
                {
                    case KN.AB:
                    {
                        double bound = this.lowerBounds[i];
                        if (bound != 0.0)
                        {
                            this.basicRhs.AddScaledInPlace(-bound, this.columns[i]);
                        }
                        break;
                    }
                    case KN.Z:
                    case KN.BB:
                    {
                        double bound = this.upperBounds[i];
                        if (bound != 0.0)
                        {
                            this.basicRhs.AddScaledInPlace(-bound, this.columns[i]);
                        }
                        break;
                    }
                }
            }
            // Infeasibilities and fixedObjective both read the fresh values, so they follow this
            // call, and objectiveValue comes last.
            this.Basis.DB(this.basicRhs, this.basicValues);
            this.ComputeInfeasibilities();
            this.ComputeNonbasicObjective();
            this.objectiveValue = this.fixedObjective + this.basicValues.DotProduct(this.basicCosts);
        }

        /// <summary>
        /// Copies basicCosts into duals and passes them through Basis.EB in place. Each column's
        /// reduced cost is then cost − column·duals, stored only when larger than dropTolerance in
        /// magnitude.
        /// </summary>
        private void ComputeReducedCosts()
        {
            this.basicCosts.CopyTo(this.duals, 0);
            this.Basis.EB(this.duals, this.duals);
            this.reducedCosts.SetValue(0.0);
            for (int i = 0; i < this.columnCount; i++)
            {
                double reducedCost = this.costs[i] - this.columns[i].DotProduct(this.duals);
                if (Math.Abs(reducedCost) > this.dropTolerance)
                {
                    this.reducedCosts.SetValue(reducedCost, i);
                }
            }
        }

        /// <summary>
        /// Puts each column with a wrong-signed reduced cost at its other bound when that bound is
        /// finite, without a pivot. E.g. bounds [0, 3], cost 2 and reduced cost −0.5 at KN.AB add
        /// −3·column to the change and 6 to the objective.
        /// </summary>
        private void CorrectDualInfeasibilities()
        {
            List<int> list = new List<int>();
            DenseVector<double> change = Vector.Create<double>(this.rowCount);
            double objectiveChange = 0.0;
            for (int i = 0; i < this.columnCount; i++)
            {
                switch (((RO)this.basis).FB(i))
                {
                    case KN.AB:
                    {
                        if ((this.reducedCosts.GetValue(i) < -this.dualTolerance) && Elementary.IsFinite(this.upperBounds[i]))
                        {
                            list.Add(i);
                            double range = this.upperBounds[i] - this.lowerBounds[i];
                            change.AddScaledInPlace(-range, this.columns[i]);
                            objectiveChange += range * this.costs[i];
                        }
                        break;
                    }
                    case KN.BB:
                    {
                        if ((this.reducedCosts.GetValue(i) > this.dualTolerance) && Elementary.IsFinite(this.lowerBounds[i]))
                        {
                            list.Add(i);
                            double range = this.upperBounds[i] - this.lowerBounds[i];
                            change.AddScaledInPlace(range, this.columns[i]);
                            objectiveChange -= range * this.costs[i];
                        }
                        break;
                    }
                }
            }
            // The batched change goes through Basis.DB into enteringColumn and is applied to
            // basicRhs and the basic values in one step, before the basis gets the new statuses.
            if (list.Count > 0)
            {
                this.fixedObjective += objectiveChange;
                this.basicRhs.AddInPlace(change);
                this.Basis.DB(change, this.enteringColumn);
                this.UpdateBasicValues(1.0, this.enteringColumn);
                objectiveChange += this.enteringColumn.DotProduct(this.basicCosts);
                this.objectiveValue += objectiveChange;
                ((RO)this.basis).FB(list);
            }
        }

        /// <summary>
        /// One primal step: pricing chooses the entering column and the ratio test the leaving row.
        /// With no leaving row the entering column only flips bound, or the problem is Unbounded if
        /// it cannot.
        /// </summary>
        private IterationResult PrimalIteration()
        {
            double reducedCost;
            int entering = this.primalPricing.Z(this.basis, this.reducedCosts, this.InAuxiliaryPhase, out reducedCost);
            if (entering < 0)
            {
                return IterationResult.NoEnteringVariable;
            }
            this.primalIterations++;
            this.Basis.DB(this.columns[entering], this.enteringColumn);
            double boundValue = 0.0;
            switch (((RO)this.basis).FB(entering))
            {
                case KN.AB:
                    boundValue = this.lowerBounds[entering];
                    break;

                case KN.BB:
                    boundValue = this.upperBounds[entering];
                    break;
            }
            KN leavingKind;
            int leaving = this.ratioTest.O(this.basis, entering, out leavingKind);
            if (leaving == -1)
            {
                if (!this.FlipBound(entering))
                {
                    this.status = OptimizationModelStatus.Unbounded;
                    return IterationResult.NoLeavingVariable;
                }
                return IterationResult.Success;
            }
            // direction is +1 for a column at KN.BB and −1 otherwise. The sign of the leaving
            // entry times direction picks the bound the leaving value reaches; e.g. entry 0.5 with
            // direction −1 gives −0.5, so the lower bound.
            double direction = (((RO)this.basis).FB(entering) == KN.BB) ? 1 : -1;
            double step;
            if ((this.enteringColumn[leaving] * direction) > 0.0)
            {
                leavingKind = KN.BB;
                step = (this.basicValues[leaving] - this.basicUpperBounds[leaving]) / this.enteringColumn[leaving];
            }
            else
            {
                leavingKind = KN.AB;
                step = (this.basicValues[leaving] - this.basicLowerBounds[leaving]) / this.enteringColumn[leaving];
            }
            // Basic values move by −step·column, then the leaving row takes the entering column's
            // new value, its former bound plus step.
            this.basicValues.AddScaledInPlace(-step, this.enteringColumn);
            this.basicValues[leaving] = boundValue + step;
            this.ComputeInverseRow(leaving);
            this.ComputeTableauRow();
            this.UpdateReducedCosts(entering, leaving, this.reducedCosts[entering] / this.enteringColumn[leaving], this.reducedCosts, this.tableauRow);
            // The entering column's entry at the leaving row and the tableau row's entry at the
            // entering column are two separate computations of the pivot element. If they differ
            // by more than 1e-9·(1 + |entry|), the step returns Refactor before pivoting.
            if (Math.Abs(this.enteringColumn[leaving] - this.tableauRow[entering]) > (1E-09 * (1.0 + Math.Abs(this.enteringColumn[leaving]))))
            {
                return IterationResult.Refactor;
            }
            this.refactorRequired = this.Pivot(leaving, leavingKind, entering, this.enteringColumn, this.inverseRow);
            // With objective 0 the scale is 1: a change above 0.01 forces a refactor, and one
            // between −1e-8 and 1e-6 counts as degenerate. After 150 degenerate steps in a row,
            // bounds are shifted and basic values recomputed.
            double change = step * reducedCost;
            if (change > (1E-06 * (1.0 + Math.Abs(this.objectiveValue))))
            {
                if (change > (0.01 * (1.0 + Math.Abs(this.objectiveValue))))
                {
                    return IterationResult.Refactor;
                }
            }
            else if (change > (-1E-08 * (1.0 + Math.Abs(this.objectiveValue))))
            {
                this.primalDegenerateIterations++;
                this.degenerateCount++;
                if (this.degenerateCount == 150)
                {
                    this.status = OptimizationModelStatus.Unknown;
                    this.ShiftBounds();
                    this.ComputeBasicValues();
                    this.degenerateCount = 0;
                }
            }
            else
            {
                this.degenerateCount = 0;
            }
            this.objectiveValue += change;
            return IterationResult.Success;
        }

        /// <summary>
        /// Checks each basic value against its row's bounds with a margin of
        /// relativePrimalTolerance·|bound| + primalTolerance; e.g. lower 100 accepts values down to
        /// 99.9999998. Infinite bounds always pass, and the loop stops at the first failure.
        /// </summary>
        private bool IsPrimalFeasible()
        {
            bool flag = true;
            for (int i = 0; flag && (i < this.basis.get_FB()); i++)
            {
                double lower = this.basicLowerBounds[i];
                double upper = this.basicUpperBounds[i];
                double value = this.basicValues[i];
                flag &= Elementary.IsInfinite(lower) || (((lower - (this.relativePrimalTolerance * Math.Abs(lower))) - this.primalTolerance) <= value);
                flag &= Elementary.IsInfinite(upper) || (value <= ((upper + (this.relativePrimalTolerance * Math.Abs(upper))) + this.primalTolerance));
            }
            return flag;
        }

        private bool IsDualFeasible() => 
            this.IsDualFeasible(this.dualTolerance);

        /// <summary>
        /// KN.V columns need |reduced cost| &lt; dualTolerance, KN.AB columns need more than
        /// −dualTolerance, and KN.BB columns need less than dualTolerance; other statuses pass.
        /// </summary>
        private bool IsDualFeasible(double tolerance)
        {
            bool flag = true;
            for (int i = 0; flag && (i < ((RO)this.basis).O.Length); i++)
            {
                switch (((RO)this.basis).O[i])
                {
                    case KN.V:
                        flag &= Math.Abs(this.reducedCosts.GetValue(i)) < this.dualTolerance;
                        break;

                    case KN.AB:
                        flag &= this.reducedCosts.GetValue(i) > -this.dualTolerance;
                        break;

                    case KN.BB:
                        flag &= this.reducedCosts.GetValue(i) < this.dualTolerance;
                        break;
                }
            }
            return flag;
        }

        /// <summary>
        /// One dual step: choose the leaving row from the infeasibilities, build its tableau row,
        /// let the ratio test choose the entering column, update reduced costs and basic values,
        /// pivot, then classify the objective change.
        /// </summary>
        private IterationResult DualIteration()
        {
            this.dualIterations++;
            double infeasibility;
            KN leavingKind;
            this.leavingRow = this.dualPricing.V(this.infeasibilities, this.basicUpperBounds, this.basicLowerBounds, this.InAuxiliaryPhase, out infeasibility, out leavingKind);
            if (this.leavingRow < 0)
            {
                return IterationResult.NoLeavingVariable;
            }
            // A violation below primalTolerance counts as none, so the phase ends instead of
            // pivoting on noise.
            if (Math.Abs(infeasibility) < this.primalTolerance)
            {
                return IterationResult.NoLeavingVariable;
            }
            this.ComputeInverseRow(this.leavingRow);
            this.ComputeTableauRow();
            double dualStep;
            int entering = this.ratioTest.V(this.basis, leavingKind, infeasibility, this.reducedCosts, this.tableauRow, out dualStep);
            // −2 from the ratio test maps to Unstable, and any other negative value maps to
            // NoEnteringVariable.
            if (entering < 0)
            {
                return ((entering == -2) ? IterationResult.Unstable : IterationResult.NoEnteringVariable);
            }
            this.Basis.DB(this.columns[entering], this.enteringColumn);
            this.UpdateReducedCosts(entering, this.leavingRow, dualStep, this.reducedCosts, this.tableauRow);
            // The primal step is the violation divided by the entering column's entry at the
            // leaving row; e.g. infeasibility 0.6 with entry 0.3 gives 2, and basic values move by
            // −2·column.
            double primalStep = infeasibility / this.enteringColumn[this.leavingRow];
            this.UpdateBasicValues(-primalStep, this.enteringColumn);
            // The leaving row now holds the entering column. Its value is that column's current
            // bound, or zero for KN.V, plus the primal step.
            switch (((RO)this.basis).FB(entering))
            {
                case KN.V:
                    this.basicValues[this.leavingRow] = primalStep;
                    break;

                case KN.AB:
                    this.basicValues[this.leavingRow] = this.lowerBounds[entering] + primalStep;
                    break;

                case KN.BB:
                    this.basicValues[this.leavingRow] = this.upperBounds[entering] + primalStep;
                    break;
            }
            bool refactor = this.Pivot(this.leavingRow, leavingKind, entering, this.enteringColumn, this.inverseRow);
            int row = this.leavingRow;
            double value = this.basicValues.GetValue(row);
            double upperBound = this.basicUpperBounds[row];
            // The leaving row's infeasibility is refreshed here because its value was overwritten
            // after UpdateBasicValues ran. This check allows pivotTolerance above the upper bound
            // and nothing below the lower bound.
            if (Elementary.IsFinite(upperBound) && ((value - upperBound) > this.pivotTolerance) && (!this.InAuxiliaryPhase || (upperBound == 0.0)))
            {
                this.infeasibilities[row] = value - upperBound;
            }
            else
            {
                double lowerBound = this.basicLowerBounds[row];
                if (Elementary.IsFinite(lowerBound) && ((value - lowerBound) < 0.0) && (!this.InAuxiliaryPhase || (lowerBound == 0.0)))
                {
                    this.infeasibilities[row] = value - lowerBound;
                }
                else
                {
                    this.infeasibilities[row] = 0.0;
                }
            }
            this.ApplyBoundFlips();
            // With objective 100 the scale is 101. A change below −1.01 or above 10100 in
            // magnitude forces a refactor, one below −1.01e-4 triggers a full recompute and is
            // discarded, and one below 1.01e-6 counts as degenerate.
            double change = dualStep * infeasibility;
            if ((change < (-0.01 * (1.0 + Math.Abs(this.objectiveValue)))) || (Math.Abs(change) > (100.0 * (1.0 + Math.Abs(this.objectiveValue)))))
            {
                refactor = true;
            }
            else if (change < (-1E-06 * (1.0 + Math.Abs(this.objectiveValue))))
            {
                this.ComputeBasicValues();
                change = 0.0;
            }
            else if (change < (1E-08 * (1.0 + Math.Abs(this.objectiveValue))))
            {
                this.dualDegenerateIterations++;
                this.degenerateCount++;
                // After 3·basis.get_HB() degenerate dual steps in a row, only costs with near-zero
                // reduced costs are perturbed, and values and reduced costs are rebuilt.
                if (this.degenerateCount == (3 * this.basis.get_HB()))
                {
                    this.status = OptimizationModelStatus.Unknown;
                    this.PerturbCosts(true);
                    this.ComputeBasicValues();
                    this.ComputeReducedCosts();
                    this.degenerateCount = 0;
                }
            }
            else
            {
                this.degenerateCount = 0;
            }
            this.objectiveValue += change;
            if (refactor)
            {
                return IterationResult.Refactor;
            }
            return IterationResult.Success;
        }

        /// <summary>
        /// Reorders the row-indexed vectors that follow basis order and maps leavingRow through the
        /// inverse so it names the same basic column; nothing happens for the identity.
        /// </summary>
        public void Permute(Permutation permutation)
        {
            if (!permutation.IsIdentity)
            {
                permutation.ApplyInPlace<double>(this.basicUpperBounds);
                permutation.ApplyInPlace<double>(this.basicLowerBounds);
                permutation.ApplyInPlace<double>(this.basicValues);
                permutation.ApplyInPlace<double>(this.enteringColumn);
                if (this.leavingRow >= 0)
                {
                    this.leavingRow = permutation.Inverse(this.leavingRow);
                }
            }
        }

        /// <summary>
        /// Calls Basis.KB and, if Basis.get_V() is then false, calls basis.GB and returns false.
        /// Otherwise it takes row Basis.AB() and scans from that row's extra column for the first
        /// column whose status is not KN.O. Any column found is pivoted into that row with KN.AB
        /// before KB runs again.
        /// </summary>
        private bool Refactor()
        {
            this.refactorRequired = false;
            this.Basis.KB();
            if (!this.Basis.get_V())
            {
                this.basis.GB();
                return false;
            }
            // Whatever the scan finds, the method ends with basis.GB or basis.HB according to
            // get_V and returns true.
            int row = this.Basis.AB();
            int index = (this.columnCount - this.rowCount) + row;
            while ((index < this.columnCount) && (((RO)this.basis).FB(index) == KN.O))
            {
                index++;
            }
            if (index < this.columnCount)
            {
                this.Pivot(row, KN.AB, index, this.enteringColumn, this.inverseRow);
                this.Basis.KB();
            }
            if (!this.Basis.get_V())
            {
                this.basis.GB();
                return true;
            }
            this.basis.HB();
            return true;
        }

        /// <summary>
        /// Throws while the status is Unknown. Model-column values come from the model's own
        /// bounds, not shifted ones; KN.V columns get zero, and other entries keep what
        /// StoreSolution wrote.
        /// </summary>
        public DenseVector<double> GetSolution()
        {
            if (this.status == OptimizationModelStatus.Unknown)
            {
                throw new InvalidOperationException();
            }
            DenseVector<double> solution = this.model.afo;
            for (int i = 0; i < (this.columnCount - this.rowCount); i++)
            {
                switch (((RO)this.basis).FB(i))
                {
                    case KN.Z:
                    case KN.AB:
                        solution[i] = this.model.aff[i];
                        break;

                    case KN.BB:
                        solution[i] = this.model.afg[i];
                        break;

                    case KN.V:
                        solution[i] = 0.0;
                        break;
                }
            }
            // Indices listed in afu are rounded with Math.Round, which rounds halves to even, so
            // 2.5 becomes 2 and 3.5 becomes 4.
            using (List<int>.Enumerator enumerator = this.model.afu.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int index = enumerator.Current;
                    solution[index] = Math.Round(solution[index]);
                }
            }
            return (DenseVector<double>) solution.GetSlice(0, ((this.columnCount - this.rowCount) - 1));
        }

        /// <summary>
        /// Throws while the status is Unknown; otherwise returns the model's dual vector as
        /// StoreDuals last filled it.
        /// </summary>
        public DenseVector<double> GetDuals()
        {
            if (this.status == OptimizationModelStatus.Unknown)
            {
                throw new InvalidOperationException();
            }
            return this.model.AB;
        }

        /// <summary>
        /// Writes every column's value into the model's afo vector: KN.AB columns at the current
        /// lower bound, KN.Z and KN.BB at the current upper bound, possibly shifted, and KN.V at
        /// zero.
        /// </summary>
        private void StoreSolution()
        {
            DenseVector<double> solution = this.model.afo;
            for (int i = 0; i < this.columnCount; i++)
            {
                switch (((RO)this.basis).FB(i))
                {
                    case KN.AB:
                        solution[i] = this.lowerBounds[i];
                        break;

                    case KN.Z:
                    case KN.BB:
                        solution[i] = this.upperBounds[i];
                        break;

                    case KN.V:
                        solution[i] = 0.0;
                        break;
                }
            }
            // Each row's basic value then overwrites the entry of the column the basis reports for
            // that row.
            for (int j = 0; j < this.rowCount; j++)
            {
                solution[this.basis.FB(j)] = this.basicValues[j];
            }
        }

        /// <summary>
        /// Same computation as the duals in ComputeReducedCosts, done in place in the model's AB
        /// vector; skipped when that vector is empty.
        /// </summary>
        private void StoreDuals()
        {
            if (this.model.AB.Length != 0)
            {
                this.basicCosts.CopyTo(this.model.AB);
                this.basis.EB(this.model.AB, this.model.AB);
            }
        }

        private SparseVector<double> CreateLocalRow() => 
            this.GetLocalRow();

        /// <summary>
        /// Called once per worker when Parallel.ForEach ends a partition; several workers can
        /// finish at once, so the merge into the shared tableauRow is locked.
        /// </summary>
        private void MergeLocalRow(SparseVector<double> localRow)
        {
            lock (this.tableauRow)
            {
                this.tableauRow.EG(localRow);
            }
        }

        /// <summary>
        /// Each Start value does its setup and then runs its phase's first iteration. Restart
        /// rebuilds the factorization and chooses phase 1 or 2.
        /// </summary>
        private enum Phase
        {
            Initial,
            Restart,
            DualPhase1Start,
            DualPhase1,
            DualPhase2Start,
            DualPhase2,
            PrimalStart,
            Primal
        }

        /// <summary>
        /// Unstable comes from the ratio test's −2 code, and Refactor from pivot checks and
        /// objective-change limits. The two No results end a phase, and the handlers decide the
        /// status.
        /// </summary>
        private enum IterationResult
        {
            Success,
            Unstable,
            Refactor,
            NoEnteringVariable,
            NoLeavingVariable
        }
    }
}
