using Extreme.Mathematics;
using Extreme.Mathematics.Optimization;
using System;
using System.Collections.Generic;

namespace Extreme
{
    internal class CGB : BranchNode, IComparable<CGB>
    {
        private bool direction;
        private int branchIndex;
        private int infeasibleCount;
        private AGB solver;

        // Bounds model, which defines the bounds in this branch.
        internal FBB arw;

        // Solution report from the branch's subproblem
        private LinearProgramSolutionReport report;

        /// <summary>
        /// Initializes a new instance of the <see cref="CGB" /> class.
        /// </summary>
        /// <param name="solver">The associated solver.</param>
        /// <param name="bounds">The bounds model, which contains the branch bounds.</param>
        public CGB(AGB solver,
            FBB bounds)
            : base(0, double.NegativeInfinity)
        {
            this.solver = solver;
            this.arw = bounds;
            // No branching variable has been chosen yet.
            this.infeasibleCount = int.MaxValue;
            this.branchIndex = -1;
            this.direction = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CGB" /> class as a child of
        /// the specified branch.
        /// </summary>
        /// <param name="other">The parent branch.</param>
        /// <param name="depth">The depth of the branch in the branch-and-bound tree.</param>
        /// <param name="infeasibleCount">The number of variables of the parent branch that violate integrality.</param>
        /// <param name="index">The index of the variable to branch on.</param>
        /// <param name="direction">The direction of the branch.</param>
        public CGB(CGB other, int depth, int infeasibleCount, int index, bool direction)
            : base(depth, other.report.OptimalValue)
        {
            this.solver = other.solver;
            this.arw = other.arw;
            this.infeasibleCount = infeasibleCount;
            this.branchIndex = index;
            this.direction = direction;
        }

        /// <summary>
        /// Returns the greatest distance to an integer value, the index of the violating
        /// variable with the smallest range and the number of violating variables.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public double DB(out int index, out int count)
        {
            Vector<double> result = report.Result;
            double a = 0;
            index = -1;
            double c = double.PositiveInfinity;
            count = 0;
            foreach (int j in arw.integerVariables)
            { // Iterate through all index variables
                double f = result[j];
                // This is the distance to the nearest integer. For example, both 2.3 and 2.7 give
                // 0.3.
                double b = Math.Min(f - Math.Floor(f), Math.Ceiling(f) - f);
                if (b > arw.IntegerTolerance)
                { // Check to make sure integrality is violated
                    count++;
                    if (b > a)
                    { // Found a larger difference to integrality
                        a = b;
                    }
                    var range = arw.upperBounds[j] - arw.lowerBounds[j]; // Calculate range
                    // Because the test uses <=, ties in range go to the last such variable
                    // visited.
                    if (range <= c)
                    { // Check to see if range is not greater than the current minimum
                        c = range;
                        index = j;
                    }
                }
            }
            return a;
        }

        public LinearProgramSolutionReport get_DB()
        {
            return report;
        }

        public override double Objective => ObjectiveValue();

        double ObjectiveValue()
        {
            // NaN marks a branch that is infeasible or not yet solved.
            if (report == null)
            {
                return double.NaN;
            }

            return report.OptimalValue;
        }

        /// <summary>
        /// Evaluates the optimal solution for this branch.
        /// </summary>
        public override double Solve()
        {
            if (branchIndex >= 0)
            {
                // The child's bound is applied only when the child is evaluated. A null result
                // means the tightened bounds leave no feasible range.
                arw = arw.V(branchIndex, direction);
            }
            if (arw == null)
            {
                // this branch is infeasible
                report = null;
                return double.NaN;
            }

            DualSimplexSolver subSolver = solver.O();
            subSolver.Model = arw;

            try
            {
                var status = subSolver.Solve();
                report = subSolver.SolutionReport;
            }
            catch (ArithmeticException)
            {
                // On an arithmetic failure, report keeps its earlier value and the sub-solver is
                // not handed back to the solver.
                return double.NaN;
            }

            if (!subSolver.startsDualFeasible)
            {
                subSolver.startsDualFeasible = true;
            }

            // The sub-solver is handed back to the solver only after a successful solve.
            solver.O(subSolver);
            return report.OptimalValue;
        }

        public override bool IsIntegral
        {
            get
            {
                // See whether all integrality constraints are satisfied.
                if (arw == null)
                {
                    return false;
                }
                // Reading AB has a side effect. It stores the branching variable and violation
                // count that CB later uses, so AB must be read after Z and before CB.
                var value = DB(out branchIndex, out infeasibleCount);
                return Math.Abs(value) <= arw.IntegerTolerance;
            }
        }

        public override bool IsFeasible
        {
            // Only a subproblem with an optimal status counts as solved. An infeasible branch has
            // a null report.
            get { return (report != null && report.ModelStatus == OptimizationModelStatus.Optimal); }
        }

        public override IEnumerable<BranchNode> Branch()
        {
            var depth = Depth + 1;
            var count = this.infeasibleCount;
            var index = this.branchIndex;
            // When no variable violates integrality, DB leaves the index at -1 and no children are
            // produced.
            if (index < 0)
            {
                yield break;
            }
            var flag = arw.cost[index] <= 0;
            yield return new CGB(this, depth, count, index, flag);
            yield return new CGB(this, depth, count, index, !flag);
        }

        public override int CompareTo(BranchNode other)
        {
            int MinimumDepth = 2;
            var other2 = (CGB)other;
            // Prefer greater depth and fewer variables that violate integrality.
            if (Depth - 2 * this.infeasibleCount > other.Depth - 2 * other2.infeasibleCount)
            {
                return -1;
            }

            if (Depth - 2 * this.infeasibleCount < other.Depth - 2 * other2.infeasibleCount)
            {
                return +1;
            }

            // A depth difference only decides once it exceeds MinimumDepth. Nodes within two
            // levels of each other go on to the base comparison.
            if (Depth > other.Depth + MinimumDepth)
            {
                return -1;
            }

            if (Depth + MinimumDepth < other.Depth)
            {
                return +1;
            }

            int result = base.CompareTo(other);
            if (result != 0)
            {
                return result;
            }

            // Siblings share the parent's bounds model until Z replaces it, so this orders the two
            // children of one branch by their direction relative to the sign of aqw.
            if (arw == other2.arw && branchIndex >= 0)
            {
                return (direction ^ (arw.cost[branchIndex] > 0) ? -1 : 1);
            }
            return 0;
        }

        int IComparable<CGB>.CompareTo(CGB other)
        {
            return CompareTo(other);
        }
    }
}
