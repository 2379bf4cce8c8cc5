/*
 * Rewrites an integral over an unbounded interval as one over (0, 1] using x = (1 - t)/t. This
 * maps t = 1 to the finite end and t near 0 to infinity, and dividing by t squared supplies the
 * change-of-variable factor.
 */
using System;
namespace Extreme.Mathematics.Calculus.Integration
{
    internal class EEB
    {
        public EEB() : base()
        { }
        /// <summary>
        /// Folds the whole real line onto (0, 1], so each t samples both x and -x; for example t =
        /// 0.5 gives (f(1) + f(-1)) × 4.
        /// </summary>
        public static System.Func<double, double> O(System.Func<double, double> function) { return delegate(double t) { var x = (1d - t) / t; var sum = function(x) + function(-x); return sum / t / t; }; }
        public static System.Func<double, double> O(System.Func<double, double> function, double upperBound) { return delegate(double t) { var x = upperBound - (1d - t) / t; var value = function(x); return value / t / t; }; }
        public static System.Func<double, double> V(System.Func<double, double> function, double lowerBound) { return delegate(double t) { var x = lowerBound + (1d - t) / t; var value = function(x); return value / t / t; }; }
    }
}
