using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.Optimization.LinearProgramming;

namespace Extreme
{
    /// <summary>
    /// A linear program in the form the dual simplex solves: minimize c·x subject to A·x + s = 0 and
    /// bounds on x and s. The slack s of row i is column n + i (a unit column) with bounds
    /// [-upper, -lower] of the row; costs, bounds and values run over the n + m columns.
    /// </summary>
    internal sealed class ZFB
    {
        readonly int rowCount, columnCount;
        /// <summary>The constant term of the objective.</summary>
        internal double aqu;
        /// <summary>The distance from an integer within which an integer variable's value counts as integral.</summary>
        internal double aqv = 1e-7;
        /// <summary>The costs, lower bounds and upper bounds of the n + m columns.</summary>
        internal double[] aqw, aqx, aqy;
        /// <summary>The lower and upper bounds of the slacks (views of <see cref="aqx"/> and <see cref="aqy"/>).</summary>
        internal ArraySlice<double> ara, arb;
        /// <summary>The coefficients of the rows (m x n).</summary>
        internal SparseCompressedColumnMatrix<double> arc;
        /// <summary>The values of the n + m columns, and the duals of the rows, after a solve.</summary>
        internal DenseVector<double> arg, arh;
        /// <summary>The integer variables.</summary>
        internal List<int> arm = new List<int>();
        /// <summary>Whether the program's objective is maximized (its costs are negated here by <see cref="StandardFormConverter"/>).</summary>
        internal ExtremumType ExtremumType;
        Vector<double>[] columns;
        NJB<double>[] rows;

        internal ZFB(int rowCount, int columnCount, double[] costs, double[] lower, double[] upper)
        {
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            aqw = costs;
            SetBounds(lower, upper);
            arh = Vector.Create<double>(rowCount);
        }

        ZFB(SparseCompressedColumnMatrix<double> matrix, double[] costs, double[] lower, double[] upper)
            : this(matrix.RowCount, matrix.ColumnCount, costs, lower, upper)
        {
            arc = matrix;
        }

        /// <summary>The program lowerBound ≤ A x ≤ upperBound with bounds on x and zero costs.</summary>
        internal ZFB(double[,] a, double[] rowLower, double[] rowUpper, double[] lower, double[] upper)
            : this(Dense(a), new double[a.GetLength(0) + a.GetLength(1)],
                  Bounds(lower, rowUpper, -1), Bounds(upper, rowLower, -1)) { }

        internal ZFB(LinearProgram program)
            : this(Coefficients(program), Costs(program), Bounds(program, true), Bounds(program, false))
        {
            aqu = program.constantCostCorrection;
            ExtremumType = program.ExtremumType;
            for (int j = 0; j < columnCount; j++)
                if (program.Variables[j].IsInteger) arm.Add(j);
        }

        void SetBounds(double[] lower, double[] upper)
        {
            aqx = lower;
            aqy = upper;
            ara = new ArraySlice<double>(aqx, columnCount);
            arb = new ArraySlice<double>(aqy, columnCount);
            arg = Vector.Create<double>(columnCount + rowCount);
        }

        static SparseCompressedColumnMatrix<double> Dense(double[,] a)
        {
            int m = a.GetLength(0), n = a.GetLength(1);
            var rows = new IList<int>[n];
            var values = new IList<double>[n];
            for (int j = 0; j < n; j++)
            {
                rows[j] = new List<int>();
                values[j] = new List<double>();
                for (int i = 0; i < m; i++)
                    if (a[i, j] != 0) { rows[j].Add(i); values[j].Add(a[i, j]); }
            }
            return SparseCompressedColumnMatrix<double>.FromColumns(m, rows, values);
        }

        static SparseCompressedColumnMatrix<double> Coefficients(LinearProgram program)
        {
            int n = program.Variables.Count;
            var rows = new IList<int>[n];
            var values = new IList<double>[n];
            for (int j = 0; j < n; j++) { rows[j] = new List<int>(); values[j] = new List<double>(); }
            for (int i = 0; i < program.Constraints.Count; i++)
                if (program.Constraints[i] is LinearConstraint constraint)
                    foreach (IndexValuePair<double> element in constraint.Coefficients.NonzeroElements)
                        if (element.Value != 0) { rows[element.Index].Add(i); values[element.Index].Add(element.Value); }
            return SparseCompressedColumnMatrix<double>.FromColumns(program.Constraints.Count, rows, values);
        }

        static double[] Costs(LinearProgram program)
        {
            var costs = new double[program.Variables.Count + program.Constraints.Count];
            for (int j = 0; j < program.Variables.Count; j++)
                costs[j] = (program.Variables[j] as LinearProgramVariable)?.Cost ?? 0.0;
            return costs;
        }

