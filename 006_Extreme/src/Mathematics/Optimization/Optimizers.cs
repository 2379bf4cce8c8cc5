using System;
using Extreme.Mathematics.Algorithms;

namespace Extreme.Mathematics.Algorithms
{
    /// <summary>A test that decides whether an iterative algorithm has converged, on an error of type <typeparamref name="T"/>.</summary>
    public abstract partial class ConvergenceTest<T>
    {
        /// <summary>Gets or sets the tolerance.</summary>
        public T Tolerance { get; set; }

        /// <summary>Gets the error measured by the last test.</summary>
        public T Error { get; protected set; }

        /// <summary>Runs the test and returns the resulting status.</summary>
        public abstract AlgorithmStatus TestConvergence();
    }
}

namespace Extreme.Mathematics.Optimization
{
    /// <summary>The outcome of an optimization: the point, the optimal value and the status.</summary>
    public class OptimizationSolutionReport : SolutionReport<Vector<double>, double>
    {
        public OptimizationSolutionReport() { }

        /// <summary>Gets the value of the objective function at the solution.</summary>
        public double OptimalValue { get; internal set; }

        /// <summary>Gets the status of the optimization model.</summary>
        public OptimizationModelStatus ModelStatus { get; internal set; }
    }

    /// <summary>Base class for finding an extremum of a function of one variable.</summary>
    public abstract class OneDimensionalOptimizer : IterativeAlgorithm<double>
    {
        /// <summary>Three points a &lt; b &lt; c (or c &lt; b &lt; a) with f(b) below f(a) and f(c), in minimization terms.</summary>
        internal double a, b, c;
        internal bool hasBracket;

        protected OneDimensionalOptimizer() : this(ExtremumType.Minimum) { }

        protected OneDimensionalOptimizer(ExtremumType extremumType) { ExtremumType = extremumType; }

        public ExtremumType ExtremumType { get; set; }

        public Func<double, double> ObjectiveFunction { get; set; }

        public Func<double, double> DerivativeOfObjectiveFunction { get; set; }

        /// <summary>The bracket of an optimizer that runs step by step: it holds the extremum when the run ends.</summary>
        internal Bracket Bracket { get; } = new Bracket();

        /// <summary>Gets the point of the extremum found last.</summary>
        public double Extremum { get; private set; }

        /// <summary>Gets the value of the objective function at <see cref="Extremum"/>.</summary>
        public double ValueAtExtremum { get; private set; }

        /// <summary>Gets the report of the last run.</summary>
        public SolutionReport<double, double> SolutionReport { get; private set; }

        /// <summary>The objective as a function to minimize.</summary>
        internal double F(double x)
        {
            IncrementEvaluations();
            double y = ObjectiveFunction(x);
            return ExtremumType == ExtremumType.Minimum ? y : -y;
        }

        /// <summary>Searches a bracket inside [lowerBound, upperBound] by sampling.</summary>
        public void FindBracket(double lowerBound, double upperBound)
        {
            const int n = 20;
            int best = 0;
            double bestValue = double.PositiveInfinity;
            for (int i = 0; i <= n; i++)
            {
                double v = F(lowerBound + (upperBound - lowerBound) * i / n);
                if (v < bestValue) { bestValue = v; best = i; }
            }
            double h = (upperBound - lowerBound) / n;
            a = lowerBound + Math.Max(0, best - 1) * h;
            c = lowerBound + Math.Min(n, best + 1) * h;
            b = lowerBound + best * h;
            hasBracket = true;
        }

        /// <summary>Searches a bracket downhill from <paramref name="initialGuess"/>.</summary>
        public void FindBracket(double initialGuess)
        {
            double x0 = initialGuess, x1 = initialGuess + Math.Max(1e-3, 1e-2 * Math.Abs(initialGuess));
            double f0 = F(x0), f1 = F(x1);
            if (f1 > f0) { double t = x0; x0 = x1; x1 = t; t = f0; f0 = f1; f1 = t; }
            double x2 = x1 + 1.618034 * (x1 - x0), f2 = F(x2);
            for (int k = 0; k < 100 && f2 < f1; k++)
            {
                x0 = x1; f0 = f1; x1 = x2; f1 = f2;
                x2 = x1 + 1.618034 * (x1 - x0); f2 = F(x2);
            }
            a = x0; b = x1; c = x2;
            hasBracket = true;
        }

