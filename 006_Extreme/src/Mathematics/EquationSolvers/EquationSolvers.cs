using System;
using Extreme.Mathematics.Algorithms;

namespace Extreme.Mathematics.EquationSolvers
{
    /// <summary>Base class for solvers of equations f(x) = y in one variable.</summary>
    public abstract class EquationSolver : IterativeAlgorithm<double>
    {
        /// <summary>Gets or sets the function whose zero is sought.</summary>
        public Func<double, double> TargetFunction { get; set; }

        /// <summary>Finds a zero of <paramref name="f"/>; sets <c>status</c> and returns the estimate and its error.</summary>
        internal abstract double FindZero(Func<double, double> f, out double error);

        /// <summary>Finds a zero of <see cref="TargetFunction"/>.</summary>
        public double Solve()
        {
            return Run(TargetFunction);
        }

        /// <summary>Finds x for which <see cref="TargetFunction"/>(x) equals <paramref name="rightHandSide"/>.</summary>
        public double Solve(double rightHandSide)
        {
            Func<double, double> f = TargetFunction;
            return rightHandSide == 0 ? Run(f) : Run(x => f(x) - rightHandSide);
        }

        double Run(Func<double, double> f)
        {
            if (f == null) throw new InvalidOperationException("TargetFunction is not set.");
            evaluations = 0;
            iterations = 0;
            status = AlgorithmStatus.Busy;
            double error;
            double x = FindZero(x0 => { IncrementEvaluations(); return f(x0); }, out error);
            SetResultProperties(x, error);
            return x;
        }

        internal bool Close(double dx, double x)
        {
            return Math.Abs(dx) <= AbsoluteTolerance || Math.Abs(dx) <= RelativeTolerance * Math.Abs(x);
        }
    }

    /// <summary>Solver that searches a zero inside an interval where the function changes sign.</summary>
    public abstract class BracketingSolver : EquationSolver
    {
        /// <summary>Gets or sets the lower bound of the interval.</summary>
        public double LowerBound { get; set; }

        /// <summary>Gets or sets the upper bound of the interval.</summary>
        public double UpperBound { get; set; }
    }

    /// <summary>Brent's method: bisection, secant and inverse quadratic interpolation within a bracket.</summary>
    public class DekkerBrentSolver : BracketingSolver
    {
        public DekkerBrentSolver() { }

        public DekkerBrentSolver(Func<double, double> targetFunction, double lowerBound, double upperBound)
        {
            TargetFunction = targetFunction;
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        internal override double FindZero(Func<double, double> f, out double error)
        {
            double a = LowerBound, b = UpperBound, fa = f(a), fb = f(b);
            error = Math.Abs(b - a);
            if (fa == 0) { status = AlgorithmStatus.Converged; error = 0; return a; }
            if (fb == 0) { status = AlgorithmStatus.Converged; error = 0; return b; }
            if (Math.Sign(fa) == Math.Sign(fb)) { status = AlgorithmStatus.NoResult; return double.NaN; }
            double c = a, fc = fa, d = b - a, e = d;
            while (IterationsRemaining > 0)
            {
                iterations++;
                if (Math.Sign(fb) == Math.Sign(fc)) { c = a; fc = fa; d = e = b - a; }
                if (Math.Abs(fc) < Math.Abs(fb)) { a = b; b = c; c = a; fa = fb; fb = fc; fc = fa; }
                double tol = 2 * 2.2204460492503131e-16 * Math.Abs(b) + 0.5 * Math.Max(AbsoluteTolerance, RelativeTolerance * Math.Abs(b));
                double m = 0.5 * (c - b);
                error = Math.Abs(m);
                if (Math.Abs(m) <= tol || fb == 0) { status = AlgorithmStatus.Converged; return b; }
                if (Math.Abs(e) >= tol && Math.Abs(fa) > Math.Abs(fb))
                {
                    double s = fb / fa, p, q;
                    if (a == c) { p = 2 * m * s; q = 1 - s; }
                    else
                    {
                        double qa = fa / fc, r = fb / fc;
                        p = s * (2 * m * qa * (qa - r) - (b - a) * (r - 1));
                        q = (qa - 1) * (r - 1) * (s - 1);
                    }
                    if (p > 0) q = -q; else p = -p;
                    if (2 * p < Math.Min(3 * m * q - Math.Abs(tol * q), Math.Abs(e * q))) { e = d; d = p / q; }
                    else { d = m; e = m; }
                }
                else { d = m; e = m; }
                a = b; fa = fb;
                b += Math.Abs(d) > tol ? d : (m > 0 ? tol : -tol);
                fb = f(b);
                if (double.IsNaN(fb)) { status = AlgorithmStatus.BadFunction; return b; }
            }
            status = AlgorithmStatus.IterationLimitExceeded;
            return b;
        }
    }

    /// <summary>Newton's method, using the derivative of the target function.</summary>
    public class NewtonRaphsonSolver : EquationSolver
    {
        public NewtonRaphsonSolver() { }

        public NewtonRaphsonSolver(Func<double, double> targetFunction, Func<double, double> derivativeOfTargetFunction, double initialGuess)
        {
            TargetFunction = targetFunction;
            DerivativeOfTargetFunction = derivativeOfTargetFunction;
            InitialGuess = initialGuess;
        }

        /// <summary>Gets or sets the derivative of the target function.</summary>
        public Func<double, double> DerivativeOfTargetFunction { get; set; }

        /// <summary>Gets or sets the starting point.</summary>
        public double InitialGuess { get; set; }

        internal override double FindZero(Func<double, double> f, out double error)
        {
            double x = InitialGuess;
            error = double.PositiveInfinity;
            while (IterationsRemaining > 0 && EvaluationsRemaining > 0)
            {
                iterations++;
                double fx = f(x);
                if (fx == 0) { status = AlgorithmStatus.Converged; error = 0; return x; }
                double dfx = DerivativeOfTargetFunction(x);
                if (double.IsNaN(fx) || double.IsNaN(dfx) || dfx == 0) { status = AlgorithmStatus.BadFunction; return x; }
                double dx = fx / dfx;
                x -= dx;
                error = Math.Abs(dx);
                if (Close(dx, x)) { status = AlgorithmStatus.Converged; return x; }
                if (double.IsInfinity(x)) { status = AlgorithmStatus.Divergent; return x; }
            }
            status = IterationsRemaining > 0 ? AlgorithmStatus.EvaluationLimitExceeded : AlgorithmStatus.IterationLimitExceeded;
            return x;
        }
    }
}