        static double[] Bounds(LinearProgram program, bool lower)
        {
            int n = program.Variables.Count;
            var bounds = new double[n + program.Constraints.Count];
            for (int j = 0; j < n; j++)
                bounds[j] = lower ? program.Variables[j].LowerBound : program.Variables[j].UpperBound;
            for (int i = 0; i < program.Constraints.Count; i++)
                bounds[n + i] = -(lower ? program.Constraints[i].UpperBound : program.Constraints[i].LowerBound);
            return bounds;
        }

        static double[] Bounds(double[] variables, double[] rows, double sign)
        {
            var bounds = new double[variables.Length + rows.Length];
            Array.Copy(variables, bounds, variables.Length);
            for (int i = 0; i < rows.Length; i++) bounds[variables.Length + i] = sign * rows[i];
            return bounds;
        }

        /// <summary>Gets the number of rows.</summary>
        internal int Z { get { return rowCount; } }

        /// <summary>Gets the number of variables (without the slacks).</summary>
        internal int AB { get { return columnCount; } }

        /// <summary>The columns: those of A, then the unit columns of the slacks.</summary>
        internal Vector<double>[] fsc()
        {
            if (columns == null)
            {
                var result = new Vector<double>[columnCount + rowCount];
                var indexes = new List<int>[columnCount];
                var values = new List<double>[columnCount];
                for (int j = 0; j < columnCount; j++) { indexes[j] = new List<int>(); values[j] = new List<double>(); }
                foreach (RowColumnValueTriplet<double> element in arc.NonzeroElements)
                {
                    indexes[element.Column].Add(element.Row);
                    values[element.Column].Add(element.Value);
                }
                for (int j = 0; j < columnCount; j++)
                    result[j] = Vector.CreateSparse(rowCount, indexes[j].ToArray(), values[j].ToArray());
                for (int i = 0; i < rowCount; i++)
                    result[columnCount + i] = Vector.CreateSparseUnitVector<double>(rowCount, i);
                columns = result;
            }
            return columns;
        }

        /// <summary>The rows of A.</summary>
        internal NJB<double>[] fsd()
        {
            if (rows == null)
            {
                var starts = new int[rowCount + 1];
                foreach (RowColumnValueTriplet<double> element in arc.NonzeroElements) starts[element.Row + 1]++;
                for (int i = 0; i < rowCount; i++) starts[i + 1] += starts[i];
                var next = (int[])starts.Clone();
                var indexes = new int[starts[rowCount]];
                var values = new double[indexes.Length];
                foreach (RowColumnValueTriplet<double> element in arc.NonzeroElements)
                {
                    int k = next[element.Row]++;
                    indexes[k] = element.Column;
                    values[k] = element.Value;
                }
                var result = new NJB<double>[rowCount];
                for (int i = 0; i < rowCount; i++) result[i] = new NJB<double>(indexes, values, starts[i], starts[i + 1]);
                rows = result;
            }
            return rows;
        }

        /// <summary>
        /// The program of a branch on integer variable <paramref name="index"/>: its value in this
        /// program's solution rounded up becomes its lower bound (<paramref name="up"/>), or rounded
        /// down its upper bound. Null when the bounds then leave no value.
        /// </summary>
        internal ZFB Branch(int index, bool up)
        {
            double value = arg[index];
            var branch = (ZFB)MemberwiseClone();
            branch.SetBounds((double[])aqx.Clone(), (double[])aqy.Clone());
            branch.arh = Vector.Create<double>(rowCount);
            if (up) branch.aqx[index] = Math.Ceiling(value);
            else branch.aqy[index] = Math.Floor(value);
            return branch.aqx[index] > branch.aqy[index] ? null : branch;
        }

        /// <summary>A point that satisfies lowerBound ≤ A x ≤ upperBound and the bounds on x, or null when there is none.</summary>
        internal static double[] FindFeasiblePoint(double[,] a, double[] rowLower, double[] rowUpper, double[] lower, double[] upper)
        {
            var model = new ZFB(a, rowLower, rowUpper, lower, upper);
            for (int j = 0; j < model.aqx.Length; j++)
                if (model.aqx[j] > model.aqy[j]) return null;
            var solver = new DualSimplexSolver(SimplexOptions.Default) { Model = model };
            OptimizationModelStatus status = solver.SolveToFeasibility();
            if (status != OptimizationModelStatus.Feasible && status != OptimizationModelStatus.Optimal) return null;
            var x = new double[model.columnCount];
            for (int j = 0; j < x.Length; j++) x[j] = model.arg[j];
            return x;
        }