        /// <summary>Gets the value of the objective function at x.</summary>
        protected double Evaluate(double x)
        {
            IncrementEvaluations();
            return ObjectiveFunction(x);
        }

        /// <summary>Gets the derivative of the objective function at x.</summary>
        protected double EvaluateDerivative(double x)
        {
            IncrementEvaluations();
            return DerivativeOfObjectiveFunction(x);
        }

        /// <summary>Prepares a run of an optimizer that runs step by step.</summary>
        protected virtual void OnInit() { }

        /// <summary>Takes one step of an optimizer that runs step by step.</summary>
        protected virtual void Iterate() { }

        /// <summary>The status after a step: converged once the bracket is narrower than the tolerance.</summary>
        protected virtual AlgorithmStatus TestConvergence()
        {
            double width = Math.Abs(Bracket.UpperBound - Bracket.LowerBound);
            return width <= RelativeTolerance * Math.Abs(Bracket.Extremum) + AbsoluteTolerance ? AlgorithmStatus.Converged : AlgorithmStatus.Busy;
        }

        /// <summary>Gets whether the run starts from a bracket (one is searched when none was given).</summary>
        internal virtual bool NeedsBracket { get { return false; } }

        /// <summary>Finds the extremum inside the current bracket.</summary>
        public double FindExtremum()
        {
            if (!hasBracket && NeedsBracket) FindBracket(0.0);
            evaluations = 0; iterations = 0;
            double fx;
            double x = Minimize(out fx);
            Extremum = x;
            ValueAtExtremum = ExtremumType == ExtremumType.Minimum ? fx : -fx;
            SetResultProperties(x, Math.Abs(c - a));
            SolutionReport = new SolutionReport<double, double>(x, Math.Abs(c - a), status, iterations);
            return x;
        }

        /// <summary>Runs <see cref="OnInit"/>, then <see cref="Iterate"/> until <see cref="TestConvergence"/> ends the run; the result is the bracket's extremum.</summary>
        internal virtual double Minimize(out double fx)
        {
            OnInit();
            while ((status = TestConvergence()) == AlgorithmStatus.Busy)
            {
                if (IterationsRemaining <= 0) { status = AlgorithmStatus.IterationLimitExceeded; break; }
                if (EvaluationsRemaining <= 0) { status = AlgorithmStatus.EvaluationLimitExceeded; break; }
                Iterate();
                iterations++;
            }
            fx = ExtremumType == ExtremumType.Minimum ? Bracket.ValueAtExtremum : -Bracket.ValueAtExtremum;
            return Bracket.Extremum;
        }
    }

    /// <summary>Brent's method: golden-section search with parabolic interpolation.</summary>
    public class BrentOptimizer : OneDimensionalOptimizer
    {
        public BrentOptimizer(ExtremumType extremumType) : base(extremumType) { }

        internal override bool NeedsBracket { get { return true; } }

        internal override double Minimize(out double fx)
        {
            const double golden = 0.3819660112501051;
            double lo = Math.Min(a, c), hi = Math.Max(a, c), x = b, w = b, v = b, d = 0, e = 0;
            fx = F(x);
            double fw = fx, fv = fx;
            status = AlgorithmStatus.IterationLimitExceeded;
            while (IterationsRemaining > 0)
            {
                iterations++;
                double m = 0.5 * (lo + hi), tol = RelativeTolerance * Math.Abs(x) + AbsoluteTolerance, t2 = 2 * tol;
                if (Math.Abs(x - m) <= t2 - 0.5 * (hi - lo)) { status = AlgorithmStatus.Converged; break; }
                bool golde = true;
                if (Math.Abs(e) > tol)
                {
                    double r = (x - w) * (fx - fv), q = (x - v) * (fx - fw), p = (x - v) * q - (x - w) * r;
                    q = 2 * (q - r);
                    if (q > 0) p = -p; else q = -q;
                    if (Math.Abs(p) < Math.Abs(0.5 * q * e) && p > q * (lo - x) && p < q * (hi - x))
                    {
                        e = d; d = p / q; golde = false;
                        double u0 = x + d;
                        if (u0 - lo < t2 || hi - u0 < t2) d = x < m ? tol : -tol;
                    }
                }
                if (golde) { e = (x < m ? hi : lo) - x; d = golden * e; }
                double u = x + (Math.Abs(d) >= tol ? d : (d > 0 ? tol : -tol)), fu = F(u);
                if (fu <= fx)
                {
                    if (u < x) hi = x; else lo = x;
                    v = w; fv = fw; w = x; fw = fx; x = u; fx = fu;
                }
                else
                {
                    if (u < x) lo = u; else hi = u;
                    if (fu <= fw || w == x) { v = w; fv = fw; w = u; fw = fu; }
                    else if (fu <= fv || v == x || v == w) { v = u; fv = fu; }
                }
            }
            a = lo; c = hi;
            return x;
        }
    }

