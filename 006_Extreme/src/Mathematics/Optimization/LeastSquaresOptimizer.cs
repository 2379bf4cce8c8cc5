using System;
using Extreme.Mathematics.Algorithms;

namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Minimizes a sum of squares ||r(p)||² with the Levenberg–Marquardt method, keeping p inside optional bounds.
    /// </summary>
    public class LeastSquaresOptimizer : IterativeAlgorithm<Vector<double>>
    {
        /// <summary>Fills the residual vector r(p) (second argument) for the parameters p.</summary>
        internal Action<double[], double[]> ResidualFunction;
        /// <summary>Fills the Jacobian dr/dp (rows: residuals) for the parameters p.</summary>
        internal Action<double[], double[,]> JacobianFunction;
        internal int ResidualCount;
        double minimumValue = double.NaN;

        /// <summary>Gets or sets the starting point of the search.</summary>
        public Vector<double> InitialGuess { get; set; }

        /// <summary>Gets or sets the lower bounds of the parameters, or null for none.</summary>
        public Vector<double> LowerBounds { get; set; }

        /// <summary>Gets or sets the upper bounds of the parameters, or null for none.</summary>
        public Vector<double> UpperBounds { get; set; }

        /// <summary>Gets the sum of squared residuals at the solution.</summary>
        public double MinimumValue { get { return minimumValue; } }

        void Project(double[] p)
        {
            for (int i = 0; i < p.Length; i++)
            {
                if (LowerBounds != null && p[i] < LowerBounds[i]) p[i] = LowerBounds[i];
                if (UpperBounds != null && p[i] > UpperBounds[i]) p[i] = UpperBounds[i];
            }
        }

        double SumOfSquares(double[] p, double[] r)
        {
            ResidualFunction(p, r);
            IncrementEvaluations();
            double s = 0;
            for (int i = 0; i < r.Length; i++) s += r[i] * r[i];
            return s;
        }

        /// <summary>Runs the algorithm from <paramref name="start"/> and returns the best parameters.</summary>
        internal Vector<double> FindMinimum(Vector<double> start)
        {
            int n = start.Length, m = ResidualCount;
            double[] p = start.ToArray(), trial = new double[n], h = new double[n], g = new double[n], d = new double[n];
            double[] r = new double[m], rt = new double[m];
            double[,] J = new double[m, n], A = new double[n, n], M = new double[n, n];
            bool[] held = new bool[n];
            evaluations = 0; iterations = 0;
            Project(p);
            double f = SumOfSquares(p, r);
            double lambda = 1e-3, nu = 2;
            bool recompute = true;
            status = AlgorithmStatus.IterationLimitExceeded;
            while (IterationsRemaining > 0 && EvaluationsRemaining > 0)
            {
                if (recompute)
                {
                    JacobianFunction(p, J);
                    for (int i = 0; i < n; i++)
                    {
                        double gi = 0;
                        for (int k = 0; k < m; k++) gi += J[k, i] * r[k];
                        g[i] = gi;
                        for (int j = 0; j <= i; j++)
                        {
                            double a = 0;
                            for (int k = 0; k < m; k++) a += J[k, i] * J[k, j];
                            A[i, j] = A[j, i] = a;
                        }
                        d[i] = Math.Max(d[i], A[i, i]);
                        // A parameter at a bound that the descent direction -g would cross is held there.
                        held[i] = (LowerBounds != null && p[i] <= LowerBounds[i] && gi > 0)
                            || (UpperBounds != null && p[i] >= UpperBounds[i] && gi < 0);
                    }
                    recompute = false;
                    // Scaled gradient: the cosine between the residual and each Jacobian column.
                    double gmax = 0;
                    for (int i = 0; i < n; i++)
                        if (A[i, i] > 0 && !held[i]) gmax = Math.Max(gmax, Math.Abs(g[i]) / Math.Sqrt(A[i, i] * f));
                    if (f == 0 || gmax <= AbsoluteTolerance)
                    {
                        status = AlgorithmStatus.Converged;
                        break;
                    }
                }
                iterations++;
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < n; j++) M[i, j] = held[i] || held[j] ? (i == j ? 1 : 0) : A[i, j];
                    M[i, i] += lambda * (d[i] > 0 ? d[i] : 1.0);
                    h[i] = held[i] ? 0 : -g[i];
                }
                if (!CholeskySolve(M, h))
                {
                    lambda *= nu; nu *= 2;
                    continue;
                }
                for (int i = 0; i < n; i++) trial[i] = p[i] + h[i];
                Project(trial);
                double hNorm = 0, pNorm = 0;
                for (int i = 0; i < n; i++)
                {
                    h[i] = trial[i] - p[i];
                    hNorm += h[i] * h[i];
                    pNorm += p[i] * p[i];
                }
                double ft = SumOfSquares(trial, rt);
                // Predicted decrease of the quadratic model for the step taken (after clipping): -2 h'g - h'Ah.
                double predicted = 0;
                for (int i = 0; i < n; i++)
                {
                    double ah = 0;
                    for (int j = 0; j < n; j++) ah += A[i, j] * h[j];
                    predicted -= 2 * h[i] * g[i] + h[i] * ah;
                }
                double rho = predicted > 0 ? (f - ft) / predicted : -1;
                if (!double.IsNaN(ft) && ft < f && rho > 0)
                {
                    double decrease = f - ft;
                    Array.Copy(trial, p, n);
                    Array.Copy(rt, r, m);
                    f = ft;
                    lambda *= Math.Max(1.0 / 3.0, 1 - Math.Pow(2 * rho - 1, 3));
                    nu = 2;
                    recompute = true;
                    if (decrease <= RelativeTolerance * f
                        || Math.Sqrt(hNorm) <= RelativeTolerance * (Math.Sqrt(pNorm) + RelativeTolerance))
                    {
                        status = AlgorithmStatus.Converged;
                        break;
                    }
                }
                else
                {
                    if (Math.Sqrt(hNorm) <= 1e-15 * (Math.Sqrt(pNorm) + 1e-15))
                    {
                        status = AlgorithmStatus.Converged;
                        break;
                    }
                    lambda *= nu; nu *= 2;
                    if (lambda > 1e20)
                    {
                        status = AlgorithmStatus.RoundOffError;
                        break;
                    }
                }
            }
            if (EvaluationsRemaining <= 0 && status != AlgorithmStatus.Converged)
                status = AlgorithmStatus.EvaluationLimitExceeded;
            minimumValue = f;
            SetResultProperties(Vector.Create<double>(p), f);
            return Result;
        }

        /// <summary>Solves M x = b in place (b becomes x) for symmetric positive definite M; false if M is not.</summary>
        internal static bool CholeskySolve(double[,] M, double[] b)
        {
            int n = b.Length;
            for (int j = 0; j < n; j++)
            {
                double s = M[j, j];
                for (int k = 0; k < j; k++) s -= M[j, k] * M[j, k];
                if (!(s > 0)) return false;
                M[j, j] = Math.Sqrt(s);
                for (int i = j + 1; i < n; i++)
                {
                    double t = M[i, j];
                    for (int k = 0; k < j; k++) t -= M[i, k] * M[j, k];
                    M[i, j] = t / M[j, j];
                }
            }
            for (int i = 0; i < n; i++)
            {
                double t = b[i];
                for (int k = 0; k < i; k++) t -= M[i, k] * b[k];
                b[i] = t / M[i, i];
            }
            for (int i = n - 1; i >= 0; i--)
            {
                double t = b[i];
                for (int k = i + 1; k < n; k++) t -= M[k, i] * b[k];
                b[i] = t / M[i, i];
            }
            return true;
        }
    }
}