        /// <summary>The status of the program for the status the dual simplex ends with: a dual without bound means no feasible point, a dual without feasible point an objective without bound.</summary>
        internal static OptimizationModelStatus ModelStatus(OptimizationModelStatus solverStatus)
        {
            switch (solverStatus)
            {
                case OptimizationModelStatus.DualUnbounded: return OptimizationModelStatus.Infeasible;
                case OptimizationModelStatus.DualInfeasible: return OptimizationModelStatus.Unbounded;
                default: return solverStatus;
            }
        }
    }

    /// <summary>A change made to a program before it is solved: <see cref="O"/> makes it, <see cref="Z"/> undoes it on the program and its solution.</summary>
    internal abstract class DGB
    {
        internal ZFB arz;

        protected DGB(ZFB model) { arz = model; }

        public abstract DGB O();

        public abstract void Z();

        /// <summary>Undoes the change on <paramref name="problem"/> (the program, or a branch of it) and its solution.</summary>
        internal void Undo(ZFB problem)
        {
            arz = problem;
            Z();
        }
    }

    /// <summary>Checks the bounds of a program and turns a maximization into a minimization.</summary>
    internal sealed class StandardFormConverter
    {
        readonly ZFB problem;
        readonly Stack<DGB> transformations;

        internal StandardFormConverter(ZFB problem, Stack<DGB> transformations)
        {
            this.problem = problem;
            this.transformations = transformations;
        }

        /// <summary>Returns Infeasible when a lower bound exceeds its upper bound, otherwise Unknown.</summary>
        internal OptimizationModelStatus Convert()
        {
            for (int j = 0; j < problem.aqx.Length; j++)
                if (problem.aqx[j] > problem.aqy[j]) return OptimizationModelStatus.Infeasible;
            if (problem.ExtremumType == ExtremumType.Maximum) transformations.Push(new Negation(problem).O());
            return OptimizationModelStatus.Unknown;
        }

        /// <summary>Negates the objective; undone, it negates the duals too.</summary>
        sealed class Negation : DGB
        {
            internal Negation(ZFB model) : base(model) { }

            public override DGB O()
            {
                Negate();
                return this;
            }

            public override void Z()
            {
                Negate();
                arz.arh.MultiplyInPlace(-1.0);
            }

            void Negate()
            {
                for (int j = 0; j < arz.aqw.Length; j++) arz.aqw[j] = -arz.aqw[j];
                arz.aqu = -arz.aqu;
            }
        }
    }

    /// <summary>The status of every variable of a simplex basis: basic, or nonbasic and where.</summary>
    internal abstract class VFB
    {
        internal BFB[] O;

        protected VFB(int count) { O = new BFB[count]; }

        /// <summary>Gets the status of a variable.</summary>
        public BFB HB(int index) { return O[index]; }

        /// <summary>Moves each listed variable to its other bound: one at its lower bound to its upper, any other to its lower.</summary>
        internal void HB(IList<int> indexes)
        {
            foreach (int index in indexes) O[index] = O[index] == BFB.BB ? BFB.CB : BFB.BB;
        }

        /// <summary>Moves a variable at one of its bounds to the other; other statuses stay.</summary>
        internal void fsa(int index)
        {
            if (O[index] == BFB.BB) O[index] = BFB.CB;
            else if (O[index] == BFB.CB) O[index] = BFB.BB;
        }
    }

    /// <summary>The basis a solve starts from.</summary>
    internal enum UFB
    {
        /// <summary>A new basis of the slack variables.</summary>
        O,
        /// <summary>The basis the solver holds (from an earlier solve or a copied solver).</summary>
        AB,
    }

    /// <summary>How a variable changes in a basis update: it becomes basic, or nonbasic at a bound.</summary>
    internal enum XFB
    {
        O,
        Z,
    }

    internal partial class KGB
    {
        /// <summary>Attaches the pricing to the basis whose variables it prices.</summary>
        public virtual void O(WFB basis)
        {
            Initialize(basis);
        }

        /// <summary>
        /// The variable to enter the basis in a primal step: of the nonbasic variables whose
        /// reduced cost beyond <paramref name="tolerance"/> lets the objective fall as they leave
        /// their bound (upward from a lower bound or a free zero, downward from an upper bound),
        /// the one with the largest; -1 when there is none.
        /// </summary>
        public virtual int Z(WFB basis, double[] reducedCosts, double tolerance, out double reducedCost)
        {
            BFB[] status = ((VFB)basis).O;
            int best = -1;
            double largest = tolerance;
            for (int j = 0; j < status.Length; j++)
            {
                double d = reducedCosts[j];
                double gain = status[j] == BFB.BB || status[j] == BFB.Z ? -d : status[j] == BFB.CB ? d : 0.0;
                if (gain > largest)
                {
                    largest = gain;
                    best = j;
                }
            }
            reducedCost = best < 0 ? 0.0 : reducedCosts[best];
            return best;
        }

