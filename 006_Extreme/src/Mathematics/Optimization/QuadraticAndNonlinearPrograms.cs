using System;
using System.Collections.Generic;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Represents quadratic programs: minimize/maximize ½xᵀHx + cᵀx subject to linear constraints
    /// l ≤ Ax ≤ u and bounds on the variables. The linear part is the variables' costs, as in a linear
    /// program; H must be positive definite (negative definite for a maximization). The program is
    /// solved by the dual active-set method of AP.
    /// </summary>
    public class QuadraticProgram : LinearProgram
    {
        Matrix<double> quadraticCost;

        public QuadraticProgram() { }

        internal QuadraticProgram(DecisionVariableCollection variables, ConstraintCollection constraints)
            : base(variables, constraints) { }

        /// <summary>A program over one variable per element of <paramref name="linearCost"/>, without constraints.</summary>
        public QuadraticProgram(Matrix<double> quadraticCost, Vector<double> linearCost)
            : this()
        {
            Require.ArgumentNotNull(linearCost, "linearCost");
            for (int j = 0; j < linearCost.Length; j++) AddVariable(null, linearCost[j], double.NegativeInfinity, double.PositiveInfinity);
            SetQuadraticCost(quadraticCost);
        }

        /// <summary>Sets H, the matrix of the quadratic part of the objective.</summary>
        public void SetQuadraticCost(Matrix<double> value)
        {
            Require.ArgumentNotNull(value, "value");
            if (value.RowCount != Variables.Count || value.ColumnCount != Variables.Count)
                throw new DimensionMismatchException(DimensionType.Row, "value", DimensionType.Length, "Variables");
            quadraticCost = value;
        }

        /// <summary>Sets c, the coefficients of the linear part of the objective (the costs of the variables).</summary>
        public void SetLinearCost(Vector<double> value)
        {
            Require.ArgumentNotNull(value, "value");
            if (value.Length != Variables.Count)
                throw new DimensionMismatchException(DimensionType.Length, "value", DimensionType.Length, "Variables");
            for (int j = 0; j < value.Length; j++) ((LinearProgramVariable)Variables[j]).Cost = value[j];
        }

        /// <summary>The matrix of the quadratic term of the program that is minimized: H, negated for a
        /// maximization (the costs are negated with it), zero when none is set.</summary>
        internal Matrix<double> O
        {
            get
            {
                int n = Variables.Count;
                double sign = ExtremumType == ExtremumType.Maximum ? -1 : 1;
                return Matrix.Create<double>(n, n, (i, j) => quadraticCost == null ? 0 : sign * quadraticCost[i, j]);
            }
        }

        protected override OptimizationSolutionReport SolveModel()
        {
            var solver = new AP(this);
            solver.IG();
            var report = (OptimizationSolutionReport)solver.SolutionReport;
            if (ExtremumType == ExtremumType.Maximum) report.OptimalValue = -report.OptimalValue;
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
        public NonlinearProgram() : base(null) { }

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
            while (iteration < MaxIterations && !converged)
            {
                iteration++;
                // The step d solves the quadratic model subject to the constraints on x + d; d = 0 is feasible.
                double[] d = constraints.Step(hessian, gx, x);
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

        /// <summary>The step d that minimizes ½dᵀBd + gᵀd subject to the constraints on x + d: a quadratic program.</summary>
        internal double[] Step(double[,] b, double[] g, double[] x)
        {
            var qp = new QuadraticProgram();
            for (int j = 0; j < N; j++) qp.AddVariable(null, g[j], Lower[j] - x[j], Upper[j] - x[j]);
            for (int i = 0; i < RowLower.Length; i++)
            {
                var row = Vector.Create<double>(N);
                double ax = 0;
                for (int j = 0; j < N; j++) { row[j] = A[i, j]; ax += A[i, j] * x[j]; }
                qp.AddLinearConstraint(null, row, RowLower[i] - ax, RowUpper[i] - ax);
            }
            qp.SetQuadraticCost(Matrix.Create<double>(N, N, (i, j) => b[i, j]));
            Vector<double> d = qp.Solve();
            return qp.Status == OptimizationModelStatus.Optimal ? d.ToArray() : new double[N];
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
}