    /// <summary>Brent's method that also uses the derivative of the objective function to choose the side to search.</summary>
    public class BrentDerivativeOptimizer : BrentOptimizer
    {
        public BrentDerivativeOptimizer(ExtremumType extremumType) : base(extremumType) { }

        internal override double Minimize(out double fx)
        {
            // Bisection on the sign of the derivative inside the bracket, then Brent's polish.
            double lo = Math.Min(a, c), hi = Math.Max(a, c);
            double s = ExtremumType == ExtremumType.Minimum ? 1 : -1;
            for (int i = 0; i < 60 && hi - lo > RelativeTolerance * Math.Abs(b) + AbsoluteTolerance; i++)
            {
                double m = 0.5 * (lo + hi);
                if (s * DerivativeOfObjectiveFunction(m) > 0) hi = m; else lo = m;
            }
            a = lo; c = hi; b = 0.5 * (lo + hi);
            return base.Minimize(out fx);
        }
    }

    /// <summary>Base class for finding an extremum of a function of several variables.</summary>
    public abstract class MultidimensionalOptimizer : IterativeAlgorithm<Vector<double>>
    {
        public ExtremumType ExtremumType { get; set; }

        public Func<Vector<double>, double> ObjectiveFunction { get; set; }

        /// <summary>Gets or sets the function that fills its second argument with the gradient and returns it.</summary>
        public Func<Vector<double>, Vector<double>, Vector<double>> FastGradientFunction { get; set; }

        /// <summary>Sets the objective function as an expression; its gradient is derived symbolically.</summary>
        public System.Linq.Expressions.Expression<Func<Vector<double>, double>> SymbolicObjectiveFunction
        {
            set
            {
                ObjectiveFunction = value.Compile();
                FastGradientFunction = Extreme.Mathematics.SymbolicMath.GetGradient(value);
            }
        }

        public Vector<double> InitialGuess { get; set; }

        public Vector<double> Extremum { get; private set; }

        public double ValueAtExtremum { get; private set; }

        public OptimizationSolutionReport SolutionReport { get; private set; }

        internal double F(double[] x)
        {
            IncrementEvaluations();
            double y = ObjectiveFunction(Vector.Create<double>(x));
            return ExtremumType == ExtremumType.Minimum ? y : -y;
        }

        /// <summary>Runs the algorithm from <see cref="InitialGuess"/>.</summary>
        public Vector<double> FindExtremum()
        {
            evaluations = 0; iterations = 0;
            double fx;
            double[] x = Minimize(InitialGuess.ToArray(), out fx);
            Extremum = Vector.Create<double>(x);
            ValueAtExtremum = ExtremumType == ExtremumType.Minimum ? fx : -fx;
            SetResultProperties(Extremum, 0.0);
            SolutionReport = new OptimizationSolutionReport
            {
                Result = Extremum, Status = status, OptimalValue = ValueAtExtremum, IterationsNeeded = iterations, EvaluationsNeeded = evaluations,
                ModelStatus = status == AlgorithmStatus.Converged ? OptimizationModelStatus.Optimal : OptimizationModelStatus.Unknown
            };
            return Extremum;
        }

        internal abstract double[] Minimize(double[] x, out double fx);

        /// <summary>Minimizes along x + t d by Brent's method; returns the new point's value and moves x.</summary>
        internal double LineMinimize(double[] x, double[] d, double fx)
        {
            var line = new BrentOptimizer(ExtremumType.Minimum) { RelativeTolerance = 1e-6, AbsoluteTolerance = 1e-10 };
            double[] y = new double[x.Length];
            line.ObjectiveFunction = t =>
            {
                for (int i = 0; i < x.Length; i++) y[i] = x[i] + t * d[i];
                return F(y);
            };
            line.FindBracket(0.0);
            double t0 = line.FindExtremum();
            double ft = line.ValueAtExtremum;
            if (!(ft < fx)) return fx;
            for (int i = 0; i < x.Length; i++) x[i] += t0 * d[i];
            return ft;
        }
    }

