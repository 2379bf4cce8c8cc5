using System;
using System.Collections.Generic;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Represents quadratic programs: minimize/maximize ½xᵀHx + cᵀx subject to linear constraints
    /// l ≤ Ax ≤ u and bounds on the variables. H must be positive definite on the space the
    /// equality and active constraints leave free (negative definite for a maximization).
    /// </summary>
    public class QuadraticProgram : OptimizationModel
    {
        Matrix<double> quadraticCost;
        Vector<double> linearCost;

        public QuadraticProgram() : base((Func<string, DecisionVariable>)null) { }

        internal QuadraticProgram(DecisionVariableCollection variables, ConstraintCollection constraints)
            : base(variables, constraints) { }

        /// <summary>A program over one variable per element of <paramref name="linearCost"/>, without constraints.</summary>
        public QuadraticProgram(Matrix<double> quadraticCost, Vector<double> linearCost)
            : this()
        {
            Require.ArgumentNotNull(linearCost, "linearCost");
            for (int j = 0; j < linearCost.Length; j++) AddVariable(null, double.NegativeInfinity, double.PositiveInfinity);
            SetQuadraticCost(quadraticCost);
            SetLinearCost(linearCost);
        }

        /// <summary>Sets H, the matrix of the quadratic part of the objective.</summary>
        public void SetQuadraticCost(Matrix<double> value)
        {
            Require.ArgumentNotNull(value, "value");
            if (value.RowCount != Variables.Count || value.ColumnCount != Variables.Count)
                throw new DimensionMismatchException(DimensionType.Row, "value", DimensionType.Length, "Variables");
            quadraticCost = value;
        }

        /// <summary>Sets c, the coefficients of the linear part of the objective.</summary>
        public void SetLinearCost(Vector<double> value)
        {
            Require.ArgumentNotNull(value, "value");
            if (value.Length != Variables.Count)
                throw new DimensionMismatchException(DimensionType.Length, "value", DimensionType.Length, "Variables");
            linearCost = value;
        }

        protected override OptimizationSolutionReport SolveModel()
        {
            int n = Variables.Count;
            double sign = ExtremumType == ExtremumType.Maximum ? -1 : 1;
            var h = new double[n, n];
            var c = new double[n];
            for (int i = 0; i < n; i++)
            {
                c[i] = linearCost == null ? 0 : sign * linearCost[i];
                for (int j = 0; j < n; j++) h[i, j] = quadraticCost == null ? 0 : sign * quadraticCost[i, j];
            }
            var constraints = new LinearConstraintSet(this);
            var report = new OptimizationSolutionReport();
            double[] x = constraints.FeasiblePoint(null);
            if (x == null)
            {
                report.ModelStatus = OptimizationModelStatus.Infeasible;
                report.Status = AlgorithmStatus.NoResult;
                return report;
            }
            int iterations;
            bool done = ActiveSetQuadraticSolver.Minimize(h, c, constraints, x, out iterations);
            double value = 0;
            for (int i = 0; i < n; i++)
            {
                value += c[i] * x[i];
                for (int j = 0; j < n; j++) value += 0.5 * x[i] * h[i, j] * x[j];
            }
            report.Result = Vector.Create(x);
            report.OptimalValue = sign * value;
            report.ModelStatus = done ? OptimizationModelStatus.Optimal : OptimizationModelStatus.Unknown;
            report.Status = done ? AlgorithmStatus.Converged : AlgorithmStatus.IterationLimitExceeded;
            report.IterationsNeeded = iterations;
            return report;
        }
    }

    /// <summary>
    /// Represents nonlinear programs: minimize/maximize a smooth function subject to linear
    /// constraints l ≤ Ax ≤ u and bounds on the variables. They are solved by a sequential
    /// quadratic programming method with a damped BFGS estimate of the Hessian.
    /// </summary>
    public class NonlinearProgram : OptimizationModel
    {
        public NonlinearProgram() : base((Func<string, DecisionVariable>)null) { }

        /// <summary>A program over <paramref name="variableCount"/> variables without bounds.</summary>
        public NonlinearProgram(int variableCount) : this()
        {
            for (int j = 0; j < variableCount; j++) AddVariable(null, double.NegativeInfinity, double.PositiveInfinity);
        }

        /// <summary>Gets or sets the objective function.</summary>
        public Func<Vector<double>, double> ObjectiveFunction { get; set; }

        /// <summary>Gets or sets the function that fills its second argument with the gradient of the
        /// objective and returns it. When it is not set, the gradient is found by central differences.</summary>
        public Func<Vector<double>, Vector<double>, Vector<double>> ObjectiveGradient { get; set; }

        /// <summary>Gets or sets the largest number of iterations.</summary>
        public int MaxIterations { get; set; } = 500;

        /// <summary>Gets or sets the tolerance on the size of a step that ends the iterations.</summary>
        public double Tolerance { get; set; } = 1e-8;

        protected override OptimizationSolutionReport SolveModel()
        {
            if (ObjectiveFunction == null) throw new InvalidOperationException("The objective function has not been set.");
            int n = Variables.Count, evaluations = 0;
            double sign = ExtremumType == ExtremumType.Maximum ? -1 : 1;
            var report = new OptimizationSolutionReport();
            var constraints = new LinearConstraintSet(this);
            double[] x = constraints.FeasiblePoint(InitialGuess);
            if (x == null)
            {
                report.ModelStatus = OptimizationModelStatus.Infeasible;
                report.Status = AlgorithmStatus.NoResult;
                return report;
            }

            Func<double[], double> f = point => { evaluations++; return sign * ObjectiveFunction(Vector.Create(point)); };
            Func<double[], double[]> gradient = point =>
            {
                if (ObjectiveGradient != null)
                {
                    Vector<double> g = ObjectiveGradient(Vector.Create(point), Vector.Create<double>(n));
                    var r = new double[n];
                    for (int i = 0; i < n; i++) r[i] = sign * g[i];
                    return r;
                }
                var result = new double[n];
                var work = (double[])point.Clone();
                for (int i = 0; i < n; i++)
                {
                    double step = 1e-6 * (1 + Math.Abs(point[i]));
                    work[i] = point[i] + step; double up = f(work);
                    work[i] = point[i] - step; double down = f(work);
                    work[i] = point[i];
                    result[i] = (up - down) / (2 * step);
                }
                return result;
            };

            double fx = f(x);
            double[] gx = gradient(x);
            var hessian = new double[n, n];
            for (int i = 0; i < n; i++) hessian[i, i] = 1;
            bool converged = false;
            int iteration = 0;
            var shifted = constraints.Shifted();
            while (iteration < MaxIterations && !converged)
            {
                iteration++;
                // The step d solves the quadratic model subject to the constraints on x + d; d = 0 is feasible.
                constraints.ShiftTo(x, shifted);
                var d = new double[n];
                int qpIterations;
                ActiveSetQuadraticSolver.Minimize(hessian, gx, shifted, d, out qpIterations);
                double dNorm = 0, xNorm = 0, slope = 0;
                for (int i = 0; i < n; i++) { dNorm = Math.Max(dNorm, Math.Abs(d[i])); xNorm = Math.Max(xNorm, Math.Abs(x[i])); slope += gx[i] * d[i]; }
                if (dNorm <= Tolerance * (1 + xNorm) || slope >= 0) { converged = true; break; }

                // Backtracking line search on the objective; every point of the segment is feasible.
                double alpha = 1, fNew;
                var xNew = new double[n];
                while (true)
                {
                    for (int i = 0; i < n; i++) xNew[i] = x[i] + alpha * d[i];
                    fNew = f(xNew);
                    if (fNew <= fx + 1e-4 * alpha * slope || alpha < 1e-12) break;
                    alpha *= 0.5;
                }
                if (!(fNew < fx)) { converged = dNorm <= 1e-5 * (1 + xNorm); break; }

                double[] gNew = gradient(xNew);
                UpdateHessian(hessian, x, xNew, gx, gNew);
                bool small = fx - fNew <= 1e-14 * (1 + Math.Abs(fx)) && alpha * dNorm <= Math.Sqrt(Tolerance) * (1 + xNorm);
                x = xNew; fx = fNew; gx = gNew;
                if (small) converged = true;
            }
            report.Result = Vector.Create(x);
            report.OptimalValue = sign * fx;
            report.ModelStatus = converged ? OptimizationModelStatus.Optimal : OptimizationModelStatus.Feasible;
            report.Status = converged ? AlgorithmStatus.Converged : AlgorithmStatus.IterationLimitExceeded;
            report.IterationsNeeded = iteration;
            report.EvaluationsNeeded = evaluations;
            return report;
        }

        /// <summary>Powell's damped BFGS update, which keeps the estimate positive definite.</summary>
        static void UpdateHessian(double[,] b, double[] x, double[] xNew, double[] g, double[] gNew)
        {
            int n = x.Length;
            double[] s = new double[n], y = new double[n], bs = new double[n];
            double sy = 0, sbs = 0;
            for (int i = 0; i < n; i++) { s[i] = xNew[i] - x[i]; y[i] = gNew[i] - g[i]; }
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++) bs[i] += b[i, j] * s[j];
                sy += s[i] * y[i];
                sbs += s[i] * bs[i];
            }
            if (sbs <= 0) return;
            if (sy < 0.2 * sbs)
            {
                double theta = 0.8 * sbs / (sbs - sy);
                for (int i = 0; i < n; i++) y[i] = theta * y[i] + (1 - theta) * bs[i];
                sy = 0.2 * sbs;
            }
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    b[i, j] += y[i] * y[j] / sy - bs[i] * bs[j] / sbs;
        }
    }

    /// <summary>
    /// The linear constraints and bounds of a model as one-sided rows gᵀx ≥ h (equalities g x = h),
    /// the bounds included as unit rows.
    /// </summary>
    internal sealed class LinearConstraintSet
    {
        internal int N;
        internal double[,] A;
        internal double[] RowLower, RowUpper, Lower, Upper;
        internal readonly List<double[]> G = new List<double[]>();
        internal readonly List<double> H = new List<double>();
        internal readonly List<bool> IsEquality = new List<bool>();
        readonly List<int> origin = new List<int>();
        readonly List<double> originSign = new List<double>();

        LinearConstraintSet() { }

        internal LinearConstraintSet(OptimizationModel model)
        {
            N = model.Variables.Count;
            int m = 0;
            foreach (Constraint constraint in model.Constraints)
                if (constraint is LinearConstraint) m++;
            A = new double[m, N];
            RowLower = new double[m]; RowUpper = new double[m];
            Lower = new double[N]; Upper = new double[N];
            int row = 0;
            foreach (Constraint constraint in model.Constraints)
            {
                var linear = constraint as LinearConstraint;
                if (linear == null) continue;
                foreach (var element in linear.Coefficients.NonzeroElements) A[row, element.Index] = element.Value;
                RowLower[row] = linear.LowerBound;
                RowUpper[row] = linear.UpperBound;
                row++;
            }
            for (int j = 0; j < N; j++) { Lower[j] = model.Variables[j].LowerBound; Upper[j] = model.Variables[j].UpperBound; }
            Build();
        }

        void Build()
        {
            G.Clear(); H.Clear(); IsEquality.Clear(); origin.Clear(); originSign.Clear();
            int m = RowLower.Length;
            for (int i = 0; i < m + N; i++)
            {
                var g = new double[N];
                if (i < m) for (int j = 0; j < N; j++) g[j] = A[i, j];
                else g[i - m] = 1;
                double lower = i < m ? RowLower[i] : Lower[i - m], upper = i < m ? RowUpper[i] : Upper[i - m];
                if (lower == upper) { Add(g, lower, true, i, 1); continue; }
                if (!double.IsNegativeInfinity(lower)) Add(g, lower, false, i, 1);
                if (!double.IsPositiveInfinity(upper)) Add(Negate(g), -upper, false, i, -1);
            }
        }

        static double[] Negate(double[] g) { var r = new double[g.Length]; for (int j = 0; j < g.Length; j++) r[j] = -g[j]; return r; }

        void Add(double[] g, double h, bool equality, int source, double sign)
        {
            G.Add(g); H.Add(h); IsEquality.Add(equality); origin.Add(source); originSign.Add(sign);
        }

        /// <summary>A copy of the rows to be shifted by <see cref="ShiftTo"/>.</summary>
        internal LinearConstraintSet Shifted()
        {
            var copy = new LinearConstraintSet { N = N, A = A, RowLower = RowLower, RowUpper = RowUpper, Lower = Lower, Upper = Upper };
            copy.Build();
            return copy;
        }

        /// <summary>Sets the rows of <paramref name="target"/> to the constraints on d for the point x + d.</summary>
        internal void ShiftTo(double[] x, LinearConstraintSet target)
        {
            for (int k = 0; k < G.Count; k++)
            {
                double gx = 0;
                for (int j = 0; j < N; j++) gx += G[k][j] * x[j];
                target.H[k] = H[k] - gx;
            }
        }

        /// <summary>Returns <paramref name="guess"/> when it satisfies the constraints, otherwise a point that does (null when none does).</summary>
        internal double[] FeasiblePoint(Vector<double> guess)
        {
            if (guess != null && guess.Length == N)
            {
                double[] x = guess.ToArray();
                bool feasible = true;
                for (int k = 0; k < G.Count && feasible; k++)
                {
                    double r = Residual(k, x);
                    feasible = IsEquality[k] ? Math.Abs(r) <= 1e-9 * (1 + Math.Abs(H[k])) : r >= -1e-9 * (1 + Math.Abs(H[k]));
                }
                if (feasible) return x;
            }
            return FBB.FindFeasiblePoint(A, RowLower, RowUpper, Lower, Upper);
        }

        internal double Residual(int k, double[] x)
        {
            double s = -H[k];
            for (int j = 0; j < N; j++) s += G[k][j] * x[j];
            return s;
        }
    }

    /// <summary>
    /// The primal active-set method for convex quadratic programs: from a feasible point, each
    /// step solves the problem with the working constraints as equalities, stops at the first
    /// constraint it would cross, and drops a constraint whose multiplier is negative.
    /// </summary>
    internal static class ActiveSetQuadraticSolver
    {
        /// <summary>Minimizes ½xᵀHx + cᵀx from the feasible point x (overwritten with the solution).</summary>
        internal static bool Minimize(double[,] h, double[] c, LinearConstraintSet constraints, double[] x, out int iterations)
        {
            int n = x.Length;
            var working = new List<int>();
            for (int k = 0; k < constraints.G.Count; k++) if (constraints.IsEquality[k]) working.Add(k);
            int maxIterations = 10 * (n + constraints.G.Count) + 100;
            for (iterations = 0; iterations < maxIterations; iterations++)
            {
                double[] g = new double[n];
                for (int i = 0; i < n; i++) { g[i] = c[i]; for (int j = 0; j < n; j++) g[i] += h[i, j] * x[j]; }

                // KKT system of the working set: [H  -Gᵀ; G  0] [p; λ] = [-g; 0].
                int w = working.Count, size = n + w;
                var kkt = Matrix.Create<double>(size, size);
                var rhs = Vector.Create<double>(size);
                for (int i = 0; i < n; i++)
                {
                    rhs[i] = -g[i];
                    for (int j = 0; j < n; j++) kkt[i, j] = h[i, j];
                }
                for (int r = 0; r < w; r++)
                    for (int j = 0; j < n; j++)
                    {
                        double v = constraints.G[working[r]][j];
                        kkt[n + r, j] = v;
                        kkt[j, n + r] = -v;
                    }
                Vector<double> solution;
                try { solution = kkt.Solve(rhs); }
                catch (MatrixSingularException) { return false; }

                double pNorm = 0, xNorm = 0;
                for (int i = 0; i < n; i++) { pNorm = Math.Max(pNorm, Math.Abs(solution[i])); xNorm = Math.Max(xNorm, Math.Abs(x[i])); }
                if (pNorm <= 1e-12 * (1 + xNorm))
                {
                    // Optimal unless an inequality in the working set has a negative multiplier.
                    int drop = -1;
                    double most = -1e-12;
                    for (int r = 0; r < w; r++)
                        if (!constraints.IsEquality[working[r]] && solution[n + r] < most) { most = solution[n + r]; drop = r; }
                    if (drop < 0) return true;
                    working.RemoveAt(drop);
                    continue;
                }

                double alpha = 1;
                int blocking = -1;
                for (int k = 0; k < constraints.G.Count; k++)
                {
                    if (working.Contains(k)) continue;
                    double gp = 0;
                    for (int j = 0; j < n; j++) gp += constraints.G[k][j] * solution[j];
                    if (gp >= -1e-14) continue;
                    double limit = Math.Max(0, -constraints.Residual(k, x) / gp);
                    if (limit < alpha) { alpha = limit; blocking = k; }
                }
                for (int i = 0; i < n; i++) x[i] += alpha * solution[i];
                if (blocking >= 0) working.Add(blocking);
            }
            return false;
        }
    }
}
