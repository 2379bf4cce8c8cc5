using System;
using System.Collections.Generic;
using Extreme.Mathematics.Algorithms;

namespace Extreme.Mathematics.Calculus
{
    /// <summary>Base class for numerical integrators of a function of one variable over an interval.</summary>
    public abstract class NumericalIntegrator : IterativeAlgorithm<double>
    {
        /// <summary>Gets or sets the function to integrate.</summary>
        public RealFunction Integrand { get; set; }

        /// <summary>Gets or sets the lower bound of the integration interval.</summary>
        public double LowerBound { get; set; }

        /// <summary>Gets or sets the upper bound of the integration interval.</summary>
        public double UpperBound { get; set; }

        /// <summary>Gets the number of points of the basic integration rule.</summary>
        public abstract int Order { get; }

        /// <summary>Integrates <see cref="Integrand"/> from <see cref="LowerBound"/> to <see cref="UpperBound"/>.</summary>
        public abstract double Integrate();

        /// <summary>Integrates <see cref="Integrand"/> over the interval given.</summary>
        public double Integrate(double lowerBound, double upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
            return Integrate();
        }

        /// <summary>Integrates <paramref name="integrand"/> over the interval given.</summary>
        public double Integrate(Func<double, double> integrand, double lowerBound, double upperBound)
        {
            Integrand = new RealFunction(integrand);
            return Integrate(lowerBound, upperBound);
        }
    }

    /// <summary>
    /// Adaptive Gauss–Kronrod integration: the subinterval with the largest error estimate is bisected until
    /// the total error meets the tolerance. Infinite bounds are mapped onto a finite interval.
    /// </summary>
    public class AdaptiveIntegrator : NumericalIntegrator
    {
        readonly GaussKronrodIntegrator15 rule = new GaussKronrodIntegrator15();

        /// <inheritdoc/>
        public override int Order { get { return rule.Order; } }

        /// <inheritdoc/>
        public override double Integrate()
        {
            RealFunction f = Integrand;
            double a = LowerBound, b = UpperBound, sign = 1;
            if (a == b) { status = AlgorithmStatus.Converged; SetResultProperties(0.0, 0.0); return 0.0; }
            if (a > b) { double t = a; a = b; b = t; sign = -1; }
            RealFunction g = f;
            if (double.IsNegativeInfinity(a) && double.IsPositiveInfinity(b))
            {
                g = t => { double u = 1 - t * t; return f(t / u) * (1 + t * t) / (u * u); };
                a = -1; b = 1;
            }
            else if (double.IsPositiveInfinity(b))
            {
                double a0 = a;
                g = t => { double u = 1 - t; return f(a0 + t / u) / (u * u); };
                a = 0; b = 1;
            }
            else if (double.IsNegativeInfinity(a))
            {
                double b0 = b;
                g = t => { double u = 1 - t; return f(b0 - t / u) / (u * u); };
                a = 0; b = 1;
            }
            rule.Integrand = g;
            evaluations = 0;
            iterations = 0;
            var intervals = new List<double[]>();
            double total = 0, error = 0;
            Add(intervals, a, b, ref total, ref error);
            status = AlgorithmStatus.IterationLimitExceeded;
            while (IterationsRemaining > 0)
            {
                iterations++;
                if (error <= Math.Max(AbsoluteTolerance, RelativeTolerance * Math.Abs(total)))
                {
                    status = AlgorithmStatus.Converged;
                    break;
                }
                int worst = 0;
                for (int i = 1; i < intervals.Count; i++)
                    if (intervals[i][3] > intervals[worst][3]) worst = i;
                double[] w = intervals[worst];
                double mid = 0.5 * (w[0] + w[1]);
                if (mid <= w[0] || mid >= w[1])
                {
                    status = AlgorithmStatus.RoundOffError;
                    break;
                }
                intervals.RemoveAt(worst);
                total -= w[2]; error -= w[3];
                Add(intervals, w[0], mid, ref total, ref error);
                Add(intervals, mid, w[1], ref total, ref error);
            }
            total = 0; error = 0;
            foreach (var w in intervals) { total += w[2]; error += w[3]; }
            SetResultProperties(sign * total, error);
            return sign * total;
        }

        void Add(List<double[]> intervals, double a, double b, ref double total, ref double error)
        {
            double v = rule.Integrate(a, b);
            IncrementEvaluations(rule.Order);
            double e = rule.EstimatedError;
            intervals.Add(new[] { a, b, v, e });
            total += v;
            error += e;
        }
    }
}

namespace Extreme.Mathematics
{
    // Also declared in Mathematics/DelegateDefinitions.cs, which stays out with the old API generation
    // (its other delegates take the non-generic Vector); drop this one when that file comes in.
    /// <summary>A real function of one real variable.</summary>
    public delegate double RealFunction(double x);
}

namespace Extreme.Mathematics.Calculus
{
    /// <summary>Integrates a function of two variables over a rectangle by repeated adaptive integration.</summary>
    public class AdaptiveIntegrator2D
    {
        /// <summary>Integrates <paramref name="integrand"/>(x, y) over [xLowerBound, xUpperBound] × [yLowerBound, yUpperBound].</summary>
        public double Integrate(Func<double, double, double> integrand,
            double xLowerBound, double xUpperBound, double yLowerBound, double yUpperBound)
        {
            var outer = new AdaptiveIntegrator();
            return outer.Integrate(x => new AdaptiveIntegrator().Integrate(y => integrand(x, y), yLowerBound, yUpperBound),
                xLowerBound, xUpperBound);
        }
    }
}
