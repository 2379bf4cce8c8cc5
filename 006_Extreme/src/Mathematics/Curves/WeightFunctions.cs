using System;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Common weight functions for <see cref="CurveFitter.WeightFunction"/>: each returns the weight of a point (x, y).
    /// </summary>
    public static class WeightFunctions
    {
        public static readonly Func<double, double, double> OneOverX = (x, y) => 1.0 / x;
        public static readonly Func<double, double, double> OneOverY = (x, y) => 1.0 / y;
        public static readonly Func<double, double, double> OneOverXSquared = (x, y) => 1.0 / (x * x);
        public static readonly Func<double, double, double> OneOverYSquared = (x, y) => 1.0 / (y * y);
    }
}
