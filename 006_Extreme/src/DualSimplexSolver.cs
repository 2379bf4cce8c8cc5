/*
 * Solves a linear program with a bounded-variable simplex method that runs as an iterative
 * algorithm: Iterate advances a SolverState machine and returns after at most one pivot. OnInit
 * counts one extra column per row after the model's own columns. It also sets up row-sized and
 * column-sized work vectors that each pivot updates in place: basic values, row bounds, reduced
 * costs, primal infeasibilities, and the pivot row and column. From the starting basis the machine
 * checks dual feasibility and, when that fails, runs dual pivots on an auxiliary model with finite
 * bounds. It then runs dual pivots on the true model, followed by primal pivots when dual
 * optimality is not final. Cost and bound perturbations against degeneracy are undone before
 * TestConvergence accepts a result, and Iterated copies primal and dual values into the model.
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
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.Optimization.LinearProgramming;

namespace Extreme
{
    /// <summary>
    /// Holds one solve's state and work storage. Model must be set before Run, because OnInit reads
    /// its counts, costs and bounds. BasisKind decides whether OnInit builds a new basis or keeps
    /// one given earlier, as CloneWithBasis does.
    /// </summary>
    internal class DualSimplexSolver
      : ManagedIterativeAlgorithm<Vector<Double>, Double, LinearProgramSolutionReport>
    {
        /// <summary>
        /// The tolerance properties read and write through this object. A clone made by
        /// CloneWithBasis shares the same instance, so changing a tolerance on one solver changes
        /// it for the other.
        /// </summary>
        private SimplexOptions options;
        /// <summary>
        /// The model being pivoted on. During the auxiliary phase it is auxiliaryModel while
        /// originalModel holds the true one, and LoadBasicBounds re-reads costs and bounds from
        /// whichever is current.
        /// </summary>
        internal FBB model;
        /// <summary>
        /// When true, Start skips the degeneracy check on costs and OnInit starts the status at
        /// DualFeasible.
        /// </summary>
        internal Boolean startsDualFeasible;
        /// <summary>
        /// Set only by SolveToFeasibility. It makes several states return as soon as the basic
        /// values are primal feasible, and it lets TestConvergence accept a Feasible status.
        /// </summary>
        private Boolean stopWhenFeasible;
        /// <summary>
        /// The constructor and CloneWithBasis make primalPricing and dualPricing one object, so
        /// OnInit initializes it once.
        /// </summary>
        private KGB primalPricing;
        private KGB dualPricing;
        private LGB ratioTest;
        private UFB basisKind;
        private OptimizationModelStatus modelStatus;
        /// <summary>
        /// OnInit does not reset these counters, so they accumulate across repeated runs of one
        /// instance.
        /// </summary>
        private Int32 primalIterations;
        private Int32 dualIterations;
        private Int32 degeneratePrimalSteps;
        private Int32 degenerateDualSteps;
        /// <summary>
        /// Until OnInit, these hold the model's own counts as set by the Model setter. OnInit then
        /// adds one column per row to columnCount, so columnCount - rowCount is the number of model
        /// columns and higher indices belong to rows.
        /// </summary>
        private Int32 rowCount;
        private Int32 columnCount;
        /// <summary>
        /// Column vectors indexed by variable, read for every index up to columnCount;
        /// ComputePivotRowByRows reads the same matrix through rows.
        /// </summary>
        internal Vector<Double>[] columns;
        internal NJB<Double>[] rows;
        /// <summary>
        /// These start as the current model's own arrays. Each write path here clones first
        /// (EnsurePrivateBounds, PerturbCosts, AdjustCostsForPivot), so the model's arrays stay
        /// untouched and restoring can point or copy back to them.
        /// </summary>
        private Double[] costs;
        internal Double[] lowerBounds;
        internal Double[] upperBounds;
        /// <summary>
        /// The value of each row's basic variable, in row order. StoreVariableValues writes it to
        /// the variable that basis.HB gives for that row.
        /// </summary>
        internal DenseVector<Double> basicValues;
        /// <summary>
        /// Sparse scratch for the basis-mapped entering column, filled by Basis.DB.
        /// CorrectDualInfeasibilities and RepairBasis reuse it, so its content holds only within
        /// one step.
        /// </summary>
        internal SparseVector<Double> pivotColumn;
        /// <summary>
        /// Bounds of each row's basic variable, kept in row order beside basicValues. ReplaceBasic,
        /// LoadBasicBounds, PerturbBounds and RestoreBounds keep them in step with the variable
        /// arrays.
        /// </summary>
        internal DenseVector<Double> basicUpperBounds;
        internal DenseVector<Double> basicLowerBounds;
        /// <summary>
        /// ComputeBasicValues sets this to minus the sum of each nonbasic column times the bound
        /// value its status selects. MoveToBound, FlipBound and the bound-flip paths then shift it
        /// by each change instead of recomputing it.
        /// </summary>
        private DenseVector<Double> rightHandSide;
        /// <summary>
        /// One entry per variable, row columns included. Entries whose magnitude falls below
        /// DropTolerance are stored as exactly zero.
        /// </summary>
        private Double[] reducedCosts;
        private DenseVector<Double> dualValues;
        /// <summary>
        /// Per row, the signed distance past a violated bound: positive above the upper bound,
        /// negative below the lower one, zero otherwise. dualPricing.AB reads it to choose
        /// leavingRow.
        /// </summary>
        private SparseVector<Double> primalInfeasibilities;
        private Double objectiveValue;
        /// <summary>
        /// The objective constant (left out in the auxiliary phase) plus cost times bound value
        /// over the nonbasic variables. objectiveValue is this plus basicValues dotted with
        /// basicCosts.
        /// </summary>
        internal Double nonbasicObjective;
        private WFB basis;
        /// <summary>
        /// Costs of the basic variables in row order, taken from costs through basis.HB.
        /// LoadBasicBounds rebuilds it, and PerturbCosts rebuilds it when it clones costs.
        /// </summary>
        private IndexedVector<Double> basicCosts;
        /// <summary>
        /// The result of Basis.EB on the unit vector of the leaving row, set by ComputeRho; the
        /// pivot row is built from it.
        /// </summary>
        private SparseVector<Double> rho;
        /// <summary>
        /// The pivot row over all variables. Model columns get their column dotted with rho, and
        /// row column k (index columnCount - rowCount + k) gets rho's entry k.
        /// </summary>
        private SparseVector<Double> pivotRow;
        /// <summary>
        /// The length of the current run of degenerate steps. A run of 150 in the primal phase, or
        /// 3 * basis.RefactorizationFrequency in the dual phase, triggers a perturbation. The value
        /// is saved on entering the auxiliary model and put back on leaving it.
        /// </summary>
        private Int32 degenerateCount;
        private Int32 savedDegenerateCount;
        internal Boolean costsPerturbed;
        internal Boolean boundsPerturbed;
        /// <summary>
        /// Created on the first entry to the auxiliary phase and reused on later entries.
        /// </summary>
        private FBB auxiliaryModel;
        private FBB originalModel;
        private SolverState state;
        private Boolean lastBasisUpdate;
        private SparseVector<Double> unitVector;
        private Double[] pivotRowWork;
        /// <summary>
        /// The number of model columns per unit of unrollDegree in ComputePivotRow.
        /// </summary>
        private const Int32 UnrollBlockSize = 4096;
        private DenseVector<Double> denseRho;
        /// <summary>
        /// When true, UpdateReducedCosts moves nonbasic variables whose reduced cost has the wrong
        /// sign to their opposite bound. Entering and leaving the auxiliary model both set it to
        /// false.
        /// </summary>
        internal Boolean flipBoundsOnUpdate;
        /// <summary>
        /// Counts the AdjustCostsForPivot calls whose coefficient is below -0.1.
        /// </summary>
        private Int32 largeNegativeStepCount;
        /// <summary>
        /// The minimum number of nonzeros per partition before UpdateReducedCosts splits the
        /// pivot-row update across threads.
        /// </summary>
        private const Int32 ParallelChunkSize = 8192;
        /// <summary>
        /// The row of the current dual pivot; ApplyPermutation maps it into the new row order.
        /// </summary>
        internal Int32 leavingRow;
        /// <summary>
        /// Unseeded, so cost and bound perturbations, and with them the pivot sequence, can differ
        /// between runs.
        /// </summary>
        internal Random random = new Random();
        private Stack<Int32> indexStack = new Stack<Int32>();
        /// <summary>
        /// These start at -1, so the first OnInit always allocates; later runs with the same counts
        /// clear the buffers instead.
        /// </summary>
        private Int32 allocatedRowCount = -1;
        private Int32 allocatedColumnCount = -1;
        private ThreadLocal<SparseVector<Double>> pivotRowCache = new ThreadLocal<SparseVector<Double>>();
        /// <summary>
        /// The variables flipped by the last UpdateReducedCosts; ApplyBoundFlips hands them to the
        /// basis.
        /// </summary>
        private List<Int32> flippedIndices = new List<Int32>();

        /// <summary>
        /// MaxIterations is lifted to Int32.MaxValue. A single YGB serves both pricing roles, and
        /// the ratio test keeps a reference to this solver.
        /// </summary>
        public DualSimplexSolver(SimplexOptions a)
        {
            MaxIterations = Int32.MaxValue;

            options = a;
            primalPricing = new YGB();
            dualPricing = primalPricing;
            ratioTest = new YFB(this);
        }

        // Scale factors for the cost perturbation, by number of nonzero entries in a column
        private static Double[] nonzeroScale = { 0.0, 0.01, 0.1, 1.0, 2.0, 5.0, 10.0, 20.0, 30.0, 40.0, 100.0 };

        /// <summary>
        /// Copies the basis into a fresh solver that shares the same options object. The new basis
        /// is created for the clone and loaded from this one through O. BasisKind AB makes OnInit
        /// keep it, and startsDualFeasible lets Start skip the cost check. The clone has no model,
        /// so Model must be set before it runs.
        /// </summary>
        public DualSimplexSolver CloneWithBasis()
        {
            var result = new DualSimplexSolver(options);
            result.basis = new UGB(result);
            result.basis.O(basis);

            result.primalPricing = result.dualPricing = new YGB();
            result.ratioTest = new YFB(result);
            result.BasisKind = UFB.AB;

            result.startsDualFeasible = true;

            return result;
        }

        /// <summary>
        /// ColumnCount includes one column per row only after OnInit; before that it is the model's
        /// own count.
        /// </summary>
        public Int32 RowCount { get { return rowCount; } }
        public Int32 ColumnCount { get { return columnCount; } }

        public KGB DualPricing
        {
            get { return dualPricing; }
        }

        /// <summary>
        /// These tolerance properties forward to the shared SimplexOptions, so setting one affects
        /// every solver built with the same options.
        /// </summary>
        public Double PrimalFeasibilityTolerance
        {
            get { return options.PrimalFeasibilityTolerance; }
            set { options.PrimalFeasibilityTolerance = value; }
        }

        public Double RelativePrimalFeasibilityTolerance
        {
            get { return options.RelativePrimalFeasibilityTolerance; }
            set { options.RelativePrimalFeasibilityTolerance = value; }
        }

        public Double DualFeasibilityTolerance
        {
            get { return options.DualFeasibilityTolerance; }
            set { options.DualFeasibilityTolerance = value; }
        }

        public Double PivotTolerance
        {
            get { return options.PivotTolerance; }
            set { options.PivotTolerance = value; }
        }

        public Double IntegerTolerance
        {
            get { return options.IntegerTolerance; }
            set { options.IntegerTolerance = value; }
        }

        public Double ZeroTolerance
        {
            get { return options.ZeroTolerance; }
            set { options.ZeroTolerance = value; }
        }

        public Double DropTolerance
        {
            get { return options.DropTolerance; }
            set { options.DropTolerance = value; }
        }

        // Number of primal simplex iterations
        public Int32 PrimalIterations { get { return primalIterations; } }

        // Number of degenerate primal simplex steps that were taken
        public Int32 DegeneratePrimalSteps { get { return degeneratePrimalSteps; } }

        // Number of dual simplex iterations
        public Int32 DualIterations { get { return dualIterations; } }

        // Number of degenerate dual simplex steps that were taken
        public Int32 DegenerateDualSteps { get { return degenerateDualSteps; } }

        /// <summary>
        /// The last status set by Iterate; Solve and SolveToFeasibility return it.
        /// </summary>
        public OptimizationModelStatus ModelStatus { get { return modelStatus; } }

        /// <summary>
        /// UFB.O makes OnInit create a basis from the bounds. UFB.AB, or any other value, leaves
        /// the current basis object in place.
        /// </summary>
        public UFB BasisKind
        {
            get { return basisKind; }
            set { basisKind = value; }
        }

        public FBB Model
        {
            get
            {
                return model;
            }
            // Caches the counts and the row and column storage from the model. OnInit recomputes
            // the counts, so values read before then differ.
            set
            {
                model = value;

                rowCount = model.get_V();
                columnCount = model.get_Z();

                columns = model.ezz();
                rows = model.faa();
            }
        }

        /// <summary>
        /// Prepares one run: it sets the counts, handles the empty model, builds or keeps the
        /// basis, and sizes or clears the row and column buffers. Buffers are reallocated only when
        /// a count differs from the last allocation, so solving same-sized models again reuses
        /// memory.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            rowCount = model.get_V();
            columnCount = model.get_Z() + rowCount;

            // With no rows and no columns the objective is just the constant, reported as Optimal
            // without touching the basis or buffers.
            if (rowCount + columnCount == 0)
            {
                objectiveValue = model.objectiveConstant;
                modelStatus = OptimizationModelStatus.Optimal;
                return;
            }

            originalModel = model;

            costs = model.cost;
            lowerBounds = model.lowerBounds;
            upperBounds = model.upperBounds;

            // UFB.O starts a new basis from the bounds; for AB the basis set by CloneWithBasis is
            // used as it is. Either way the basis must exist before pricing is attached below.
            switch (basisKind)
            {
                case UFB.O:
                    basis = new UGB(this);
                    basis.HB(rowCount, lowerBounds, upperBounds);
                    break;
                case UFB.AB:
                    break;
            }

            primalPricing.O(basis);
            if (primalPricing != dualPricing)
            {
                dualPricing.O(basis);
            }

            // Allocate or clear local work storage for the rows
            if (rowCount != allocatedRowCount)
            {
                rightHandSide = Vector.Create<Double>(rowCount);
                basicLowerBounds = Vector.Create<Double>(rowCount);
                basicUpperBounds = Vector.Create<Double>(rowCount);
                basicValues = Vector.Create<Double>(rowCount);
                pivotColumn = Vector.CreateSparse<Double>(rowCount, 0.5);
                primalInfeasibilities = Vector.CreateSparse<Double>(rowCount, 0.5);
                primalInfeasibilities.KeepExplicitZeros = true;
                dualValues = Vector.Create<Double>(rowCount);
                rho = Vector.CreateSparse<Double>(rowCount);

                allocatedRowCount = rowCount;
            }
            else
            {
                rightHandSide.SetToZero();
                basicLowerBounds.SetToZero();
                basicUpperBounds.SetToZero();
                basicValues.SetToZero();
                pivotColumn.SetToZero();
                primalInfeasibilities.SetToZero();
                dualValues.SetToZero();
                rho.SetToZero();
            }

            // Allocate or clear local work storage for the variables
            if (columnCount != allocatedColumnCount)
            {
                reducedCosts = new Double[columnCount];
                pivotRow = Vector.CreateSparse<Double>(columnCount);
                allocatedColumnCount = columnCount;
            }
            else
            {
                Array.Clear(reducedCosts, 0, reducedCosts.Length);
                pivotRow.SetToZero();
            }

            // A clone starts as DualFeasible; otherwise the status stays Unknown until Iterate
            // decides.
            if (startsDualFeasible)
            {
                modelStatus = OptimizationModelStatus.DualFeasible;
            }
            else
            {
                modelStatus = OptimizationModelStatus.Unknown;
            }

            // Iterate begins at Start on every run, even on a reused instance.
            state = SolverState.Start;
        }

        /// <summary>
        /// Re-reads costs and bounds from the current model, then rebuilds basicCosts and the
        /// per-row bounds. It is called whenever the model switches, because the auxiliary and true
        /// models have different bounds.
        /// </summary>
        private void LoadBasicBounds()
        {
            costs = model.cost;
            lowerBounds = model.lowerBounds;
            upperBounds = model.upperBounds;

            // Copy the bounds of the basic variables in the order of the rows
            basicCosts = basis.HB(costs);
            for (Int32 i = 0; i < basicLowerBounds.Length; i++)
            {
                basicLowerBounds[i] = lowerBounds[basis.HB(i)];
                basicUpperBounds[i] = upperBounds[basis.HB(i)];
            }

            basis.HB(lowerBounds, upperBounds);
        }

        /// <summary>
        /// Switches to the auxiliary model, building it once, and saves the degenerate count so the
        /// true model's run can resume it. Bound flipping is turned off, and bounds and costs are
        /// reloaded from the new model.
        /// </summary>
        private void EnterAuxiliaryModel()
        {
            originalModel = model;

            if (auxiliaryModel == null)
            {
                auxiliaryModel = CreateAuxiliaryModel();
            }
            model = auxiliaryModel;

            flipBoundsOnUpdate = false;

            savedDegenerateCount = degenerateCount;

            if (model == null)
            {
                return;
            }

            LoadBasicBounds();

            modelStatus = OptimizationModelStatus.Unknown;
        }

        /// <summary>
        /// Undoes EnterAuxiliaryModel by restoring the model and the degenerate count and reloading
        /// bounds and costs. Basic values and the objective are left for the caller to recompute.
        /// </summary>
        private void LeaveAuxiliaryModel()
        {
            model = originalModel;

            flipBoundsOnUpdate = false;

            degenerateCount = savedDegenerateCount;

            LoadBasicBounds();
        }

        /// <summary>
        /// Builds a model with the same rows and costs but new bounds per variable. An infinite
        /// lower bound becomes -1 and an infinite upper bound becomes 1, finite bounds become 0,
        /// and a free variable gets [-10000, 10000]. For example, [0, +inf) becomes [0, 1], (-inf,
        /// 5] becomes [-1, 0], and [2, 7] becomes [0, 0].
        /// </summary>
        public FBB CreateAuxiliaryModel()
        {
            Double[] lower = new Double[columnCount];
            Double[] upper = new Double[columnCount];

            for (Int32 j = 0; j < columnCount; j++)
            {
                if (Elementary.IsInfinite(model.lowerBounds[j]))
                {
                    lower[j] = -1;
                }
                if (Elementary.IsInfinite(model.upperBounds[j]))
                {
                    upper[j] = 1;
                }

                // Both entries can be nonzero only when both bounds were infinite (-1 times 1), so
                // only free variables are widened.
                if (upper[j] * lower[j] != 0)
                {
                    lower[j] = -10000;
                    upper[j] = 10000;
                }
            }

            // The counts passed are the rows and the model columns, while the bound arrays also
            // cover the row columns.
            return new FBB(rowCount, columnCount - rowCount, costs, lower, upper);
        }

        // Replace a basic variable
        public Boolean ReplaceBasic(Int32 index, BFB type, Int32 entering, SparseVector<Double> updated, SparseVector<Double> rowVector)
        {
            Int32 j = basis.HB(index);

            if (lowerBounds[j] == upperBounds[j])
            {
                type = BFB.AB;
            }
            else if (Elementary.IsInfinite(lowerBounds[j]))
            {
                if (Elementary.IsInfinite(upperBounds[j]))
                {
                    type = BFB.Z;
                }
            }

            var result = basis.Z(index, type, entering, updated, rowVector);

            basicLowerBounds[index] = lowerBounds[entering];
            basicUpperBounds[index] = upperBounds[entering];

            return result;
        }

        // Update after move of variable to bound
        internal void MoveToBound(XFB reducedCostSign, Int32 varIndex)
        {
            Double newValue = 0;
            switch (((VFB)basis).HB(varIndex))
            {
                case BFB.BB:
                    newValue = lowerBounds[varIndex];
                    break;
                case BFB.AB:
                case BFB.CB:
                    newValue = upperBounds[varIndex];
                    break;
            }

            // A zero bound value changes neither the right-hand side nor the objective.
            if (newValue != 0)
            {
                if (reducedCostSign == default(XFB))
                {
                    newValue = -newValue;
                }

                rightHandSide.AddScaledInPlace(-newValue, columns[varIndex]);

                nonbasicObjective += newValue * model.cost[varIndex];
            }

            if (reducedCostSign == default(XFB))
            {
                reducedCosts[varIndex] = 0;
            }
        }

        // Flip a nonbasic variable to its opposite bound
        public Boolean FlipBound(Int32 varIndex)
        {
            Double range = upperBounds[varIndex] - lowerBounds[varIndex];

            if (Double.IsInfinity(range))
            {
                return false;
            }
            if (range == 0)
            {
                return false;
            }

            switch (((VFB)basis).HB(varIndex))
            {
                case BFB.BB:
                    basis.fsa(varIndex);
                    break;
                case BFB.CB:
                    range = -range;
                    basis.fsa(varIndex);
                    break;
            }

            nonbasicObjective += range * costs[varIndex];

            rightHandSide.AddScaledInPlace(-range, columns[varIndex]);

            return true;
        }

        internal WFB Basis { get { return basis; } }

        /// <summary>
        /// Widens each basic variable's bounds to include its current value, so bounds [0, 5] with
        /// value 5.3 become [0, 5.3]. It then marks the bounds perturbed and sets the status to
        /// Feasible; RestoreBounds undoes the widening.
        /// </summary>
        public void RelaxBounds()
        {
            EnsurePrivateBounds();
            for (Int32 i = 0; i < basis.BasisSize; i++)
            {
                var index = basis.HB(i);
                upperBounds[index] = Math.Max(upperBounds[index], basicValues.GetValue(i));
                lowerBounds[index] = Math.Min(lowerBounds[index], basicValues.GetValue(i));
            }

            boundsPerturbed = true;

            modelStatus = OptimizationModelStatus.Feasible;
        }

        /// <summary>
        /// Takes a variable index despite the parameter name, and compares the working, possibly
        /// perturbed, bounds.
        /// </summary>
        public Boolean IsFixed(Int32 row)
        {
            return lowerBounds[row] == upperBounds[row];
        }

        public Boolean IsBoxed(Int32 row)
        {
            return Elementary.IsFinite(lowerBounds[row]) && Elementary.IsFinite(upperBounds[row]);
        }

        // Make sure the local copies can be modified
        private void EnsurePrivateBounds()
        {
            if (lowerBounds == model.lowerBounds || upperBounds == model.upperBounds)
            {
                lowerBounds = (Double[])model.lowerBounds.Clone();
                upperBounds = (Double[])model.upperBounds.Clone();
            }
        }

        /// <summary>
        /// PrimalIterate calls this after 150 degenerate steps, and fixed variables are skipped.
        /// For example, a lower bound of 10 with tolerance 1e-7 and a random draw of 0.4 moves to
        /// 10 - 10*1e-7*1.4 = 9.9999986, and the row copy in basicLowerBounds changes with it.
        /// </summary>
        public void PerturbBounds()
        {
            EnsurePrivateBounds();

            Double tolerance = DefaultTolerance;

            for (Int32 i = 0; i < basis.BasisSize; i++)
            {
                Int32 k = basis.HB(i);

                if (!IsFixed(k))
                {
                    // Only basic variables within the tolerance of a bound are moved. A bound is
                    // moved outward by tol to 2*tol times its magnitude, so a zero
                    // bound is never moved.
                    if (Math.Abs(basicValues.GetValue(i) - lowerBounds[k]) < tolerance)
                    {
                        basicLowerBounds[i] = lowerBounds[k] -= Math.Abs(lowerBounds[k]) * tolerance * (1 + random.NextDouble());
                    }
                    else if (Math.Abs(basicValues.GetValue(i) - upperBounds[k]) < tolerance)
                    {
                        basicUpperBounds[i] = upperBounds[k] += Math.Abs(upperBounds[k]) * tolerance * (1 + random.NextDouble());
                    }
                }
            }

            boundsPerturbed = true;
        }

        /// <summary>
        /// Points the bound arrays back to the current model and refreshes the per-row copies.
        /// Basic values and infeasibilities are not recomputed here, so callers follow with
        /// ComputeBasicValues where needed.
        /// </summary>
        public void RestoreBounds()
        {
            if (boundsPerturbed)
            {
                lowerBounds = model.lowerBounds;
                upperBounds = model.upperBounds;

                for (Int32 i = 0; i < basis.BasisSize; i++)
                {
                    Int32 k = basis.HB(i);
                    basicLowerBounds[i] = lowerBounds[k];
                    basicUpperBounds[i] = upperBounds[k];
                }

                boundsPerturbed = false;
            }
        }

        /// <summary>
        /// Perturbs the costs when the model columns' costs have few distinct values, measured as
        /// the fraction min of their number. With 100 costs and min 0.25, 20 distinct values fall
        /// below 25 and trigger PerturbCosts(false); 30 would not.
        /// </summary>
        public void PerturbCostsIfDegenerate(Double min)
        {
            Double[] sortedCosts = new Double[columnCount - rowCount];
            Array.Copy(costs, sortedCosts, sortedCosts.Length);
            Array.Sort(sortedCosts, 0, sortedCosts.Length);

            // All costs are zero
            if (sortedCosts[0] == 0 && sortedCosts[sortedCosts.Length - 1] == 0)
            {
                return;
            }

            // Count the distinct cost values
            Double previous = sortedCosts[0];
            // Counts the distinct non-NaN values in the sorted copy. Equal values are adjacent
            // after sorting, so comparing each value with the previous one is enough.
            Int32 distinctCount = 1;
            for (Int32 i = 1; i < sortedCosts.Length; i++)
            {
                if (sortedCosts[i] != previous)
                {
                    if (!Elementary.IsNaN(sortedCosts[i]))
                    {
                        distinctCount++;
                        previous = sortedCosts[i];
                    }
                }
            }
            if (distinctCount < min * sortedCosts.Length)
            {
                PerturbCosts(false);
            }
        }

        /// <summary>
        /// Shifts the nonzero cost of each model column by a small random amount unless its status
        /// is AB or Z, cloning costs first so the model keeps its own. With freeze set, variables
        /// whose reduced cost exceeds baseSize in magnitude keep their cost. Reduced costs are not
        /// refreshed here; callers recompute them, as DualIterate does right after.
        /// </summary>
        public void PerturbCosts(Boolean freeze)
        {
            if (costs == model.cost)
            {
                costs = (Double[])model.cost.Clone();
                basicCosts = basis.HB(costs);
            }

            // With a dual tolerance of 1e-7, baseSize is 1e-5, minSize is 1e-9, and maxSize is
            // min(1e-4, 1e-4 times the mean absolute model cost). For a cost of 3 in a column with
            // 4 nonzeros and a factor of 0.75, the size is (1e-5 + 3e-5) * 2.0 * 0.75 = 6e-5,
            // which lies inside the range.
            Double tolerance = options.DualFeasibilityTolerance;

            Double baseSize = 100 * tolerance;

            Double relativeSize = 1e-5;

            Double minSize = Math.Min(0.01 * tolerance, relativeSize);

            Double maxSize = Math.Min(1000 * tolerance, relativeSize * 10.0 * LinearAlgebraOperations.OneNorm<Double>(columnCount - rowCount, WE.Z<Double>(costs)) / (columnCount - rowCount));

            for (Int32 i = 0; i < columnCount - rowCount; i++)
            {
                // Skip fixed and free variables and variables without cost
                if (((VFB)basis).HB(i) != BFB.AB && ((VFB)basis).HB(i) != BFB.Z && costs[i] != 0)
                {
                    if (freeze && Math.Abs(reducedCosts[i]) > baseSize)
                    {
                        continue;
                    }

                    // Scale the perturbation with the magnitude of the cost plus a random quantity
                    Double size = baseSize + relativeSize * Math.Abs(costs[i]);

                    Double factor = 0.5 * (1 + random.NextDouble());

                    // Denser columns get larger shifts, capped at ten or more nonzeros; an empty
                    // column gets none. The loops below then bring the size into [minSize, maxSize]
                    // by factors of ten.
                    size *= nonzeroScale[Math.Min(10, columns[i].NonzeroCount)];

                    size *= factor;

                    // Scaling by tens keeps the random spread between variables, and a size of
                    // zero from an empty column stays zero.
                    while (size > maxSize)
                    {
                        size /= 10;
                    }

                    while (size > 0 && size < minSize)
                    {
                        size *= 10;
                    }

                    // The shift is added for variables with a finite upper bound and subtracted
                    // otherwise.
                    if (!Double.IsInfinity(upperBounds[i]))
                    {
                        costs[i] += size;
                    }
                    else
                    {
                        costs[i] -= size;
                    }
                }
            }

            // The nonbasic objective uses costs, so it is recomputed with the new values.
            ComputeNonbasicObjective();

            costsPerturbed = true;
        }

        /// <summary>
        /// Copies the model's costs back into the working array and recomputes the nonbasic and
        /// total objective from the current basic values. Reduced costs are not recomputed here;
        /// most callers move to CheckFeasibility or PrimalStart, which recompute them.
        /// </summary>
        public void RestoreCosts()
        {
            if (costsPerturbed)
            {
                Array.Copy(model.cost, costs, costs.Length);
                costsPerturbed = false;
                ComputeNonbasicObjective();
                objectiveValue = nonbasicObjective + basicValues.DotProduct(basicCosts);
            }
        }

        /// <summary>
        /// Adds cost times lower bound for AB and BB and cost times upper bound for CB; other
        /// statuses add nothing. The objective constant is left out while InAuxiliaryPhase holds.
        /// </summary>
        private void ComputeNonbasicObjective()
        {
            this.nonbasicObjective = !InAuxiliaryPhase ? model.objectiveConstant : 0.0;
            for (Int32 i = 0; i < columnCount; i++)
            {
                switch (((VFB)basis).HB(i))
                {
                    case BFB.AB:
                    case BFB.BB:
                        nonbasicObjective += costs[i] * lowerBounds[i];
                        break;
                    case BFB.CB:
                        nonbasicObjective += costs[i] * upperBounds[i];
                        break;
                }
            }
        }

        /// <summary>
        /// Depends only on state, not on which model is loaded. While it is true, the infeasibility
        /// checks count only zero bounds and the objective constant is dropped.
        /// </summary>
        internal Boolean InAuxiliaryPhase
        {
            get { return state == SolverState.AuxiliaryDual || state == SolverState.AuxiliaryStart; }
        }

        /// <summary>
        /// One call moves through the setup states by continue and returns after at most one pivot,
        /// or when a phase ends, leaving state for the next call. Dual and Primal act on their
        /// step's outcome, and states that need a refactor or a fresh start set state so the next
        /// call picks up there.
        /// </summary>
        protected override void Iterate()
        {
            SolverState step = state;
            while (true)
            {
                switch (step)
                {
                    // Bounds and costs come from the model. A clone, which starts dual feasible,
                    // skips the perturbation check.
                    case SolverState.Start:
                        LoadBasicBounds();
                        if (!startsDualFeasible)
                        {
                            PerturbCostsIfDegenerate(0.25);
                        }

                        state = SolverState.CheckFeasibility;
                        step = state;
                        continue;

                    // Calls RepairBasis, recomputes all values from scratch, and moves boxed
                    // variables with wrong-sign reduced costs to their other bound. If the reduced
                    // costs are then within tolerance, the dual phase starts directly.
                    case SolverState.CheckFeasibility:
                        RepairBasis();

                        ComputeBasicValues();
                        ComputeReducedCosts();
                        CorrectDualInfeasibilities();

                        if (stopWhenFeasible)
                        {
                            if (IsPrimalFeasible())
                            {
                                if (costsPerturbed)
                                {
                                    RestoreCosts();
                                }
                                else
                                {
                                    modelStatus = OptimizationModelStatus.Feasible;
                                }

                                return;
                            }
                        }

                        if (IsDualFeasible())
                        {
                            state = SolverState.Dual;
                            step = state;
                            continue;
                        }

                        // Some reduced cost still has the wrong sign after the flips, so a
                        // dual-feasible start is sought on the auxiliary model first.
                        state = SolverState.AuxiliaryStart;
                        step = state;
                        continue;

                    // RestoreBounds drops any bound perturbation before the auxiliary values are
                    // computed, and the degenerate count starts from zero for this phase.
                    case SolverState.AuxiliaryStart:
                        EnterAuxiliaryModel();
                        if (model == null)
                        {
                            modelStatus = OptimizationModelStatus.DualFeasible;
                            LeaveAuxiliaryModel();
                            step = SolverState.DualStart;
                            continue;
                        }

                        RestoreBounds();
                        ComputeBasicValues();
                        ComputeReducedCosts();
                        CorrectDualInfeasibilities();

                        degenerateCount = 0;

                        state = SolverState.AuxiliaryDual;
                        step = state;
                        continue;

                    case SolverState.AuxiliaryDual:
                        switch (DualIterate())
                        {
                            // State stays AuxiliaryDual, so the next call resumes auxiliary pivots
                            // on the recomputed values.
                            case StepResult.Retry:
                            case StepResult.Refactor:
                                RepairBasis();
                                ComputeBasicValues();
                                ComputeReducedCosts();
                                return;

                            // LeaveAuxiliaryModel reloads the true bounds, while objectiveValue
                            // still holds the auxiliary phase's value for the tests below.
                            case StepResult.Completed:
                                LeaveAuxiliaryModel();

                                if (stopWhenFeasible)
                                {
                                    if (costsPerturbed)
                                    {
                                        RestoreCosts();
                                    }
                                    if (IsPrimalFeasible())
                                    {
                                        ComputeBasicValues();

                                        modelStatus = OptimizationModelStatus.Feasible;

                                        return;
                                    }
                                }

                                // A nonnegative auxiliary objective, within tolerance, lets the
                                // true problem start dual feasible; a negative one, with the true
                                // costs, proves dual infeasibility.
                                if (objectiveValue > -DualFeasibilityTolerance)
                                {
                                    modelStatus = OptimizationModelStatus.DualFeasible;

                                    state = SolverState.DualStart;

                                    return;
                                }

                                // With perturbed costs the negative objective proves nothing: the
                                // search starts again from this basis with the true costs.
                                if (costsPerturbed)
                                {
                                    RestoreCosts();
                                    state = SolverState.CheckFeasibility;

                                    return;
                                }

                                modelStatus = OptimizationModelStatus.DualInfeasible;

                                return;

                            // When no entering variable is found, perturbed costs are first
                            // restored and feasibility is checked again; without perturbation the
                            // status becomes DualUnbounded.
                            case StepResult.NoCandidate:
                                if (costsPerturbed)
                                {
                                    RestoreCosts();
                                    state = SolverState.CheckFeasibility;
                                }
                                else
                                {
                                    modelStatus = OptimizationModelStatus.DualUnbounded;
                                }

                                return;

                            default:
                                return;
                        }

                    // Reached from the auxiliary phase, or after bounds were restored in the
                    // primal phase. Bounds are the model's again, values are recomputed, and
                    // wrong-sign boxed variables are flipped before the dual pivots start.
                    case SolverState.DualStart:
                        RestoreBounds();

                        basis.fsb();

                        ComputeBasicValues();
                        ComputeReducedCosts();
                        CorrectDualInfeasibilities();

                        if (stopWhenFeasible)
                        {
                            if (IsPrimalFeasible())
                            {
                                modelStatus = OptimizationModelStatus.Feasible;

                                return;
                            }
                        }

                        degenerateCount = 0;

                        state = SolverState.Dual;
                        step = state;
                        continue;

                    case SolverState.Dual:
                        switch (DualIterate())
                        {
                            // CheckFeasibility calls RepairBasis and recomputes every value before
                            // dual pivoting resumes.
                            case StepResult.Retry:
                            case StepResult.Refactor:
                                state = SolverState.CheckFeasibility;
                                return;

                            case StepResult.Completed:
                                // Perturbed costs, or basis.UpdateCount above 5, mean dual optimality
                                // does not prove optimality for the true costs, so a primal
                                // cleanup runs with the costs restored.
                                if (costsPerturbed || basis.UpdateCount > 5)
                                {
                                    modelStatus = OptimizationModelStatus.Feasible;

                                    state = SolverState.PrimalStart;
                                }
                                else
                                {
                                    modelStatus = OptimizationModelStatus.Optimal;
                                }

                                return;

                            case StepResult.NoCandidate:
                                if (costsPerturbed)
                                {
                                    RestoreCosts();
                                    state = SolverState.CheckFeasibility;
                                }
                                else
                                {
                                    modelStatus = OptimizationModelStatus.DualUnbounded;
                                }

                                return;

                            default:
                                return;
                        }

                    // Restores the true costs and recomputes the reduced costs against them, while
                    // the basic values from the dual phase stay as they are.
                    case SolverState.PrimalStart:
                        RestoreCosts();

                        basis.fsb();

                        ComputeReducedCosts();

                        state = SolverState.Primal;
                        step = state;
                        continue;

                    case SolverState.Primal:
                        switch (PrimalIterate())
                        {
                            // Pricing found no entering variable. If bounds were perturbed,
                            // restoring them may leave basic values outside their bounds, so the
                            // dual phase restarts at DualStart.
                            case StepResult.NoCandidate:
                                if (boundsPerturbed)
                                {
                                    RestoreBounds();

                                    modelStatus = OptimizationModelStatus.DualFeasible;

                                    state = SolverState.DualStart;
                                }
                                else
                                {
                                    modelStatus = OptimizationModelStatus.Optimal;
                                }

                                return;

                            // Only RepairBasis runs here, and state stays Primal, so the next call
                            // prices with the current reduced costs.
                            case StepResult.Refactor:
                                RepairBasis();

                                return;

                            case StepResult.Completed:
                                // The primal phase sets MaybeDualUnbounded or Unbounded before
                                // returning Completed. Unbounded is kept, MaybeDualUnbounded
                                // becomes DualUnbounded, and any other status becomes Infeasible.
                                if (modelStatus == OptimizationModelStatus.MaybeDualUnbounded)
                                {
                                    modelStatus = OptimizationModelStatus.DualUnbounded;
                                }
                                else if (modelStatus != OptimizationModelStatus.Unbounded)
                                {
                                    modelStatus = OptimizationModelStatus.Infeasible;
                                }

                                return;

                            default:
                                return;
                        }

                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Writes primal values into model.solution and dual values into model.constraintValues,
        /// then copies the status and objective into the report. Duals are attached only for
        /// Optimal, and every other status reports failure: Divergent for the unbounded cases,
        /// BadFunction for infeasible or invalid, and IterationLimitExceeded for the rest.
        /// </summary>
        protected override void Iterated()
        {
            StoreVariableValues();
            StoreDualValues();

            LinearProgramSolutionReport soln = SolutionReport;
            soln.ModelStatus = modelStatus;
            soln.OptimalValue = objectiveValue;

            Vector<Double> values = model.solution;

            Vector<Double> duals = model.constraintValues;

            switch (modelStatus)
            {
                case OptimizationModelStatus.Optimal:
                    ReportSuccess(values, Double.NaN);
                    soln.Duals = duals;

                    break;
                case OptimizationModelStatus.Unbounded:
                case OptimizationModelStatus.DualUnbounded:
                    ReportFailure(values, Double.NaN, AlgorithmStatus.Divergent);

                    break;
                case OptimizationModelStatus.Infeasible:
                case OptimizationModelStatus.Invalid:
                    ReportFailure(values, Double.NaN, AlgorithmStatus.BadFunction);

                    break;
                default:
                    ReportFailure(values, Double.NaN, AlgorithmStatus.IterationLimitExceeded);

                    break;
            }
        }

        protected override AlgorithmStatus TestConvergence()
        {
            // Any perturbation still in place keeps the algorithm running, so a result other than
            // infeasible or dual infeasible is never reported against perturbed costs or bounds.
            // This also makes the same checks inside the Optimal case always pass.
            if ((costsPerturbed || boundsPerturbed) && modelStatus != OptimizationModelStatus.Infeasible && modelStatus != OptimizationModelStatus.DualInfeasible)
            {
                return AlgorithmStatus.Busy;
            }

            // Infeasible and Invalid end as BadFunction, the unbounded and dual-infeasible
            // statuses end as Divergent, and Feasible converges only under SolveToFeasibility. Any
            // other status keeps iterating.
            switch (modelStatus)
            {
                case OptimizationModelStatus.Optimal:
                    if (InAuxiliaryPhase)
                    {
                        return AlgorithmStatus.Busy;
                    }

                    if (!costsPerturbed && !boundsPerturbed)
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
                    if (stopWhenFeasible)
                    {
                        return AlgorithmStatus.Converged;
                    }
                    return AlgorithmStatus.Busy;
                default:
                    return AlgorithmStatus.Busy;
            }
        }

        /// <summary>
        /// Runs until primal feasibility instead of optimality. The flag is not cleared afterwards,
        /// so later runs of the same instance also stop at feasibility.
        /// </summary>
        public OptimizationModelStatus SolveToFeasibility()
        {
            stopWhenFeasible = true;
            Run();

            return modelStatus;
        }

        public OptimizationModelStatus Solve()
        {
            return Solve(null);
        }

        /// <summary>
        /// After the run, any perturbation still in place is removed so that costs and bounds are
        /// the model's again; basic values are not recomputed after that.
        /// </summary>
        public OptimizationModelStatus Solve(ParallelOptions options)
        {
            Run(options);
            if (costsPerturbed)
            {
                RestoreCosts();
            }
            if (boundsPerturbed)
            {
                RestoreBounds();
            }

            return modelStatus;
        }

        /// <summary>
        /// Sets rho to Basis.EB applied to the unit vector of row. The unit vector is allocated
        /// once with rowCount entries and cleared before each use.
        /// </summary>
        private void ComputeRho(Int32 row)
        {
            if (unitVector == null)
            {
                unitVector = Vector.CreateSparse<Double>(rowCount, 1);
            }
            else
            {
                unitVector.SetToZero();
            }

            unitVector.RG(1, row);
            Basis.EB(unitVector, rho);
        }

        /// <summary>
        /// For variables start up to stop-1, dots each column with the dense rho values and stores
        /// results above ZeroTolerance into result, skipping status BFB.O. rhoValues must be a
        /// dense array indexed by row.
        /// </summary>
        private SparseVector<Double> ComputePivotRowRange(Int32 start, Int32 stop, SparseVector<Double> result, Double[] rhoValues)
        {
            BFB[] varStatuses = ((VFB)basis).O;
            Vector<Double>[] sparseColumns = columns;

            // Tolerance for writing a variable to the pivot row
            Double minPivotValue = ZeroTolerance;

            for (Int32 i = start; i < stop; i++)
            {
                if (varStatuses[i] == BFB.O)
                {
                    continue;
                }

                NJB<Double> column = ((LJB<Double>)sparseColumns[i]).RF();
                Int32 first = column.Z;
                Int32 end = column.AB;
                Int32[] indices = column.O;
                Double[] values = column.Values;

                Double item = 0;

                for (Int32 j = first; j < end; j++)
                {
                    item += values[j] * rhoValues[indices[j]];
                }

                if (Math.Abs(item) > minPivotValue && ((VFB)basis).HB(i) != BFB.O)
                {
                    result.RG(item, i);
                }
            }

            return result;
        }

        private SparseVector<Double> GetPivotRowBuffer()
        {
            SparseVector<Double> sparseVector;
            if (!pivotRowCache.IsValueCreated || ((sparseVector = pivotRowCache.Value).Length < columnCount - rowCount))
            {
                pivotRowCache.Value = sparseVector = Vector.CreateSparse<Double>(columnCount - rowCount);
            }
            else
            {
                sparseVector.SetToZero();
            }

            return sparseVector;
        }

        /// <summary>
        /// Computes the model-column part by dotting each column with a dense copy of rho, then
        /// appends rho itself for the row columns. For example, with 10 model columns a rho entry
        /// of 0.5 in row 2 lands at index 12, unless that variable's status is BFB.O.
        /// </summary>
        private void ComputePivotRowByColumns(Int32 unrollDegree)
        {
            NJB<Double> rhoData = ((LJB<Double>)rho).RF();
            Int32 start = rhoData.Z;
            Int32 end = rhoData.AB;
            Int32[] indices = rhoData.O;
            Double[] values = rhoData.Values;

            BFB[] statuses = ((VFB)basis).O;

            if (denseRho == null)
            {
                denseRho = Vector.Create<Double>(rho.Length);
            }
            // Scatters rho into the dense buffer. The loop after the dot products zeroes exactly
            // these entries, so the buffer is all zero between calls.
            Double[] work = denseRho.Storage.Values;
            for (Int32 i = start; i < end; i++)
            {
                work[indices[i]] = values[i];
            }

            // Only the model columns go through dot products; the row columns come straight from
            // rho below.
            ComputePivotRowRange(0, columnCount - rowCount, pivotRow, work);

            for (Int32 i = start; i < end; i++)
            {
                work[indices[i]] = 0;
            }

            pivotRow.fto(pivotRow.NonzeroCount + rhoData.Count);
            for (Int32 i = rhoData.Z; i < end; i++)
            {
                Int32 j = columnCount - rowCount + indices[i];
                if (statuses[j] != BFB.O)
                {
                    pivotRow.RG(values[i], j);
                }
            }
        }

        /// <summary>
        /// Builds the model-column part from the rows that rho touches: each rho entry scales its
        /// row, and the products accumulate by column in the dense work array. A column is
        /// registered with TG when its work entry is still zero. Row columns are appended from rho
        /// as in the column-wise version.
        /// </summary>
        private void ComputePivotRowByRows()
        {
            NJB<Double> rhoData = ((LJB<Double>)rho).RF();
            Int32 end = rhoData.AB;
            Int32[] indices = rhoData.O;
            Double[] values = rhoData.Values;

            BFB[] statuses = ((VFB)basis).O;

            Double[] work = pivotRowWork;

            for (Int32 i = rhoData.Z; i < end; i++)
            {
                Double factor = values[i];
                NJB<Double> row = rows[indices[i]];
                Int32[] rowIndices = row.O;
                Double[] rowValues = row.Values;
                for (Int32 k = row.Z, rowEnd = row.AB; k < rowEnd; k++)
                {
                    Int32 j = rowIndices[k];
                    if (statuses[j] != BFB.O)
                    {
                        Double product = factor * rowValues[k];
                        Double current = work[j];
                        if (current == 0)
                        {
                            pivotRow.TG(j);
                            work[j] = product;
                        }
                        else
                        {
                            work[j] = product + current;
                        }
                    }
                }
            }

            pivotRow.RG(work);

            pivotRow.fto(pivotRow.NonzeroCount + rhoData.Count);

            Int32 offset = columnCount - rowCount;
            for (Int32 i = rhoData.Z; i < end; i++)
            {
                Int32 j = offset + indices[i];
                if (statuses[j] != BFB.O)
                {
                    pivotRow.RG(values[i], j);
                }
            }
        }

        /// <summary>
        /// Chooses between the row-wise and column-wise computation. unrollDegree is 1 up to 4096
        /// model columns, else min(model columns / 4096, half the processors), so 20000 columns on
        /// 8 processors give 4. density is the integer ratio columnCount / rowCount, capped at 3.
        /// With 4 rows and 12 columns the threshold is 0.8 * 4 * 4 = 12.8, so a rho with 2 nonzeros
        /// (2 * 3 * 2 = 12) goes row-wise and one with 3 nonzeros (18) goes column-wise.
        /// </summary>
        private void ComputePivotRow()
        {
            pivotRow.SetValue(0);

            Int32 unrollDegree = 1;
            if ((columnCount - rowCount) > UnrollBlockSize)
            {
                unrollDegree = Math.Min((columnCount - rowCount) / UnrollBlockSize, Environment.ProcessorCount / 2);
            }

            // Choose the row-wise computation when rho is sparse enough
            Int32 density = Math.Min(columnCount / rowCount, 3);
            if ((Double)rho.NonzeroCount * density * (1 + unrollDegree) < 0.8 * rho.Length * rowCount)
            {
                if (pivotRowWork == null)
                {
                    pivotRowWork = new Double[columnCount - rowCount];
                }
                ComputePivotRowByRows();
            }
            else
            {
                ComputePivotRowByColumns(unrollDegree);
            }
        }

        /// <summary>
        /// Sets varIndex's reduced cost to ZeroTolerance * pivotValue * its pivot-row entry by
        /// shifting its cost. Each other pivot-row entry, skipping statuses O and AB, is raised to
        /// ZeroTolerance*value - tol when value is positive and the status is not CB. It is lowered
        /// to ZeroTolerance*value + tol when value is negative and the status is not BB. Either
        /// change happens only if the reduced cost lies past that target. Costs are cloned on the
        /// first change and costsPerturbed is set, and the method returns ZeroTolerance.
        /// </summary>
        public Double AdjustCostsForPivot(Double pivotValue, Int32 varIndex, Double coefficient)
        {
            Double[] rc = reducedCosts;

            if (coefficient < -0.1)
            {
                largeNegativeStepCount++;
            }

            Double zero = ZeroTolerance;
            Double offset = zero * pivotValue * pivotRow[varIndex] - rc[varIndex];
            if (offset != 0)
            {
                if (costs == model.cost)
                {
                    costs = (Double[])model.cost.Clone();
                }
                costsPerturbed = true;
                costs[varIndex] += offset;
                rc[varIndex] += offset;
            }

            Double tol = DualFeasibilityTolerance;
            NJB<Double> row = ((LJB<Double>)pivotRow).RF();
            for (Int32 i = row.Z; i < row.AB; i++)
            {
                Int32 j = row.O[i];
                BFB status = ((VFB)basis).O[j];

                switch (status)
                {
                    case BFB.O:
                        continue;
                    case BFB.AB:
                        continue;
                }

                if (j == varIndex)
                {
                    continue;
                }

                // Take value 2, ZeroTolerance 1e-9, tolerance 1e-7 and a reduced cost of -3e-7.
                // Then offset = 2e-9 + 3e-7 - 1e-7 = 2.02e-7 > 0, so the reduced cost becomes
                // -9.8e-8 and the cost rises by the same amount.
                Double value = pivotValue * row.Values[i];

                offset = zero * value - rc[j];

                if (value > 0 && status != BFB.CB)
                {
                    offset = offset - tol;
                    if (offset <= 0)
                    {
                        continue;
                    }
                }
                else if (value < 0 && status != BFB.BB)
                {
                    offset = offset + tol;
                    if (offset >= 0)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                if (costs == model.cost)
                {
                    costs = (Double[])model.cost.Clone();
                }
                costsPerturbed = true;
                costs[j] += offset;
                reducedCosts[j] += offset;
            }

            return zero;
        }

        /// <summary>
        /// Adds step times each column entry to the touched basic values and refreshes their
        /// infeasibility entries, so the work grows only with the column's nonzeros. The threshold
        /// combines the absolute and relative tolerances: value 5 with upper bound 4.9, tolerance
        /// 1e-6 and relative 1e-9 stores 0.1. In the auxiliary phase only zero bounds are recorded.
        /// </summary>
        private void UpdateBasicValues(Double step, SparseVector<Double> column)
        {
            Double[] upperValues = basicUpperBounds.Storage.Values;
            Double[] lowerValues = basicLowerBounds.Storage.Values;

            Double tolerance = PrimalFeasibilityTolerance;
            Double relativeTolerance = RelativePrimalFeasibilityTolerance;
            NJB<Double> data = ((LJB<Double>)column).RF();
            for (Int32 i = data.Z; i < data.AB; i++)
            {
                Int32 index = data.O[i];
                Double change = step * data.Values[i];
                Double value = basicValues.GetValue(index) + change;
                basicValues.SetValue(value, index);

                Double threshold = tolerance + Math.Abs(value) * relativeTolerance;

                Double upperBound = upperValues[index];
                if (Elementary.IsFinite(upperBound) && (value - upperBound > threshold))
                {
                    if (!InAuxiliaryPhase || upperBound == 0)
                    {
                        primalInfeasibilities[index] = value - upperBound;
                        continue;
                    }
                }

                Double lowerBound = lowerValues[index];
                if (Elementary.IsFinite(lowerBound) && (value - lowerBound < threshold))
                {
                    if (!InAuxiliaryPhase || lowerBound == 0)
                    {
                        primalInfeasibilities[index] = value - lowerBound;
                        continue;
                    }
                }

                // Rows not recorded above get an explicit zero.
                primalInfeasibilities[index] = 0;
            }
        }

        /// <summary>
        /// Subtracts step times the pivot-row entry from each listed reduced cost, skipping status
        /// BFB.O, and snaps results below DropTolerance to zero. For example, 0.3 - 0.1 *
        /// 2.99999999999 leaves about 1e-12, which is stored as 0 under a DropTolerance of 1e-9.
        /// </summary>
        private void UpdateReducedCostsRange(Int32 start, Int32 stop, Int32[] indices, Double[] subset, Double step)
        {
            Double[] rc = reducedCosts;
            BFB[] statuses = ((VFB)basis).O;
            Double tol = DropTolerance;
            for (Int32 i = start; i < stop; i++)
            {
                Int32 j = indices[i];

                if (statuses[j] == BFB.O)
                {
                    continue;
                }
                Double value = subset[i];
                Double updated = rc[j] - step * value;
                if (Math.Abs(updated) < tol)
                {
                    rc[j] = 0.0;

                    continue;
                }
                rc[j] = updated;
            }
        }

        /// <summary>
        /// Updates the reduced costs along the pivot row by step. With flipBoundsOnUpdate set, it
        /// then collects variables at BB with a reduced cost below -tol, or at CB above tol, to
        /// move to their other bound. Finally the leaving variable's reduced cost becomes -step and
        /// the entering one's becomes zero. Both callers run this before ReplaceBasic, so leaving
        /// is read from the basis as it was before the pivot.
        /// </summary>
        private Double UpdateReducedCosts(Int32 entering, Int32 row, Double step, DenseVector<Double> target, SparseVector<Double> rowVector)
        {
            // Below DropTolerance the whole update is skipped, so no bound flips happen and the
            // leaving and entering reduced costs are not reset. PrimalIterate passes the dual step
            // d_q / alpha_rq.
            if (Math.Abs(step) < DropTolerance)
            {
                flippedIndices.Clear();
                return 0;
            }

            Int32 leaving = basis.HB(row);
            Double result = 0;

            NJB<Double> data = ((LJB<Double>)rowVector).RF();
            // Runs in parallel only when the row has at least two chunks of 8192 nonzeros, with
            // partitions capped by Environment.ProcessorCount. Each range writes to distinct indices of the
            // reduced-cost array.
            Int32 partitions = Math.Min(data.Count / ParallelChunkSize, Environment.ProcessorCount);
            if (partitions > 1)
            {
                Parallel.ForEach(
                    Partitioner.Create(data.Z, data.AB, 1 + data.Count / partitions),
                    range => UpdateReducedCostsRange(range.Item1, range.Item2, data.O, data.Values, step));
            }
            else
            {
                UpdateReducedCostsRange(data.Z, data.AB, data.O, data.Values, step);
            }

            Double tol = DualFeasibilityTolerance;
            if (flipBoundsOnUpdate)
            {
                SparseVector<Double> change = Vector.CreateSparse<Double>(rowCount);
                Double objectiveChange = 0;
                flippedIndices.Clear();
                for (Int32 j = 0; j < columnCount; j++)
                {
                    switch (((VFB)basis).HB(j))
                    {
                        case BFB.BB:
                            if (reducedCosts[j] < -tol)
                            {
                                flippedIndices.Add(j);
                                // For bounds [1, 4] the range is 3, so the change gains 3 times
                                // the column and the objective gains 3 times the cost; from CB the
                                // range is -3.
                                Double range = upperBounds[j] - lowerBounds[j];
                                change.AddScaledInPlace(range, columns[j]);
                                objectiveChange += range * costs[j];
                            }
                            break;
                        case BFB.CB:
                            if (reducedCosts[j] > tol)
                            {
                                flippedIndices.Add(j);
                                Double range = lowerBounds[j] - upperBounds[j];
                                change.AddScaledInPlace(range, columns[j]);
                                objectiveChange += range * costs[j];
                            }
                            break;
                    }
                }

                if (flippedIndices.Count > 0)
                {
                    nonbasicObjective += objectiveChange;
                    SparseVector<Double> basicChange = Vector.CreateSparse<Double>(rowCount);
                    Basis.DB(change, basicChange);
                    rightHandSide.AddInPlace(change);
                    // The flipped columns' change is mapped through Basis.DB and subtracted from
                    // the basic values, and the basic-cost part of that shift comes off the
                    // objective change.
                    UpdateBasicValues(-1, basicChange);
                    objectiveChange -= basicChange.DotProduct(basicCosts);
                    objectiveValue += objectiveChange;
                }
            }

            target[leaving] = -step;
            target[entering] = 0;

            return result;
        }

        /// <summary>
        /// Commits the statuses of the variables moved by the last UpdateReducedCosts. DualIterate
        /// calls it after ReplaceBasic, and the list is rebuilt on the next update.
        /// </summary>
        private void ApplyBoundFlips()
        {
            if (flipBoundsOnUpdate)
            {
                basis.HB(flippedIndices);
            }
        }

        /// <summary>
        /// Rebuilds all row infeasibilities from an empty vector. An upper excess is stored as a
        /// positive value and takes precedence over the lower test, and a shortfall below
        /// -threshold is stored as a negative value. For lower bound 0 and value -0.002 with
        /// tolerance 1e-6, -0.002 is stored.
        /// </summary>
        private void ComputePrimalInfeasibilities()
        {
            primalInfeasibilities.SetToZero();

            Double[] upperValues = basicUpperBounds.Storage.Values;
            Double[] lowerValues = basicLowerBounds.Storage.Values;
            Double tolerance = PrimalFeasibilityTolerance;
            Double relativeTolerance = RelativePrimalFeasibilityTolerance;
            Boolean auxiliary = InAuxiliaryPhase;

            for (Int32 i = 0; i < basicValues.Length; i++)
            {
                Double value = basicValues.GetValue(i);
                Double threshold = tolerance + Math.Abs(value) * relativeTolerance;

                Double upperBound = upperValues[i];
                if (Elementary.IsFinite(upperBound))
                {
                    Double excess = value - upperBound;
                    if (excess > threshold && (!auxiliary || upperBound == 0))
                    {
                        primalInfeasibilities.RG(excess, i);
                        continue;
                    }
                }

                Double lowerBound = lowerValues[i];
                if (Elementary.IsFinite(lowerBound))
                {
                    Double shortfall = value - lowerBound;
                    if (shortfall < -threshold && (!auxiliary || lowerBound == 0))
                    {
                        primalInfeasibilities.RG(shortfall, i);
                    }
                }
            }
        }

        #region Optimization

        /// <summary>
        /// Recomputes the basic values from scratch. Each nonbasic column is subtracted times the
        /// bound its status selects, and Basis.DB maps that right-hand side to basicValues; the
        /// infeasibilities and both objective parts follow. Call it after any change of bounds,
        /// statuses or basis that the incremental updates did not track.
        /// </summary>
        private void ComputeBasicValues()
        {
            rightHandSide.SetValue(0);

            for (Int32 i = 0; i < ((VFB)basis).O.Length; i++)
            {
                switch (((VFB)basis).HB(i))
                {
                    case BFB.BB:
                        {
                            Double value = lowerBounds[i];
                            if (value != 0)
                                rightHandSide.AddScaledInPlace(-value, columns[i]);
                        }
                        break;
                    case BFB.AB:
                    case BFB.CB:
                        {
                            Double value = upperBounds[i];
                            if (value != 0)
                                rightHandSide.AddScaledInPlace(-value, columns[i]);
                        }
                        break;
                }
            }

            Basis.DB(rightHandSide, basicValues);
            ComputePrimalInfeasibilities();

            ComputeNonbasicObjective();

            objectiveValue = nonbasicObjective + basicValues.DotProduct(basicCosts);
        }

        /// <summary>
        /// Dual values come from Basis.EB applied to the basic costs, and each variable's reduced
        /// cost is its cost minus its column dotted with them. Magnitudes at or below DropTolerance
        /// stay zero, and every column is computed, basic ones included.
        /// </summary>
        private void ComputeReducedCosts()
        {
            basicCosts.CopyTo(dualValues, 0);
            Basis.EB(dualValues, dualValues);

            Array.Clear(reducedCosts, 0, reducedCosts.Length);

            Double dropTolerance = DropTolerance;
            for (Int32 i = 0; i < columnCount; i++)
            {
                Double reducedCost = costs[i] - columns[i].DotProduct(dualValues);

                if (Math.Abs(reducedCost) > dropTolerance)
                {
                    reducedCosts.SetValue(reducedCost, i);
                }
            }
        }

        /// <summary>
        /// Moves variables at BB whose reduced cost is below -tol to their finite upper bound, and
        /// variables at CB whose reduced cost is above tol to their finite lower bound. The
        /// right-hand side, basic values and objective are updated together. For bounds [0, 5],
        /// cost 2 and reduced cost -1, the change loses 5 times the column and the objective gains
        /// 10 before the basic part is added. Variables without the needed finite bound are left as
        /// they are, and IsDualFeasible then fails on them.
        /// </summary>
        private void CorrectDualInfeasibilities()
        {
            List<Int32> varIndices = new List<Int32>();
            DenseVector<Double> change = Vector.Create<Double>(rowCount);
            Double objectiveChange = 0.0;

            Double tol = DualFeasibilityTolerance;
            for (Int32 i = 0; i < columnCount; i++)
            {
                switch (((VFB)basis).HB(i))
                {
                    case BFB.AB:
                        continue;
                    case BFB.BB:
                        if (!(reducedCosts[i] < -tol && Elementary.IsFinite(upperBounds[i])))
                        {
                            continue;
                        }
                        varIndices.Add(i);
                        {
                            Double value = upperBounds[i] - lowerBounds[i];
                            change.AddScaledInPlace(-value, columns[i]);
                            objectiveChange += value * costs[i];
                        }
                        continue;
                    case BFB.CB:
                        if (!(reducedCosts[i] > tol && Elementary.IsFinite(lowerBounds[i])))
                        {
                            continue;
                        }
                        varIndices.Add(i);
                        {
                            Double value = upperBounds[i] - lowerBounds[i];
                            change.AddScaledInPlace(value, columns[i]);
                            objectiveChange -= value * costs[i];
                        }
                        continue;
                    default:
                        continue;
                }
            }

            if (varIndices.Count > 0)
            {
                nonbasicObjective += objectiveChange;
                rightHandSide.AddInPlace(change);
                // pivotColumn serves here as scratch for the basis-mapped change.
                Basis.DB(change, pivotColumn);

                UpdateBasicValues(1, pivotColumn);

                objectiveChange += pivotColumn.DotProduct(basicCosts);

                objectiveValue += objectiveChange;

                basis.HB(varIndices);
            }
        }

        /// <summary>
        /// Makes one primal simplex pivot: pricing picks an entering variable, then the method maps
        /// its column, runs the ratio test, moves the basic values by the step, updates the reduced
        /// costs through the pivot row and replaces the basic variable. It returns NoCandidate when
        /// pricing finds nothing, Completed with status Unbounded when nothing limits the step,
        /// Refactor on a pivot mismatch or an objective jump, and Continue otherwise.
        /// </summary>
        private StepResult PrimalIterate()
        {
            Double reducedCost;
            Int32 entering = primalPricing.Z(basis, reducedCosts, PrimalFeasibilityTolerance, out reducedCost);

            if (entering < 0)
            {
                return StepResult.NoCandidate;
            }
            primalIterations++;

            // Get pivot column
            Basis.DB(columns[entering], pivotColumn);

            Double bound = 0;
            switch (((VFB)basis).HB(entering))
            {
                case BFB.BB:
                    bound = lowerBounds[entering];
                    break;
                case BFB.CB:
                    bound = upperBounds[entering];
                    break;
            }

            BFB leavingBound;
            var row = ratioTest.O(basis, entering, out leavingBound);

            // With no leaving row, a bounded entering variable just moves to its other bound; an
            // unbounded one makes the status Unbounded.
            if (row == -1)
            {
                if (!FlipBound(entering))
                {
                    modelStatus = OptimizationModelStatus.Unbounded;

                    return StepResult.Completed;
                }
                return StepResult.Continue;
            }

            // Which bound the row hits depends on the sign of its pivot entry relative to the
            // entering variable's direction. The step is that row's distance to the chosen bound
            // divided by the pivot entry.
            Double direction = ((VFB)basis).HB(entering) == BFB.CB ? 1.0 : -1.0;
            Double step;

            if (pivotColumn[row] * direction > 0.0)
            {
                leavingBound = BFB.CB;
                step = (basicValues[row] - basicUpperBounds[row]) / pivotColumn[row];
            }
            else
            {
                leavingBound = BFB.BB;
                step = (basicValues[row] - basicLowerBounds[row]) / pivotColumn[row];
            }

            basicValues.AddScaledInPlace(-step, pivotColumn);

            // The leaving row now holds the entering variable, whose value is its starting bound
            // plus the step.
            basicValues[row] = bound + step;

            ComputeRho(row);
            ComputePivotRow();

            UpdateReducedCosts(entering, row, reducedCosts[entering] / pivotColumn[row], (DenseVector<Double>)reducedCosts, pivotRow);

            // Compares the pivot element computed two ways, from the column and from the row. For
            // example, 2.0 against 2.0000001 differs by 1e-7, which is above 1e-9 * 3 = 3e-9, so
            // Refactor is returned before ReplaceBasic runs.
            if (Math.Abs(pivotColumn[row] - pivotRow[entering]) > 1e-9 * (1 + Math.Abs(pivotColumn[row])))
            {
                return StepResult.Refactor;
            }

            lastBasisUpdate = ReplaceBasic(row, leavingBound, entering, pivotColumn, rho);

            // With objectiveValue 99 the scale 1 + |z| is 100. Changes above 1e-4 count as
            // progress, but above 1 they trigger a refactor. Changes from -1e-6 up to 1e-4 count
            // as degenerate, and anything lower resets the run of degenerate steps.
            Double objectiveChange = step * reducedCost;

            if (objectiveChange > (1e-6 * (1.0 + Math.Abs(this.objectiveValue))))
            {
                if (objectiveChange > (0.01 * (1.0 + Math.Abs(this.objectiveValue))))
                {
                    return StepResult.Refactor;
                }
            }
            else if (objectiveChange > (-1e-8 * (1.0 + Math.Abs(this.objectiveValue))))
            {
                degeneratePrimalSteps++;
                degenerateCount++;
                if (degenerateCount == 150)
                {
                    modelStatus = OptimizationModelStatus.Unknown;
                    PerturbBounds();
                    ComputeBasicValues();
                    degenerateCount = 0;
                }
            }
            else
            {
                degenerateCount = 0;
            }
            objectiveValue += objectiveChange;

            return StepResult.Continue;
        }

        /// <summary>
        /// Checks each row's basic value against its row bounds with absolute plus relative slack,
        /// stopping at the first violation. An upper bound of 100 with tolerance 1e-6 and relative
        /// 1e-9 allows values up to 100.0000011.
        /// </summary>
        private Boolean IsPrimalFeasible()
        {
            Boolean feasible = true;

            Double relativeTolerance = RelativePrimalFeasibilityTolerance;
            Double tolerance = PrimalFeasibilityTolerance;

            Int32 i = 0;
            while (feasible && i < basis.BasisSize)
            {
                Double lowerBound = basicLowerBounds[i];

                if (!Elementary.IsInfinite(lowerBound))
                {
                    feasible &= lowerBound - relativeTolerance * Math.Abs(lowerBound) - tolerance <= basicValues.GetValue(i);
                }

                Double upperBound = basicUpperBounds[i];

                feasible &= Elementary.IsInfinite(upperBound) || basicValues.GetValue(i) <= upperBound + relativeTolerance * Math.Abs(upperBound) + tolerance;

                i++;
            }
            return feasible;
        }

        private Boolean IsDualFeasible()
        {
            return IsDualFeasible(DualFeasibilityTolerance);
        }

        /// <summary>
        /// Checks against the dual feasibility tolerance. A variable with status BFB.Z, which
        /// ReplaceBasic gives to variables without finite bounds, needs |reduced cost| below it;
        /// one at BB needs a reduced cost above its negative, and one at CB below it. Other
        /// statuses are not checked, and the loop stops at the first failure.
        /// </summary>
        private Boolean IsDualFeasible(Double tolerance)
        {
            Boolean result = true;

            Double num = DualFeasibilityTolerance;

            for (Int32 i = 0; result && i < ((VFB)basis).O.Length; i++)
            {
                switch (((VFB)basis).O[i])
                {
                    case BFB.Z:
                        {
                            result &= Math.Abs(reducedCosts[i]) < num;
                        }
                        break;
                    case BFB.BB:
                        {
                            result &= reducedCosts[i] > -num;
                        }
                        break;
                    case BFB.CB:
                        {
                            result &= reducedCosts[i] < num;
                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Makes one dual simplex pivot: dualPricing.AB, given the infeasibilities and row bounds,
        /// picks leavingRow, pivotValue and the bound side. The ratio test on the pivot row then
        /// picks the entering variable and the dual step, and the reduced costs, basic values and
        /// basis are updated. It returns Completed when no row is picked, Retry when the ratio test
        /// gives -2, NoCandidate for other negative results, and Refactor when ReplaceBasic or the
        /// objective check asks for it.
        /// </summary>
        private StepResult DualIterate()
        {
            dualIterations++;

            Double pivotValue;
            BFB bounds;
            leavingRow = dualPricing.AB(primalInfeasibilities, basicUpperBounds, basicLowerBounds, PrimalFeasibilityTolerance, out pivotValue, out bounds);

            if (leavingRow < 0)
            {
                return StepResult.Completed;
            }

            // An infeasibility below the primal tolerance is treated as none.
            if (Math.Abs(pivotValue) < PrimalFeasibilityTolerance)
            {
                return StepResult.Completed;
            }

            ComputeRho(leavingRow);
            ComputePivotRow();
            Double dualStep;
            Int32 entering = ratioTest.Z(basis, bounds, pivotValue, (DenseVector<Double>)reducedCosts, pivotRow, out dualStep);
            if (entering < 0)
            {
                if (entering == -2)
                {
                    return StepResult.Retry;
                }
                return StepResult.NoCandidate;
            }

            Basis.DB(columns[entering], pivotColumn);
            UpdateReducedCosts(entering, leavingRow, dualStep, (DenseVector<Double>)reducedCosts, pivotRow);
            // The primal step is the infeasibility divided by the pivot entry: pivotValue 0.3 and
            // entry 1.5 give 0.2. Every basic value then moves by -0.2 times its column entry, and
            // the leaving row takes the entering variable's bound plus 0.2.
            Double primalStep = pivotValue / pivotColumn[leavingRow];

            UpdateBasicValues(-primalStep, pivotColumn);

            switch (((VFB)basis).HB(entering))
            {
                case BFB.Z:
                    basicValues[leavingRow] = primalStep;
                    break;
                case BFB.BB:
                    basicValues[leavingRow] = lowerBounds[entering] + primalStep;
                    break;
                case BFB.CB:
                    basicValues[leavingRow] = upperBounds[entering] + primalStep;
                    break;
            }
            // ReplaceBasic's result is kept as a refactor request and combined with the objective
            // check below.
            Boolean refactor = ReplaceBasic(leavingRow, bounds, entering, pivotColumn, rho);

            // The leaving row now holds the entering variable with new bounds, so its
            // infeasibility entry is recomputed here. The upper test uses ZeroTolerance and the
            // lower test uses no slack.
            Int32 row = leavingRow;
            Double value = basicValues.GetValue(row);
            Double upperBound = basicUpperBounds[row];
            Double lowerBound = basicLowerBounds[row];
            if (Elementary.IsFinite(upperBound) && value - upperBound > ZeroTolerance && (!InAuxiliaryPhase || upperBound == 0d))
            {
                primalInfeasibilities[row] = value - upperBound;
            }
            else if (Elementary.IsFinite(lowerBound) && value - lowerBound < 0 && (!InAuxiliaryPhase || lowerBound == 0))
            {
                primalInfeasibilities[row] = value - lowerBound;
            }
            else
            {
                primalInfeasibilities[row] = 0;
            }

            // Bound flips recorded by UpdateReducedCosts are committed after the basis change.
            ApplyBoundFlips();
            // For objectiveValue 0 the scale is 1. A change below -0.01 or above 100 forces a
            // refactor, one between -0.01 and -1e-6 triggers a recomputation, and one between
            // -1e-6 and 1e-8 counts as degenerate.
            Double objectiveChange = dualStep * pivotValue;

            // A dual objective drop of more than 1% relative, or a change over 100 times the
            // magnitude, is taken as numerical trouble and forces a refactor. A smaller drop
            // recomputes the basic values and the objective, and near-zero changes count as degenerate, with costs
            // perturbed after 3 * basis.RefactorizationFrequency of them in a row.
            if (objectiveChange < -0.01 * (1 + Math.Abs(objectiveValue)) || Math.Abs(objectiveChange) > 100 * (1 + Math.Abs(objectiveValue)))
            {
                refactor = true;
            }
            else if (objectiveChange < -1e-6 * (1 + Math.Abs(objectiveValue)))
            {
                // A moderate drop is absorbed by recomputing the values and the objective from
                // scratch instead of applying the change.
                ComputeBasicValues();
                objectiveChange = 0;
            }
            else if (objectiveChange < 1e-8 * (1 + Math.Abs(objectiveValue)))
            {
                degenerateDualSteps++;
                degenerateCount++;
                if (degenerateCount == 3 * basis.RefactorizationFrequency)
                {
                    modelStatus = OptimizationModelStatus.Unknown;

                    // Too many degenerate steps: perturb the costs
                    PerturbCosts(true);
                    ComputeBasicValues();
                    ComputeReducedCosts();
                    degenerateCount = 0;
                }
            }
            else
            {
                degenerateCount = 0;
            }
            objectiveValue += objectiveChange;

            if (refactor)
            {
                return StepResult.Refactor;
            }
            return StepResult.Continue;
        }

        /// <summary>
        /// Reorders the row-indexed bounds, values and pivot column by perm and maps leavingRow
        /// into the new order; an identity permutation changes nothing.
        /// </summary>
        public void ApplyPermutation(Permutation perm)
        {
            if (perm.IsIdentity)
            {
                return;
            }

            perm.ApplyInPlace(basicUpperBounds);
            perm.ApplyInPlace(basicLowerBounds);
            perm.ApplyInPlace(basicValues);
            perm.ApplyInPlace(pivotColumn);

            if (leavingRow >= 0)
            {
                leavingRow = perm.Inverse(leavingRow);
            }
        }

        /// <summary>
        /// Calls Basis.MB. If Basis.AB is then true, it passes the row from Basis.BB to
        /// ReplaceBasic together with the first variable, from that row's own column onward, whose
        /// status is not BFB.O, and calls MB again. With 10 model columns and row 3, the scan
        /// starts at index 13. It returns false only when the first check finds Basis.AB false.
        /// </summary>
        private Boolean RepairBasis()
        {
            lastBasisUpdate = false;

            Basis.MB();

            if (!Basis.AB)
            {
                basis.IB();
                return false;
            }

            Int32 row = Basis.BB();

            Int32 candidate = columnCount - rowCount + row;
            while (candidate < columnCount && ((VFB)basis).HB(candidate) == BFB.O)
            {
                candidate++;
            }

            if (candidate < columnCount)
            {
                ReplaceBasic(row, BFB.BB, candidate, pivotColumn, rho);
                Basis.MB();
            }

            if (!Basis.AB)
            {
                basis.IB();

                return true;
            }

            basis.JB();

            return true;
        }

        #endregion

        /// <summary>
        /// Sets model-column values for variables with statuses AB, BB, CB and Z from the model's
        /// own bounds, or 0 for Z. Other variables keep what model.solution already holds, which
        /// Iterated fills. Integer variables are rounded in place in model.solution. It throws
        /// while the status is still the default.
        /// </summary>
        public DenseVector<Double> GetPrimalSolution()
        {
            if (modelStatus == default(OptimizationModelStatus))
            {
                throw new InvalidOperationException();
            }

            DenseVector<Double> values = model.solution;
            for (Int32 j = 0; j < columnCount - rowCount; j++)
            {
                switch (((VFB)basis).HB(j))
                {
                    case BFB.AB:
                    case BFB.BB:
                        values[j] = model.lowerBounds[j];
                        break;
                    case BFB.CB:
                        values[j] = model.upperBounds[j];
                        break;
                    case BFB.Z:
                        values[j] = 0;
                        break;
                }
            }

            // Round integer variables to the nearest integer
            foreach (Int32 index in model.integerVariables)
            {
                values[index] = Math.Round(values[index]);
            }

            return (DenseVector<Double>)values.GetSlice(0, columnCount - rowCount - 1);
        }

        /// <summary>
        /// Returns model.constraintValues itself, which Iterated fills through StoreDualValues;
        /// later runs overwrite it.
        /// </summary>
        public DenseVector<Double> GetDualSolution()
        {
            if (modelStatus == default(OptimizationModelStatus))
            {
                throw new InvalidOperationException();
            }

            return model.constraintValues;
        }

        /// <summary>
        /// Writes every variable's value: first the nonbasic ones from the working bounds according
        /// to status, then each row's basic value into the variable that basis.HB gives for that
        /// row.
        /// </summary>
        private void StoreVariableValues()
        {
            DenseVector<Double> values = model.solution;

            for (Int32 j = 0; j < columnCount; j++)
            {
                switch (((VFB)basis).HB(j))
                {
                    case BFB.BB:
                        values[j] = lowerBounds[j];
                        continue;
                    case BFB.AB:
                    case BFB.CB:
                        values[j] = upperBounds[j];
                        continue;
                    case BFB.Z:
                        values[j] = 0;
                        continue;
                }
            }
            for (Int32 k = 0; k < rowCount; k++)
            {
                values[basis.HB(k)] = basicValues.GetValue(k);
            }
        }

        /// <summary>
        /// Computes dual values the same way as ComputeReducedCosts, applying basis.EB to the basic
        /// costs in place in the model's vector. Nothing is written when that vector is empty.
        /// </summary>
        private void StoreDualValues()
        {
            if (model.constraintValues.Length == 0)
            {
                return;
            }

            basicCosts.CopyTo(model.constraintValues);

            basis.EB(model.constraintValues, model.constraintValues);
        }

        /// <summary>
        /// Start and CheckFeasibility lead to Dual, either directly or through AuxiliaryStart,
        /// AuxiliaryDual and DualStart. Dual may hand over to PrimalStart and Primal, and Primal
        /// goes back to DualStart after restoring bounds.
        /// </summary>
        private enum SolverState
        {
            Start,
            CheckFeasibility,
            AuxiliaryStart,
            AuxiliaryDual,
            DualStart,
            Dual,
            PrimalStart,
            Primal
        }

        /// <summary>
        /// Continue means a pivot was made, and Retry means the ratio test returned -2. Refactor
        /// asks for the values or basis to be rebuilt, and NoCandidate means no entering variable
        /// was found. Completed ends the phase, with the outcome in modelStatus or the objective.
        /// </summary>
        private enum StepResult
        {
            Continue,
            Retry,
            Refactor,
            NoCandidate,
            Completed
        }
    }
}
