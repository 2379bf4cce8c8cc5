using System;
using System.Collections.Generic;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization.LinearProgramming;

namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// A linear program in the solvers' form: minimize c·x subject to A x = b and l ≤ x ≤ u.
    /// Before <see cref="ToStandardForm"/> the rows are ranges rowLower ≤ A x ≤ rowUpper; after it
    /// each row has a slack column s = A x with the row's bounds, so that A x - s = 0.
    /// </summary>
    internal sealed class SpecializedLinearProgram
    {
        internal int RowCount, ColumnCount, StructuralCount;
        internal double[,] A;
        internal double[] B, Cost, Lower, Upper, RowLower, RowUpper;
        /// <summary>1 for a minimization, -1 for a maximization (whose costs are negated here).</summary>
        internal double ObjectiveSign = 1;
        internal double CostOffset;
        internal List<int> Integers = new List<int>();
        internal double IntegerTolerance = 1e-7;
        internal bool IsStandardForm;
        internal DenseVector<double> X, Y;

        SpecializedLinearProgram() { }

        /// <summary>The program rowLower ≤ A x ≤ rowUpper, lower ≤ x ≤ upper with zero costs: its solution is a feasible point.</summary>
        internal SpecializedLinearProgram(double[,] a, double[] rowLower, double[] rowUpper, double[] lower, double[] upper)
        {
            RowCount = a.GetLength(0); ColumnCount = StructuralCount = a.GetLength(1);
            A = a; B = new double[RowCount]; Cost = new double[ColumnCount];
            Lower = (double[])lower.Clone(); Upper = (double[])upper.Clone();
            RowLower = rowLower; RowUpper = rowUpper;
            X = Vector.Create<double>(ColumnCount);
            Y = Vector.Create<double>(RowCount);
        }

        /// <summary>Finds a point that satisfies the constraints, or returns null when there is none.</summary>
        internal static double[] FindFeasiblePoint(double[,] a, double[] rowLower, double[] rowUpper, double[] lower, double[] upper)
        {
            var problem = new SpecializedLinearProgram(a, rowLower, rowUpper, lower, upper);
            for (int j = 0; j < problem.ColumnCount; j++)
                if (lower[j] > upper[j]) return null;
            for (int i = 0; i < problem.RowCount; i++)
                if (rowLower[i] > rowUpper[i]) return null;
            var solver = new LinearProgramSolver(SimplexOptions.Default) { Problem = problem };
            if (solver.Minimize() != OptimizationModelStatus.Optimal) return null;
            var x = new double[problem.StructuralCount];
            for (int j = 0; j < x.Length; j++) x[j] = problem.X[j];
            return x;
        }

        internal SpecializedLinearProgram(LinearProgram program)
        {
            int m = program.Constraints.Count, n = program.Variables.Count;
            RowCount = m; ColumnCount = StructuralCount = n;
            A = new double[m, n];
            B = new double[m];
            Cost = new double[n]; Lower = new double[n]; Upper = new double[n];
            RowLower = new double[m]; RowUpper = new double[m];
            ObjectiveSign = program.ExtremumType == ExtremumType.Maximum ? -1 : 1;
            CostOffset = program.constantCostCorrection;
            for (int j = 0; j < n; j++)
            {
                var variable = program.Variables[j];
                Cost[j] = ObjectiveSign * ((variable as LinearProgramVariable)?.Cost ?? 0.0);
                Lower[j] = variable.LowerBound;
                Upper[j] = variable.UpperBound;
                if (variable.IsInteger)
                {
                    Integers.Add(j);
                    Lower[j] = Math.Ceiling(Lower[j]);
                    Upper[j] = Math.Floor(Upper[j]);
                }
            }
            for (int i = 0; i < m; i++)
            {
                Constraint constraint = program.Constraints[i];
                RowLower[i] = constraint.LowerBound;
                RowUpper[i] = constraint.UpperBound;
                if (constraint is LinearConstraint linear)
                    foreach (var element in linear.Coefficients.NonzeroElements)
                        A[i, element.Index] = element.Value;
            }
            X = Vector.Create<double>(n);
            Y = Vector.Create<double>(m);
        }

        internal SpecializedLinearProgram Clone()
        {
            var copy = (SpecializedLinearProgram)MemberwiseClone();
            copy.Lower = (double[])Lower.Clone();
            copy.Upper = (double[])Upper.Clone();
            copy.X = (DenseVector<double>)X.Clone();
            copy.Y = (DenseVector<double>)Y.Clone();
            return copy;
        }

        /// <summary>Adds one slack column per row, so that every row reads A x - s = 0.</summary>
        internal void ToStandardForm()
        {
            if (IsStandardForm) return;
            int m = RowCount, n = ColumnCount;
            var a = new double[m, n + m];
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++) a[i, j] = A[i, j];
                a[i, n + i] = -1;
            }
            A = a;
            Array.Resize(ref Cost, n + m);
            Array.Resize(ref Lower, n + m);
            Array.Resize(ref Upper, n + m);
            Array.Copy(RowLower, 0, Lower, n, m);
            Array.Copy(RowUpper, 0, Upper, n, m);
            ColumnCount = n + m;
            X = Vector.Create<double>(n + m);
            IsStandardForm = true;
        }

        /// <summary>Gets the objective c·x in the minimized form.</summary>
        internal double MinimizedObjective(double[] x)
        {
            double sum = 0;
            for (int j = 0; j < ColumnCount; j++) sum += Cost[j] * x[j];
            return sum;
        }
    }

    /// <summary>A change made to a linear program before it is solved, undone on its solution.</summary>
    internal abstract class ProblemTransformation
    {
        internal abstract void Undo(SpecializedLinearProgram problem);
    }

    /// <summary>Checks the bounds and brings a program into standard form.</summary>
    internal sealed class StandardFormConverter
    {
        readonly SpecializedLinearProgram problem;
        readonly Stack<ProblemTransformation> transformations;

        internal StandardFormConverter(SpecializedLinearProgram problem, Stack<ProblemTransformation> transformations)
        {
            this.problem = problem;
            this.transformations = transformations;
        }

        /// <summary>Returns Infeasible when a lower bound exceeds its upper bound, otherwise Unknown.</summary>
        internal OptimizationModelStatus Convert()
        {
            for (int j = 0; j < problem.ColumnCount; j++)
                if (problem.Lower[j] > problem.Upper[j]) return OptimizationModelStatus.Infeasible;
            for (int i = 0; i < problem.RowCount; i++)
                if (problem.RowLower[i] > problem.RowUpper[i]) return OptimizationModelStatus.Infeasible;
            problem.ToStandardForm();
            transformations.Push(new Slacks());
            return OptimizationModelStatus.Unknown;
        }

        sealed class Slacks : ProblemTransformation
        {
            internal override void Undo(SpecializedLinearProgram problem)
            {
                problem.X = (DenseVector<double>)problem.X.GetSlice(0, problem.StructuralCount - 1).ToDenseVector();
            }
        }
    }

    /// <summary>
    /// Scales the rows and columns of the constraint matrix by powers of two so that its nonzero
    /// elements are near one. Integer columns keep their scale, so their values stay integral.
    /// </summary>
    internal sealed class ProblemScaler
    {
        readonly SpecializedLinearProgram problem;
        readonly bool keepIntegerColumns;

        internal ProblemScaler(SpecializedLinearProgram problem, bool hasIntegerVariables)
        {
            this.problem = problem;
            this.keepIntegerColumns = hasIntegerVariables;
        }

        internal ProblemTransformation Scale()
        {
            int m = problem.RowCount, n = problem.ColumnCount;
            double[,] a = problem.A;
            double[] r = new double[m], c = new double[n];
            for (int i = 0; i < m; i++) r[i] = Scale(a, i, true, null);
            for (int j = 0; j < n; j++)
                c[j] = keepIntegerColumns && problem.Integers.Contains(j) ? 1 : Scale(a, j, false, r);
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++) a[i, j] *= r[i] * c[j];
                problem.B[i] *= r[i];
            }
            for (int j = 0; j < n; j++)
            {
                problem.Cost[j] *= c[j];
                problem.Lower[j] /= c[j];
                problem.Upper[j] /= c[j];
            }
            return new Scaling(r, c);
        }

        /// <summary>The power of two nearest 1/sqrt(max·min) of the nonzero magnitudes of a row or column.</summary>
        static double Scale(double[,] a, int k, bool row, double[] rowScales)
        {
            double max = 0, min = double.PositiveInfinity;
            int count = row ? a.GetLength(1) : a.GetLength(0);
            for (int t = 0; t < count; t++)
            {
                double v = Math.Abs(row ? a[k, t] : a[t, k] * rowScales[t]);
                if (v == 0) continue;
                max = Math.Max(max, v);
                min = Math.Min(min, v);
            }
            if (max == 0) return 1;
            return Math.Pow(2, Math.Round(-0.5 * Math.Log(max * min, 2)));
        }

        sealed class Scaling : ProblemTransformation
        {
            readonly double[] rowScales, columnScales;
            internal Scaling(double[] rowScales, double[] columnScales) { this.rowScales = rowScales; this.columnScales = columnScales; }

            internal override void Undo(SpecializedLinearProgram problem)
            {
                for (int j = 0; j < problem.X.Length; j++) problem.X[j] *= columnScales[j];
                for (int i = 0; i < problem.Y.Length; i++) problem.Y[i] *= rowScales[i];
            }
        }
    }

    /// <summary>
    /// Solves a linear program in standard form by the bounded primal simplex method: phase one
    /// minimizes the sum of artificial variables, phase two the cost. Dantzig's rule picks the
    /// entering column; after a run of degenerate steps Bland's rule takes over, so the method ends.
    /// </summary>
    internal sealed class LinearProgramSolver
    {
        readonly SimplexOptions options;
        int m, total, iterations, degenerateSteps;
        double[,] a, binv;
        double[] cost, lower, upper, x;
        int[] basis;
        bool[] isBasic;

        internal LinearProgramSolver(SimplexOptions options) { this.options = options ?? SimplexOptions.Default; }

        internal SimplexOptions Options { get { return options; } }

        internal SpecializedLinearProgram Problem { get; set; }

        internal LinearProgramSolutionReport SolutionReport { get; private set; }

        /// <summary>Gets the objective c·x of the last solve, in the minimized form.</summary>
        internal double Objective { get; private set; }

        internal OptimizationModelStatus Minimize()
        {
            SpecializedLinearProgram p = Problem;
            p.ToStandardForm();
            int n = p.ColumnCount;
            m = p.RowCount;
            total = n + m;
            a = new double[m, total];
            cost = new double[total]; lower = new double[total]; upper = new double[total]; x = new double[total];
            for (int j = 0; j < n; j++)
            {
                for (int i = 0; i < m; i++) a[i, j] = p.A[i, j];
                lower[j] = p.Lower[j]; upper[j] = p.Upper[j];
                x[j] = !double.IsInfinity(lower[j]) ? lower[j] : !double.IsInfinity(upper[j]) ? upper[j] : 0;
            }
            // One artificial column per row, signed so that it starts at the (nonnegative) residual.
            basis = new int[m];
            isBasic = new bool[total];
            binv = new double[m, m];
            for (int i = 0; i < m; i++)
            {
                double residual = p.B[i];
                for (int j = 0; j < n; j++) residual -= a[i, j] * x[j];
                double sign = residual >= 0 ? 1 : -1;
                a[i, n + i] = sign;
                binv[i, i] = sign;
                lower[n + i] = 0; upper[n + i] = double.PositiveInfinity;
                x[n + i] = Math.Abs(residual);
                cost[n + i] = 1;
                basis[i] = n + i;
                isBasic[n + i] = true;
            }
            iterations = 0;
            OptimizationModelStatus status = Run();
            double infeasibility = 0;
            for (int i = 0; i < m; i++) infeasibility += x[n + i];
            if (status == OptimizationModelStatus.Optimal && infeasibility > options.PrimalFeasibilityTolerance * Math.Max(1, m))
                status = OptimizationModelStatus.Infeasible;
            if (status == OptimizationModelStatus.Optimal)
            {
                for (int j = 0; j < n; j++) cost[j] = p.Cost[j];
                for (int i = 0; i < m; i++) { cost[n + i] = 0; upper[n + i] = 0; }
                status = Run();
            }

            double[] y = Duals();
            for (int j = 0; j < n; j++) p.X[j] = x[j];
            for (int i = 0; i < m; i++) p.Y[i] = p.ObjectiveSign * y[i];
            Objective = p.MinimizedObjective(x);
            SolutionReport = new LinearProgramSolutionReport
            {
                ModelStatus = status,
                Status = status == OptimizationModelStatus.Optimal ? AlgorithmStatus.Converged
                    : status == OptimizationModelStatus.Unknown ? AlgorithmStatus.IterationLimitExceeded
                    : status == OptimizationModelStatus.Infeasible ? AlgorithmStatus.NoResult : AlgorithmStatus.Divergent,
                OptimalValue = p.ObjectiveSign * Objective + p.CostOffset,
                IterationsNeeded = iterations,
            };
            return status;
        }

        double[] Duals()
        {
            double[] y = new double[m];
            for (int k = 0; k < m; k++)
                for (int i = 0; i < m; i++) y[k] += cost[basis[i]] * binv[i, k];
            return y;
        }

        OptimizationModelStatus Run()
        {
            double dualTolerance = options.DualFeasibilityTolerance, pivotTolerance = options.PivotTolerance;
            int maxIterations = 50 * (total + m) + 1000;
            double[] alpha = new double[m];
            degenerateSteps = 0;
            while (true)
            {
                if (iterations >= maxIterations) return OptimizationModelStatus.Unknown;
                if (iterations % 50 == 49) Refactor();
                double[] y = Duals();

                // Pricing: the most negative reduced cost for a column that can increase, or the
                // most positive for one that can decrease.
                bool bland = degenerateSteps > 10;
                int entering = -1;
                double best = 0, enteringCost = 0;
                for (int j = 0; j < total; j++)
                {
                    if (isBasic[j] || lower[j] == upper[j]) continue;
                    double d = cost[j];
                    for (int i = 0; i < m; i++) d -= y[i] * a[i, j];
                    bool canIncrease = x[j] < upper[j], canDecrease = x[j] > lower[j];
                    if ((d < -dualTolerance && canIncrease) || (d > dualTolerance && canDecrease))
                    {
                        if (bland) { entering = j; enteringCost = d; break; }
                        if (Math.Abs(d) > best) { best = Math.Abs(d); entering = j; enteringCost = d; }
                    }
                }
                if (entering < 0) return OptimizationModelStatus.Optimal;
                double direction = enteringCost < 0 ? 1 : -1;

                // Ratio test over the basic variables and the entering column's own bounds.
                for (int i = 0; i < m; i++)
                {
                    double s = 0;
                    for (int k = 0; k < m; k++) s += binv[i, k] * a[k, entering];
                    alpha[i] = s;
                }
                double step = upper[entering] - lower[entering];
                int leaving = -1;
                for (int i = 0; i < m; i++)
                {
                    double delta = -direction * alpha[i];
                    int b = basis[i];
                    double limit;
                    if (delta < -pivotTolerance && !double.IsInfinity(lower[b])) limit = Math.Max(0, (x[b] - lower[b]) / -delta);
                    else if (delta > pivotTolerance && !double.IsInfinity(upper[b])) limit = Math.Max(0, (upper[b] - x[b]) / delta);
                    else continue;
                    if (limit < step || (limit == step && leaving >= 0 &&
                        (bland ? basis[i] < basis[leaving] : Math.Abs(alpha[i]) > Math.Abs(alpha[leaving]))))
                    {
                        step = limit;
                        leaving = i;
                    }
                }
                if (double.IsInfinity(step)) return OptimizationModelStatus.Unbounded;

                iterations++;
                degenerateSteps = step == 0 ? degenerateSteps + 1 : 0;
                x[entering] += direction * step;
                for (int i = 0; i < m; i++) x[basis[i]] -= direction * alpha[i] * step;
                if (leaving < 0) continue;   // the entering column moved to its other bound

                int left = basis[leaving];
                x[left] = -direction * alpha[leaving] < 0 ? lower[left] : upper[left];
                isBasic[left] = false;
                isBasic[entering] = true;
                basis[leaving] = entering;
                double pivot = alpha[leaving];
                for (int k = 0; k < m; k++) binv[leaving, k] /= pivot;
                for (int i = 0; i < m; i++)
                {
                    if (i == leaving || alpha[i] == 0) continue;
                    double f = alpha[i];
                    for (int k = 0; k < m; k++) binv[i, k] -= f * binv[leaving, k];
                }
            }
        }

        /// <summary>Inverts the basis afresh and recomputes the basic values from the nonbasic ones.</summary>
        void Refactor()
        {
            var work = new double[m, 2 * m];
            for (int i = 0; i < m; i++)
            {
                for (int k = 0; k < m; k++) work[i, k] = a[i, basis[k]];
                work[i, m + i] = 1;
            }
            for (int col = 0; col < m; col++)
            {
                int pivotRow = col;
                for (int i = col + 1; i < m; i++) if (Math.Abs(work[i, col]) > Math.Abs(work[pivotRow, col])) pivotRow = i;
                if (Math.Abs(work[pivotRow, col]) < 1e-14) return;   // keep the updated inverse
                for (int k = 0; k < 2 * m; k++) { double t = work[col, k]; work[col, k] = work[pivotRow, k]; work[pivotRow, k] = t; }
                double pivot = work[col, col];
                for (int k = 0; k < 2 * m; k++) work[col, k] /= pivot;
                for (int i = 0; i < m; i++)
                {
                    if (i == col || work[i, col] == 0) continue;
                    double f = work[i, col];
                    for (int k = 0; k < 2 * m; k++) work[i, k] -= f * work[col, k];
                }
            }
            for (int i = 0; i < m; i++) for (int k = 0; k < m; k++) binv[i, k] = work[i, m + k];
            double[] rhs = new double[m];
            for (int i = 0; i < m; i++)
            {
                rhs[i] = Problem.B[i];
                for (int j = 0; j < total; j++) if (!isBasic[j]) rhs[i] -= a[i, j] * x[j];
            }
            for (int i = 0; i < m; i++)
            {
                double s = 0;
                for (int k = 0; k < m; k++) s += binv[i, k] * rhs[k];
                x[basis[i]] = s;
            }
        }
    }

    /// <summary>Solves the linear relaxations of the nodes of an integer program.</summary>
    internal sealed class IntegerSolver
    {
        readonly SimplexOptions options;

        internal IntegerSolver(LinearProgramSolver solver) { this.options = solver.Options; }

        internal LinearProgramSolver Solve(SpecializedLinearProgram problem)
        {
            var solver = new LinearProgramSolver(options) { Problem = problem };
            solver.Minimize();
            return solver;
        }
    }

    /// <summary>A node of the branch-and-bound search for an integer program: a copy of the
    /// program with tightened bounds on some integer variables.</summary>
    internal sealed class IntegerProgramNode : BranchNode, IComparable<IntegerProgramNode>
    {
        readonly IntegerSolver solver;
        double objective = double.PositiveInfinity;
        bool feasible;

        internal IntegerProgramNode(IntegerSolver solver, SpecializedLinearProgram problem)
            : this(solver, problem, 0, double.NegativeInfinity) { }

        IntegerProgramNode(IntegerSolver solver, SpecializedLinearProgram problem, int depth, double bound)
            : base(depth, bound)
        {
            this.solver = solver;
            Problem = problem;
        }

        internal SpecializedLinearProgram Problem { get; private set; }
        internal LinearProgramSolutionReport SolutionReport { get; private set; }

        public override double Objective { get { return objective; } }
        public override bool IsFeasible { get { return feasible; } }

        public override double Solve()
        {
            LinearProgramSolver result = solver.Solve(Problem);
            SolutionReport = result.SolutionReport;
            feasible = SolutionReport.ModelStatus == OptimizationModelStatus.Optimal;
            objective = feasible ? result.Objective : double.PositiveInfinity;
            return objective;
        }

        public override bool IsIntegral { get { return MostFractional() < 0; } }

        int MostFractional()
        {
            int index = -1;
            double worst = Problem.IntegerTolerance;
            foreach (int j in Problem.Integers)
            {
                double v = Problem.X[j], f = Math.Abs(v - Math.Round(v));
                if (f > worst) { worst = f; index = j; }
            }
            return index;
        }

        public override IEnumerable<BranchNode> Branch()
        {
            int j = MostFractional();
            if (j < 0) yield break;
            double v = Problem.X[j];
            var down = Problem.Clone();
            down.Upper[j] = Math.Floor(v);
            var up = Problem.Clone();
            up.Lower[j] = Math.Ceiling(v);
            yield return new IntegerProgramNode(solver, down, Depth + 1, objective);
            yield return new IntegerProgramNode(solver, up, Depth + 1, objective);
        }

        public int CompareTo(IntegerProgramNode other) { return base.CompareTo(other); }
    }
}
