using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.Optimization.LinearProgramming;

namespace Extreme
{
    internal partial class FBB
    {
        /// <summary>The distance from an integer within which an integer variable's value counts as integral.</summary>
        internal double IntegerTolerance = 1e-7;

        /// <summary>A point that satisfies rowLower ≤ A x ≤ rowUpper and the bounds on x, or null when there is none.</summary>
        internal static double[] FindFeasiblePoint(double[,] a, double[] rowLower, double[] rowUpper, double[] lower, double[] upper)
        {
            int m = a.GetLength(0), n = a.GetLength(1);
            var l = new double[n + m];
            var u = new double[n + m];
            Array.Copy(lower, l, n);
            Array.Copy(upper, u, n);
            var rows = new IList<int>[n];
            var values = new IList<double>[n];
            for (int j = 0; j < n; j++)
            {
                rows[j] = new List<int>();
                values[j] = new List<double>();
                for (int i = 0; i < m; i++)
                    if (a[i, j] != 0) { rows[j].Add(i); values[j].Add(a[i, j]); }
            }
            for (int i = 0; i < m; i++)
            {
                l[n + i] = -rowUpper[i];
                u[n + i] = -rowLower[i];
            }
            for (int j = 0; j < n + m; j++)
                if (l[j] > u[j]) return null;
            var model = new FBB(m, n, new double[n + m], l, u);
            model.constraintMatrix = SparseCompressedColumnMatrix<double>.FromColumns(m, rows, values);
            var solver = new DualSimplexSolver(SimplexOptions.Default) { Model = model };
            OptimizationModelStatus status = solver.SolveToFeasibility();
            if (status != OptimizationModelStatus.Feasible && status != OptimizationModelStatus.Optimal) return null;
            var x = new double[n];
            for (int j = 0; j < n; j++) x[j] = model.solution[j];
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

    /// <summary>Checks the bounds of a program and records the turn of a maximization into a minimization.</summary>
    internal sealed class StandardFormConverter
    {
        readonly FBB problem;
        readonly Stack<JBB> transformations;
        readonly ExtremumType extremumType;

        internal StandardFormConverter(FBB problem, Stack<JBB> transformations, ExtremumType extremumType)
        {
            this.problem = problem;
            this.transformations = transformations;
            this.extremumType = extremumType;
        }

        /// <summary>Returns Infeasible when a lower bound exceeds its upper bound, otherwise Unknown.</summary>
        internal OptimizationModelStatus Convert()
        {
            for (int j = 0; j < problem.lowerBounds.Length; j++)
                if (problem.lowerBounds[j] > problem.upperBounds[j]) return OptimizationModelStatus.Infeasible;
            if (extremumType == ExtremumType.Maximum) transformations.Push(new Negation(problem).O());
            return OptimizationModelStatus.Unknown;
        }

        /// <summary>
        /// The objective of a maximization is negated: its costs when the program is built, its
        /// constant here. Undone, the duals are negated too.
        /// </summary>
        sealed class Negation : JBB
        {
            internal Negation(FBB model) : base(model) { }

            public override JBB O()
            {
                alv.objectiveConstant = -alv.objectiveConstant;
                return this;
            }

            public override void V()
            {
                alv.objectiveConstant = -alv.objectiveConstant;
                alv.constraintValues.MultiplyInPlace(-1.0);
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
