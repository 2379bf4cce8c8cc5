using System;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme.Mathematics.EquationSolvers
{
    /// <summary>Base class for solvers of systems of n equations F(x) = 0 in n unknowns.</summary>
    public abstract class EquationSystemSolver : IterativeAlgorithm<Vector<double>>
    {
        /// <summary>Gets or sets the function that fills its second argument with F(x) and returns it.</summary>
        public Func<Vector<double>, Vector<double>, Vector<double>> TargetFunction { get; set; }

        /// <summary>Gets or sets the function that fills its second argument with the Jacobian of F at x and returns it.</summary>
        public Func<Vector<double>, Matrix<double>, Matrix<double>> JacobianFunction { get; set; }

        /// <summary>Gets or sets the starting point.</summary>
        public Vector<double> InitialGuess { get; set; }

        /// <summary>Gets the last point reached.</summary>
        public Vector<double> CurrentPoint { get; protected set; }

        /// <summary>Solves the system from <see cref="InitialGuess"/>.</summary>
        public abstract Vector<double> Solve();
    }

    /// <summary>Powell's dogleg trust-region method for nonlinear systems.</summary>
    public class DoglegSystemSolver : EquationSystemSolver
    {
        public DoglegSystemSolver() { }

        public DoglegSystemSolver(Func<Vector<double>, Vector<double>, Vector<double>> targetFunction,
            Func<Vector<double>, Matrix<double>, Matrix<double>> jacobianFunction, Vector<double> initialGuess)
        {
            TargetFunction = targetFunction;
            JacobianFunction = jacobianFunction;
            InitialGuess = initialGuess;
        }

        public DoglegSystemSolver(Func<Vector<double>, double>[] targetFunctions,
            Func<Vector<double>, Vector<double>, Vector<double>>[] gradientsOfTargetFunctions, Vector<double> initialGuess)
        {
            TargetFunction = (x, y) =>
            {
                if (y == null) y = Vector.Create<double>(targetFunctions.Length);
                for (int i = 0; i < targetFunctions.Length; i++) y[i] = targetFunctions[i](x);
                return y;
            };
            JacobianFunction = (x, J) =>
            {
                if (J == null) J = Matrix.Create<double>(targetFunctions.Length, x.Length);
                for (int i = 0; i < targetFunctions.Length; i++)
                {
                    var g = gradientsOfTargetFunctions[i](x, Vector.Create<double>(x.Length));
                    for (int j = 0; j < x.Length; j++) J[i, j] = g[j];
                }
                return J;
            };
            InitialGuess = initialGuess;
        }

        double Evaluate(double[] x, double[] f)
        {
            var y = TargetFunction(Vector.Create<double>(x), Vector.Create<double>(f.Length));
            IncrementEvaluations();
            double s = 0;
            for (int i = 0; i < f.Length; i++) { f[i] = y[i]; s += f[i] * f[i]; }
            return s;
        }

        /// <inheritdoc/>
        public override Vector<double> Solve()
        {
            var jacobian = JacobianFunction ?? TargetFunction.GetNumericalJacobian();
            int n = InitialGuess.Length;
            double[] x = InitialGuess.ToArray(), f = new double[n], xt = new double[n], ft = new double[n];
            double[] g = new double[n], gn = new double[n], p = new double[n], jg = new double[n];
            double[,] J = new double[n, n], A = new double[n, n];
            evaluations = 0; iterations = 0;
            double s = Evaluate(x, f), radius = 0;
            for (int i = 0; i < n; i++) radius += x[i] * x[i];
            radius = Math.Max(1.0, Math.Sqrt(radius));
            bool recompute = true;
            status = AlgorithmStatus.IterationLimitExceeded;
            while (IterationsRemaining > 0 && EvaluationsRemaining > 0)
            {
                double fmax = 0;
                for (int i = 0; i < n; i++) fmax = Math.Max(fmax, Math.Abs(f[i]));
                if (fmax <= AbsoluteTolerance) { status = AlgorithmStatus.Converged; break; }
                if (recompute)
                {
                    var Jm = jacobian(Vector.Create<double>(x), Matrix.Create<double>(n, n));
                    for (int i = 0; i < n; i++) for (int j = 0; j < n; j++) J[i, j] = Jm[i, j];
                    recompute = false;
                }
                iterations++;
                // Steepest-descent direction g = -J'f, its Cauchy length, and the Gauss-Newton step J gn = -f.
                double gg = 0, jgjg = 0;
                for (int j = 0; j < n; j++)
                {
                    double t = 0;
                    for (int i = 0; i < n; i++) t -= J[i, j] * f[i];
                    g[j] = t; gn[j] = t; gg += t * t;
                }
                for (int i = 0; i < n; i++)
                {
                    double t = 0;
                    for (int j = 0; j < n; j++) t += J[i, j] * g[j];
                    jg[i] = t; jgjg += t * t;
                }
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < n; j++)
                    {
                        double t = 0;
                        for (int k = 0; k < n; k++) t += J[k, i] * J[k, j];
                        A[i, j] = t;
                    }
                bool haveNewton = LeastSquaresOptimizer.CholeskySolve(A, gn);
                double tau = jgjg > 0 ? gg / jgjg : 0, gnNorm = 0;
                for (int i = 0; i < n; i++) gnNorm += gn[i] * gn[i];
                gnNorm = Math.Sqrt(gnNorm);
                if (haveNewton && gnNorm <= radius) Array.Copy(gn, p, n);
                else
                {
                    double cauchy = tau * Math.Sqrt(gg);
                    if (!haveNewton || cauchy >= radius)
                        for (int i = 0; i < n; i++) p[i] = g[i] * (cauchy > 0 ? radius / Math.Sqrt(gg) : 0);
                    else
                    {
                        // Walk from the Cauchy point towards the Newton point until the trust radius.
                        double aa = 0, ab = 0, bb = 0;
                        for (int i = 0; i < n; i++)
                        {
                            double c = tau * g[i], d = gn[i] - c;
                            aa += d * d; ab += c * d; bb += c * c;
                        }
                        double beta = (-ab + Math.Sqrt(ab * ab + aa * (radius * radius - bb))) / aa;
                        for (int i = 0; i < n; i++) p[i] = tau * g[i] + beta * (gn[i] - tau * g[i]);
                    }
                }
                double pNorm = 0, xNorm = 0, predicted = 0;
                for (int i = 0; i < n; i++)
                {
                    xt[i] = x[i] + p[i];
                    pNorm += p[i] * p[i]; xNorm += x[i] * x[i];
                    double jp = 0;
                    for (int j = 0; j < n; j++) jp += J[i, j] * p[j];
                    predicted += (f[i] + jp) * (f[i] + jp);
                }
                pNorm = Math.Sqrt(pNorm);
                predicted = s - predicted;
                double st = Evaluate(xt, ft);
                double rho = predicted > 0 ? (s - st) / predicted : -1;
                if (rho < 0.25) radius = 0.25 * pNorm;
                else if (rho > 0.75) radius = Math.Max(radius, 3 * pNorm);
                if (rho > 1e-4 && !double.IsNaN(st))
                {
                    Array.Copy(xt, x, n); Array.Copy(ft, f, n); s = st;
                    recompute = true;
                }
                if (pNorm <= RelativeTolerance * (Math.Sqrt(xNorm) + RelativeTolerance))
                {
                    status = rho > 1e-4 ? AlgorithmStatus.Converged : AlgorithmStatus.RoundOffError;
                    break;
                }
            }
            CurrentPoint = Vector.Create<double>(x);
            SetResultProperties(CurrentPoint, Math.Sqrt(s));
            return CurrentPoint;
        }
    }
}
