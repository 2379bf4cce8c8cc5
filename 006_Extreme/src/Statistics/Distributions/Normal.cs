using System;

namespace Extreme.Statistics.Distributions
{
    /// <summary>The standard normal density the regression models use.</summary>
    internal static class Normal
    {
        internal static double StandardPDF(double x) { return Math.Exp(-0.5 * x * x) / Math.Sqrt(2 * Math.PI); }
    }
}