    /// <summary>Quasi-Newton (BFGS) method with line searches, using the gradient.</summary>
    public class QuasiNewtonOptimizer : MultidimensionalOptimizer
    {
        double[] Gradient(double[] x)
        {
            var g = FastGradientFunction(Vector.Create<double>(x), Vector.Create<double>(x.Length));
            double s = ExtremumType == ExtremumType.Minimum ? 1 : -1;
            var r = new double[x.Length];
            for (int i = 0; i < r.Length; i++) r[i] = s * g[i];
            return r;
        }

        internal override double[] Minimize(double[] x, out double fx)
        {
            int n = x.Length;
            double[,] H = new double[n, n];
            for (int i = 0; i < n; i++) H[i, i] = 1;
            fx = F(x);
            double[] g = Gradient(x), d = new double[n], xOld = new double[n];
            status = AlgorithmStatus.IterationLimitExceeded;
            while (IterationsRemaining > 0)
            {
                iterations++;
                double gmax = 0;
                for (int i = 0; i < n; i++) gmax = Math.Max(gmax, Math.Abs(g[i]));
                if (gmax <= AbsoluteTolerance) { status = AlgorithmStatus.Converged; break; }
                for (int i = 0; i < n; i++)
                {
                    double t = 0;
                    for (int j = 0; j < n; j++) t -= H[i, j] * g[j];
                    d[i] = t;
                }
                Array.Copy(x, xOld, n);
                double fNew = LineMinimize(x, d, fx);
                if (fNew >= fx)
                {
                    status = Math.Abs(fx) <= RelativeTolerance ? AlgorithmStatus.Converged : AlgorithmStatus.RoundOffError;
                    if (gmax <= 1e-5 * Math.Max(1, Math.Abs(fx))) status = AlgorithmStatus.Converged;
                    break;
                }
                double change = fx - fNew;
                fx = fNew;
                double[] gNew = Gradient(x), s = new double[n], y = new double[n];
                double sy = 0;
                for (int i = 0; i < n; i++) { s[i] = x[i] - xOld[i]; y[i] = gNew[i] - g[i]; sy += s[i] * y[i]; }
                g = gNew;
                if (change <= RelativeTolerance * (Math.Abs(fx) + RelativeTolerance)) { status = AlgorithmStatus.Converged; break; }
                if (sy <= 0) continue;
                double[] hy = new double[n];
                double yhy = 0;
                for (int i = 0; i < n; i++)
                {
                    double t = 0;
                    for (int j = 0; j < n; j++) t += H[i, j] * y[j];
                    hy[i] = t; yhy += y[i] * t;
                }
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < n; j++)
                        H[i, j] += ((sy + yhy) * s[i] * s[j] / sy - hy[i] * s[j] - s[i] * hy[j]) / sy;
            }
            return x;
        }
    }

    /// <summary>Powell's direction-set method: line searches along a set of directions, without derivatives.</summary>
    public class PowellOptimizer : MultidimensionalOptimizer
    {
        internal override double[] Minimize(double[] x, out double fx)
        {
            int n = x.Length;
            var dirs = new double[n][];
            for (int i = 0; i < n; i++) { dirs[i] = new double[n]; dirs[i][i] = 1; }
            fx = F(x);
            status = AlgorithmStatus.IterationLimitExceeded;
            double[] start = new double[n], d = new double[n];
            while (IterationsRemaining > 0)
            {
                iterations++;
                Array.Copy(x, start, n);
                double f0 = fx, biggest = 0;
                int ibig = 0;
                for (int i = 0; i < n; i++)
                {
                    double before = fx;
                    fx = LineMinimize(x, dirs[i], fx);
                    if (before - fx > biggest) { biggest = before - fx; ibig = i; }
                }
                if (2 * (f0 - fx) <= RelativeTolerance * (Math.Abs(f0) + Math.Abs(fx)) + 1e-300) { status = AlgorithmStatus.Converged; break; }
                for (int i = 0; i < n; i++) d[i] = x[i] - start[i];
                double fNew = LineMinimize(x, d, fx);
                if (fNew < fx)
                {
                    fx = fNew;
                    dirs[ibig] = dirs[n - 1];
                    dirs[n - 1] = (double[])d.Clone();
                }
            }
            return x;
        }
    }
}
