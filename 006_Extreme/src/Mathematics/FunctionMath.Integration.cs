using System;
using System.Diagnostics.Contracts;
using Extreme.Mathematics.Calculus;

namespace Extreme.Mathematics
{
    public static partial class FunctionMath
    {
        /// <summary>
        /// Creates an <see cref="Func{T1, T2, TResult}"/> that performs
        /// numerical integration over an interval.
        /// </summary>
        /// <param name="integrand"></param>
        /// <returns></returns>
        public static Func<double, double, double> GetIntegrator(this Func<double, double> integrand)
        {
            // One integrator is created per call and captured; every call to the returned delegate
            // reuses it, so its state is shared between those calls.
            AdaptiveIntegrator integrator = new AdaptiveIntegrator();
            // The bounds are passed in the given order, so swapping them goes to the integrator as
            // is.
            return (lb, ub) => integrator.Integrate(integrand, lb, ub);
        }

        /// <summary>
        /// Creates an <see cref="Func{Double, Double}"/> that performs
        /// numerical integration over an interval, starting at a fixed value.
        /// </summary>
        /// <param name="integrand"></param>
        /// <param name="lowerBound"></param>
        /// <returns></returns>
        public static Func<double, double> GetIntegrator(this Func<double, double> integrand, double lowerBound)
        {
            // Shares one captured integrator across all calls of the returned delegate.
            AdaptiveIntegrator integrator = new AdaptiveIntegrator();
            // Only the upper limit varies; lowerBound is fixed when the delegate is created.
            return ub => integrator.Integrate(integrand, lowerBound, ub);
        }

        /// <summary>
        /// Evaluates the exact definite integral of a
        /// one-dimensional function over an interval using
        /// adaptive Gauss-Kronrod integration.
        /// </summary>
        /// <param name="integrand">
        /// A function of one variable that is the integrand of the integral.
        /// </param>
        /// <param name="lowerBound">
        /// The lower limit of integration.
        /// </param>
        /// <param name="upperBound">
        /// The upper limit of integration.
        /// </param>
        /// <returns>
        /// The value of the definite integral of the specified
        /// function over the specified interval.
        /// </returns>
        public static double Integrate(this Func<double, double> integrand, double lowerBound, double upperBound)
        {
            // A fresh integrator per call, so repeated calls share no state.
            AdaptiveIntegrator integrator = new AdaptiveIntegrator();
            return integrator.Integrate(integrand, lowerBound, upperBound);
        }

        /// <summary>
        /// Evaluates the exact definite integral of a
        /// one-dimensional function over an interval using
        /// adaptive Gauss-Kronrod integration.
        /// </summary>
        /// <param name="integrand">
        /// A <see cref="RealFunction"/> delegate that represents
        /// the function to integrate.
        /// </param>
        /// <param name="interval">
        /// The interval over which the integration is performed.
        /// </param>
        /// <returns>
        /// The result of the numerical integration.
        /// </returns>
        public static double Integrate(this Func<double, double> integrand, Interval<double> interval)
        {
            // Unpacks the interval and uses the same one-dimensional integrator.
            return Integrate(integrand, interval.LowerBound, interval.UpperBound);
        }

        /// <summary>
        /// Evaluates the exact definite integral of a function of two variables
        /// over a rectangle.
        /// </summary>
        /// <param name="integrand">
        /// A function of two variables that is the integrand of the integral.
        /// </param>
        /// <param name="xLowerBound">
        /// The lower limit of integration on the x-axis.
        /// </param>
        /// <param name="xUpperBound">
        /// The upper limit of integration on the x-axis.
        /// </param>
        /// <param name="yLowerBound">
        /// The lower limit of integration on the y-axis.
        /// </param>
        /// <param name="yUpperBound">
        /// The upper limit of integration on the y-axis.
        /// </param>
        /// <returns>
        /// The value of the definite integral of the specified
        /// function over the specified rectangle.
        /// </returns>
        public static double Integrate(this Func<double, double, double> integrand,
            double xLowerBound, double xUpperBound, double yLowerBound, double yUpperBound)
        {
            // A fresh two-dimensional integrator per call; x bounds are passed before y bounds.
            AdaptiveIntegrator2D integrator = new AdaptiveIntegrator2D();
            // The integrand receives x as its first argument and y as its second.
            return integrator.Integrate(integrand, xLowerBound, xUpperBound, yLowerBound, yUpperBound);
        }

        /// <summary>
        /// Evaluates the exact definite integral of a function of two variables
        /// over a rectangle.
        /// </summary>
        /// <param name="integrand">
        /// A function of two variables that is the integrand of the integral.
        /// </param>
        /// <param name="xInterval">
        /// The interval of x-values to integrate over.
        /// </param>
        /// <param name="yInterval">
        /// The interval of y-values to integrate over.
        /// </param>
        /// <returns>
        /// The value of the definite integral of the specified
        /// function over the specified rectangle.
        /// </returns>
        public static double Integrate(this Func<double, double, double> integrand, 
            Interval<double> xInterval, Interval<double> yInterval)
        {
            // Unpacks both intervals into the rectangle overload, keeping the x-then-y order.
            return Integrate(integrand,
                xInterval.LowerBound, xInterval.UpperBound,
                yInterval.LowerBound, yInterval.UpperBound);
        }
    }
}
