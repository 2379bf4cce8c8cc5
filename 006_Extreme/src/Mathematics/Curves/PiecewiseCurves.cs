using System;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// The curve through a set of points joined by straight lines; beyond the first and last points it continues
    /// the first and last lines.
    /// </summary>
    public class PiecewiseLinearCurve : PiecewiseCurve
    {
        public PiecewiseLinearCurve(double[] xValues, double[] yValues) : base(xValues, yValues) { }

        /// <summary>The line through the points of the interval that holds <paramref name="x"/> (or the nearest one).</summary>
        void Segment(double x, out double x0, out double y0, out double slope)
        {
            int n = NumberOfIntervals, i = Math.Max(0, Math.Min(IndexOf(x), n - 1));
            x0 = Parameters[i];
            y0 = Parameters[n + 1 + i];
            slope = (Parameters[n + 2 + i] - y0) / (Parameters[i + 1] - x0);
        }

        public override double ValueAt(double x)
        {
            Segment(x, out double x0, out double y0, out double slope);
            return y0 + slope * (x - x0);
        }

        public override double SlopeAt(double x)
        {
            Segment(x, out _, out _, out double slope);
            return slope;
        }
    }

    /// <summary>
    /// The step function that takes the value of each point from that point up to the next; before the first
    /// point it has the first value.
    /// </summary>
    public class PiecewiseConstantCurve : PiecewiseCurve
    {
        public PiecewiseConstantCurve(double[] xValues, double[] yValues) : base(xValues, yValues) { }

        public override double ValueAt(double x)
        {
            int n = NumberOfIntervals;
            return Parameters[n + 1 + Math.Max(0, Math.Min(IndexOf(x), n))];
        }

        public override double SlopeAt(double x) { return 0; }
    }
}