        /// <summary>
        /// The row to leave the basis in a dual step: the basic variable farthest outside its
        /// bounds (beyond <paramref name="tolerance"/>); -1 when there is none. Gives its
        /// infeasibility (value minus the bound) and the bound it leaves at.
        /// </summary>
        public virtual int AB(SparseVector<double> infeasibilities, DenseVector<double> upperBounds, DenseVector<double> lowerBounds,
            double tolerance, out double infeasibility, out BFB bound)
        {
            return ChooseLeavingRow(infeasibilities, tolerance, null, out infeasibility, out bound);
        }

        /// <summary>The row whose infeasibility squared over its weight (1 without weights) is largest.</summary>
        protected static int ChooseLeavingRow(SparseVector<double> infeasibilities, double tolerance, DenseVector<double> weights,
            out double infeasibility, out BFB bound)
        {
            int best = -1;
            double score = 0;
            infeasibility = 0;
            foreach (IndexValuePair<double> element in infeasibilities.NonzeroElements)
            {
                double v = element.Value;
                if (Math.Abs(v) <= tolerance) continue;
                double s = v * v / (weights == null ? 1.0 : weights[element.Index]);
                if (s > score)
                {
                    score = s;
                    best = element.Index;
                    infeasibility = v;
                }
            }
            bound = infeasibility > 0 ? BFB.CB : BFB.BB;
            return best;
        }
    }

    /// <summary>
    /// The pricing of the dual simplex: the leaving row by dual steepest edge (its infeasibility
    /// squared over the edge weight the basis keeps up to date), the entering column of a primal
    /// step by its reduced cost.
    /// </summary>
    internal sealed class YGB : KGB
    {
        WFB basis;

        public override void O(WFB basis)
        {
            this.basis = basis;
            base.O(basis);
        }

        public override int AB(SparseVector<double> infeasibilities, DenseVector<double> upperBounds, DenseVector<double> lowerBounds,
            double tolerance, out double infeasibility, out BFB bound)
        {
            DenseVector<double> weights = basis != null && basis.UseSteepestEdge ? basis.EdgeWeights : null;
            return ChooseLeavingRow(infeasibilities, tolerance, weights, out infeasibility, out bound);
        }
    }

    /// <summary>A queue that hands out its entries by ascending key (a binary heap).</summary>
    internal sealed class DPB<TKey, TValue> where TKey : IComparable<TKey>
    {
        readonly List<KeyValuePair<TKey, TValue>> heap;

        internal DPB(int capacity) { heap = new List<KeyValuePair<TKey, TValue>>(capacity); }

        /// <summary>Gets the number of entries.</summary>
        internal int AB { get { return heap.Count; } }

        /// <summary>Removes every entry.</summary>
        internal void Z() { heap.Clear(); }

        /// <summary>Adds an entry.</summary>
        internal void Z(TKey key, TValue value)
        {
            heap.Add(new KeyValuePair<TKey, TValue>(key, value));
            int i = heap.Count - 1;
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                if (heap[parent].Key.CompareTo(heap[i].Key) <= 0) break;
                Swap(i, parent);
                i = parent;
            }
        }

        /// <summary>Removes and returns the entry with the smallest key.</summary>
        internal KeyValuePair<TKey, TValue> fvd()
        {
            KeyValuePair<TKey, TValue> first = heap[0];
            int last = heap.Count - 1;
            heap[0] = heap[last];
            heap.RemoveAt(last);
            int i = 0;
            while (true)
            {
                int left = 2 * i + 1, smallest = i;
                if (left < heap.Count && heap[left].Key.CompareTo(heap[smallest].Key) < 0) smallest = left;
                if (left + 1 < heap.Count && heap[left + 1].Key.CompareTo(heap[smallest].Key) < 0) smallest = left + 1;
                if (smallest == i) break;
                Swap(i, smallest);
                i = smallest;
            }
            return first;
        }

        void Swap(int i, int j)
        {
            KeyValuePair<TKey, TValue> t = heap[i];
            heap[i] = heap[j];
            heap[j] = t;
        }
    }

    internal partial class UGB
    {
        /// <summary>The number of factorizations that found the basis singular: each shortens the refactorization period.</summary>
        int singularFactorizations;
    }
}
