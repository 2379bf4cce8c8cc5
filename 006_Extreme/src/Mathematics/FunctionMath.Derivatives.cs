using System;
using Extreme.Mathematics.Calculus;

namespace Extreme.Mathematics
{
    public static partial class FunctionMath
    {
        #region One-dimensional derivatives
        /// <summary>
        /// Creates an <see cref="RealFunction"/> delegate to the 
        /// numerical derivative operator for the specified target function.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <returns>
        /// The <see cref="RealFunction"/> delegate to the derivative operator.
        /// </returns>
        /// <remarks>
        /// <para>
        /// Evaluating the returned delegate with a real number will compute
        /// the value of the numerical derivative of the target function at
        /// that number.
        /// </para>
        /// <para>
        /// The order of evaluation of the derivative operator delegate is
        /// fixed at 8.
        /// </para>
        /// <para>
        /// The value of the returned derivative operator is not defined
        /// if the value of the target function or its derivative are not
        /// defined. For example, the derivative of a function like Sqrt at 0 or the
        /// CauchyDistribution.GetCumulativeProbability function is
        /// undefined.</para>
        /// </remarks>
        public static Func<double, double> GetNumericalDifferentiator(this Func<double, double> targetFunction)
        {
            // Checked when the delegate is created rather than on each call.
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            // Each call runs the central, forward, backward fallback chain of Derivative at that
            // point.
            return x => targetFunction.Derivative(x);
        }

        /// <summary>
        /// Creates an <see cref="RealFunction"/> delegate to the 
        /// numerical forward derivative operator for the specified target function.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <returns>
        /// The <see cref="RealFunction"/> delegate to the derivative operator.
        /// </returns>
        /// <remarks>
        /// <para>
        /// Evaluating the returned delegate with a real number will compute
        /// the value of the derivative of the target function at
        /// that number, using forward differences. This is sometimes called the
        /// Newton difference method.
        /// </para>
        /// <para>
        /// The value of the returned derivative operator is not defined
        /// if the value of the target function or its derivative are not
        /// defined. For example, the derivative of a function like Sqrt at 0 or the
        /// CauchyDistribution.GetCumulativeProbability function is
        /// undefined.</para>
        /// </remarks>
        public static Func<double, double> GetForwardDifferentiator(this Func<double, double> targetFunction)
        {
            #region Preconditions
            // Validated once, when the delegate is created.
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            #endregion

            // Each evaluation costs four calls of the target function.
            return x => targetFunction.ForwardDerivative(x);
        }

        /// <summary>
        /// Creates an <see cref="RealFunction"/> delegate to the 
        /// numerical derivative operator for the specified target function.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <returns>
        /// The <see cref="RealFunction"/> delegate to the derivative operator.
        /// </returns>
        /// <remarks>
        /// <para>
        /// Evaluating the returned delegate with a real number will compute
        /// the value of the derivative of the target function at
        /// that number, using backward differences.
        /// </para>
        /// <para>
        /// The value of the returned derivative operator is not defined
        /// if the value of the target function or its derivative are not
        /// defined. For example, the derivative of a function like Sqrt at 0 or the
        /// CauchyDistribution.GetCumulativeProbability function is
        /// undefined.</para>
        /// </remarks>
        public static Func<double, double> GetBackwardDifferentiator(this Func<double, double> targetFunction)
        {
            #region Preconditions
            // Validated once, when the delegate is created.
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            #endregion

            // Each evaluation costs four calls of the target function, all at points no greater
            // than x.
            return x => targetFunction.BackwardDerivative(x);
        }

        /// <summary>
        /// Computes the value of the derivative of the specified function
        /// at the specified point using central differences.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <returns>
        /// The value of the derivative of the specified function at
        /// the specified point using central differences.
        /// </returns>
        public static double CentralDerivative(this Func<double, double> targetFunction, double x)
        {
            #region Preconditions
            // The error estimate is computed and discarded.
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            #endregion

            // Receives the error estimate, which is not returned to the caller.
            double error;
            // Uses six evaluations of the target function.
            return targetFunction.CentralDerivative(x, out error);
        }

        /// <summary>
        /// Computes the value of the derivative of the specified function
        /// at the specified point using the specific <see cref="DifferencesDirection"/>
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <param name="direction">The direction in which to calculate the derivative.</param>
        /// <returns>
        /// The value of the derivative of the specified function at
        /// the specified point using the specified direction.
        /// </returns>
        public static double Derivative(this Func<double, double> targetFunction, double x, DifferencesDirection direction)
        {
            #region Preconditions

            // Checked before the direction is examined, so a null function fails even for an
            // invalid direction.
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");

                    #endregion

            // Any value outside the three named directions throws instead of choosing a default.
            switch (direction)
            {
                // Backward samples only at points below x, for use at an upper domain boundary.
                case DifferencesDirection.Backward:
                    return targetFunction.BackwardDerivative(x);
                // Forward samples only at points above x, for use at a lower domain boundary.
                case DifferencesDirection.Forward:
                    return targetFunction.ForwardDerivative(x);
                // Central samples on both sides of x.
                case DifferencesDirection.Central:
                    return targetFunction.CentralDerivative(x);
                default:
                    // Reached for undefined enum values, since any integer can be cast to the
                    // enum.
                    throw new ArgumentOutOfRangeException("direction");
            }
        }
        /// <summary>
        /// Calculates the derivative of the specified function
        /// at the specified point using the specific <see cref="DifferencesDirection"/>
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <param name="direction">The direction in which to calculate the derivative.</param>
        /// <param name="evaluationsNeeded">Will be set to the number of evaluations
        /// needed to achieve that acurracy.</param>
        /// <returns>
        /// The value of the derivative of the specified function at
        /// the specified point using the specified direction.
        /// </returns>
        public static double Derivative(this Func<double, double> targetFunction, double x, DifferencesDirection direction, out int evaluationsNeeded)
        {
            #region Preconditions

            // Checked before the direction switch.
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");

            #endregion
            // Receives the error estimate, which this overload does not return.
            double error;
            // evaluationsNeeded is assigned by every branch that returns; the default branch
            // throws, so it needs no value there.
            switch (direction)
            {
                case DifferencesDirection.Backward:
                    return targetFunction.BackwardDerivative(x, out error, out evaluationsNeeded);
                case DifferencesDirection.Forward:
                    return targetFunction.ForwardDerivative(x, out error, out evaluationsNeeded);
                case DifferencesDirection.Central:
                    return targetFunction.CentralDerivative(x, out error, out evaluationsNeeded);
                default:
                    throw new ArgumentOutOfRangeException("direction");
            }
        }

        /// <summary>
        /// Computes the derivative of the function at the specified point,
        /// using a backwards method.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <returns>
        /// The value of the derivative of the specified function at the
        /// the specified point, using backwards differences.
        /// </returns>
        public static double BackwardDerivative(this Func<double, double> targetFunction, double x)
        {
            // Only this shorter overload checks for null here; the longer overload it calls checks
            // again.
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            // Receives the error estimate, which is discarded.
            double estimatedError;
            return targetFunction.BackwardDerivative(x, out estimatedError);
        }

        /// <summary>
        /// Computes the derivative of the function at the specified point,
        /// using a backwards method, and also returns an estimate of the error.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <param name="estimatedError">Will be set to the estimated error.</param>
        /// <returns>
        /// The value of the derivative of the specified function at the
        /// the specified point, using backwards differences.
        /// </returns>
        public static double BackwardDerivative(this Func<double, double> targetFunction, double x, out double estimatedError)
        {
            // Receives the evaluation count, which is discarded.
            int evaluationsNeeded;
            return targetFunction.BackwardDerivative(x, out estimatedError, out evaluationsNeeded);
        }

        /// <summary>
        /// Computes the derivative of the function at the specified point,
        /// using a backwards method, and also returns an estimate of the error.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <param name="estimatedError">Will be set to the estimated error.</param>
        /// <param name="evaluationsNeeded">Will be set to the number of evaluations
        /// needed to achieve that acurracy.</param>
        /// <returns>
        /// The value of the derivative of the specified function at the
        /// the specified point, using backwards differences.
        /// </returns>
        public static double BackwardDerivative(this Func<double, double> targetFunction, double x, out double estimatedError,
            out int evaluationsNeeded)
        {
            // Set first so the out parameter has a value even if the null check below throws.
            evaluationsNeeded = 0;
            #region Preconditions
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            #endregion

            // i indexes the sample points; j is the divided-difference order.
            int i, j;
            // This is the square root of double machine epsilon, 2^-26; the probe spacing is set
            // this small so the samples stay close to x.
            double h = 1.4901161193847656e-8; // SqrtMachEp
            double derivative;

            // Three probes at x - 2h, x - h and x, all on the backward side.
            double[] x1 = new double[3];
            double[] results = new double[3];

            // Every probe is at or below x, so the function is never evaluated above x.
            for (i = 0; i < 3; i++)
            {
                // Example: with i = 0, 1, 2 the offsets are -2h, -h and 0.
                x1[i] = x + (i - 2) * h;
                // Each probe costs one function call; all are counted.
                results[i] = targetFunction(x1[i]);
                evaluationsNeeded += 1;
            }
            // results[2] is f(x) itself; it is kept before the table below overwrites results.
            double f0 = results[2];
            // Divided differences are built in place in results; j = 3 gives an empty inner loop,
            // so only orders 1 and 2 are formed.
            for (j = 1; j < 4; j++)
            {
                // The inner bound shrinks with j, so each pass leaves one fewer valid entry at the
                // front.
                for (i = 0; i < 3 - j; i++)
                {
                    // Entries at and beyond 3 - j keep values from earlier passes and are still
                    // read by the sum below.
                    results[i] = (results[i + 1] - results[i]) / (x1[i + j] - x1[i]);
                }
            }
            // This sum of mixed-order table entries sets the size of the final step.
            derivative = Math.Abs(results[0] + results[1] + results[2]);
            // A floor of 1.49e-6 (the square root of 1.49e-8) keeps the step formula below from
            // dividing by zero or by a tiny curvature.
            if (derivative < 1.4901161193847656e-6)
            { // Sqrt(SqrtMachEp)
                derivative = 1.4901161193847656e-6;
            }
            // Example: derivative 1 gives h = sqrt(1.49e-8 / 2) ≈ 8.6e-5, later capped.
            h = Math.Sqrt(1.4901161193847656e-8 / (2.0 * derivative));
            // Caps the step at 1.49e-6, so the final step is never larger than that.
            if (h > 1.4901161193847656e-6)
            {
                h = 1.4901161193847656e-6;
            }
            // Error bound for a first-order difference, proportional to h; with h at the cap and
            // derivative 1 it is about 1.5e-5.
            estimatedError = Math.Abs(10.0 * derivative * h);
            // Counts the one extra call made in the return statement.
            evaluationsNeeded += 1;
            // Reuses f0 so only x - h needs a new evaluation; the result is a first-order backward
            // difference.
            return (f0 - targetFunction(x - h)) / h;
        }

        /// <summary>
        /// Computes the derivative of the function at the specified point,
        /// using a forward method.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <returns>
        /// The value of the derivative of the specified function at the
        /// the specified point, using forward differences.
        /// </returns>
        public static double ForwardDerivative(this Func<double, double> targetFunction, double x)
        {
            // Checked here as well as in the overload that does the work.
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            // Receives the error estimate, which is discarded.
            double estimatedError;
            return targetFunction.ForwardDerivative(x, out estimatedError);
        }

        /// <summary>
        /// Computes the derivative of the function at the specified point,
        /// using a forward method, and also returns an estimate of the error.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <param name="estimatedError">Will be set to the estimated error.</param>
        /// <returns>
        /// The value of the derivative of the specified function at the
        /// the specified point, using forward differences.
        /// </returns>
        public static double ForwardDerivative(this Func<double, double> targetFunction, double x, out double estimatedError)
        {
            // Receives the evaluation count, which is discarded.
            int evaluationsNeeded;
            return targetFunction.ForwardDerivative(x, out estimatedError, out evaluationsNeeded);
        }

        /// <summary>
        /// Computes the derivative of the function at the specified point,
        /// using a forward method, and also returns an estimate of the error.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <param name="estimatedError">Will be set to the estimated error.</param>
        /// <param name="evaluationsNeeded">Will be set to the number of evaluations
        /// needed to achieve that acurracy.</param>
        /// <returns>
        /// The value of the derivative of the specified function at the
        /// the specified point, using forward differences.
        /// </returns>
        public static double ForwardDerivative(this Func<double, double> targetFunction, double x, out double estimatedError,
            out int evaluationsNeeded)
        {
            // Assigned before the null check so the out parameter is set on every path.
            evaluationsNeeded = 0;
            #region Preconditions
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            #endregion

            // i indexes the probes and j the divided-difference order.
            int i, j;
            // Initial spacing of 2^-26, the square root of double machine epsilon.
            double h = 1.4901161193847656e-8; // SqrtMachEp
            double derivative;

            // Three probes at x, x + h and x + 2h.
            double[] x1 = new double[3];
            double[] results = new double[3];

            // No probe is below x, so the function is never evaluated under x.
            for (i = 0; i < 3; i++)
            {
                // Offsets 0, h and 2h from x.
                x1[i] = x + i * h;
                results[i] = targetFunction(x1[i]);
                evaluationsNeeded += 1;
            }
            // results[0] is f(x); saved before the difference table overwrites it.
            double f0 = results[0];
            // Same in-place table as the backward method: the j = 3 pass does nothing.
            for (j = 1; j < 4; j++)
            {
                for (i = 0; i < 3 - j; i++)
                {
                    // The divisor is the span between the first and last points of each
                    // difference.
                    results[i] = (results[i + 1] - results[i]) / (x1[i + j] - x1[i]);
                }
            }
            // This sum of table entries sets the size of the final step.
            derivative = Math.Abs(results[0] + results[1] + results[2]);
            // Floor of 1.49e-6 prevents a zero or tiny divisor in the step formula.
            if (derivative < 1.4901161193847656e-6)
            { // Sqrt(SqrtMachEp)
                derivative = 1.4901161193847656e-6;
            }
            // Example: derivative 100 gives h = sqrt(1.49e-8 / 200) ≈ 8.6e-6, which the cap below
            // reduces.
            h = Math.Sqrt(1.4901161193847656e-8 / (2.0 * derivative));
            // The step is never larger than 1.49e-6.
            if (h > 1.4901161193847656e-6)
            {
                h = 1.4901161193847656e-6;
            }
            // First-order error estimate, linear in h.
            estimatedError = Math.Abs(10.0 * derivative * h);
            // Counts the single call made in the return statement.
            evaluationsNeeded += 1;
            // Only x + h is evaluated anew; f(x) comes from f0.
            return (targetFunction(x + h) - f0) / h;
        }

        /// <summary>
        /// Computes the derivative of the specified function
        /// at the specified point using an unspecified algorithm.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <returns>
        /// The value of the derivative of the specified function at
        /// the specified point.
        /// </returns>
        public static double Derivative(this Func<double, double> targetFunction, double x)
        {
            // The error estimate is discarded.
            double error;
            // Runs the central, forward, backward fallback chain.
            return targetFunction.Derivative(x, out error);
        }

        /// <summary>
        /// Computes the derivative of the specified function
        /// at the specified point using an unspecified algorithm, and
        /// returns an estimate for the error.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <param name="error">Will be set to the estimated error.</param>
        /// <returns>
        /// The value of the derivative of the specified function at
        /// the specified point.
        /// </returns>
        public static double Derivative(this Func<double, double> targetFunction, double x, out double error)
        {
            #region Preconditions
            // Checked once, before any of the three methods is tried.
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            #endregion

            // Central difference is tried first; it samples on both sides of x.
            double derivative = targetFunction.CentralDerivative(x, out error);

            // A NaN result suggests a sample fell outside the function's domain, so a one-sided
            // difference is tried next.
            if (double.IsNaN(derivative))
            {
                // Forward samples only at x and above, which works at a lower domain boundary.
                derivative = targetFunction.ForwardDerivative(x, out error);
            }
            // A NaN from the forward attempt leads to trying the backward method.
            if (double.IsNaN(derivative))
            {
                // Backward samples only at x and below; if this is NaN too, NaN is returned.
                derivative = targetFunction.BackwardDerivative(x, out error);
            }
            // error always belongs to the method that produced the returned value.
            return derivative;
        }

        /// <summary>
        /// Computes the derivative of the function at the specified point,
        /// using a central method, and also returns an estimate of the error.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <param name="estimatedError">Will be set to the estimated error.</param>
        /// <returns>
        /// The value of the derivative of the specified function at the
        /// the specified point, using the central difference method.
        /// </returns>
        public static double CentralDerivative(this Func<double, double> targetFunction, double x, out double estimatedError)
        {
            // The evaluation count is discarded.
            int evaluationsNeeded;
            return targetFunction.CentralDerivative(x, out estimatedError, out evaluationsNeeded);
        }

        /// <summary>
        /// Computes the derivative of the function at the specified point,
        /// using a central method, and also returns an estimate of the error.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="x">
        /// The point at which the derivative should be calculated.
        /// </param>
        /// <param name="estimatedError">Will be set to the estimated error.</param>
        /// <param name="evaluationsNeeded">Will be set to the number of evaluations
        /// needed to achieve that acurracy.</param>
        /// <returns>
        /// The value of the derivative of the specified function at the
        /// the specified point, using the central difference method.
        /// </returns>
        public static double CentralDerivative(this Func<double, double> targetFunction, double x, out double estimatedError, out int evaluationsNeeded)
        {
            // Assigned first so the out parameter is set on every path.
            evaluationsNeeded = 0;
            #region Preconditions
            Guard.CheckArgumentForNull(targetFunction, "targetFunction");
            #endregion

            // i indexes the probes and j the divided-difference order.
            int i, j;
            // Probe spacing of 2^-26, the square root of double machine epsilon.
            double h = 1.4901161193847656e-8; // SqrtMachEp
            double derivative;

            // Four probes at x - 2h, x - h, x and x + h.
            double[] x1 = new double[4];
            double[] results = new double[4];

            // Samples are taken on both sides of x.
            for (i = 0; i < 4; i++)
            {
                // Offsets -2h, -h, 0 and +h from x.
                x1[i] = x + (i - 2) * h;
                results[i] = targetFunction(x1[i]);
                // Each of the four probe calls is counted.
                evaluationsNeeded += 1;
            }

            // The in-place table forms orders 1 to 3; the j = 4 pass has an empty inner loop.
            for (j = 1; j < 5; j++)
            {
                // Each pass leaves one fewer valid entry at the front.
                for (i = 0; i < 4 - j; i++)
                {
                    // Divides by the span of the points that each difference covers.
                    results[i] = (results[i + 1] - results[i]) / (x1[i + j] - x1[i]);
                }
            }
            // The absolute sum of the four table entries sets the final step size.
            derivative = Math.Abs(results[0] + results[1] + results[2] + results[3]);

            // Floor of 1.49e-6 avoids dividing by zero or by a tiny curvature.
            if (derivative < 1.4901161193847656e-6)
                derivative = 1.4901161193847656e-6;

            // A cube root fits a second-order method. Example: derivative 1 gives (7.45e-9)^(1/3)
            // ≈ 1.95e-3, which the cap reduces.
            h = Math.Pow(1.4901161193847656e-8 / (2.0 * derivative), 1.0 / 3.0);

            // The step is never larger than 1.49e-6.
            if (h > 1.4901161193847656e-6)
                h = 1.4901161193847656e-6;

            // Second-order error estimate, quadratic in h, with a factor of 100.
            estimatedError = Math.Abs(100.0 * derivative * h * h);

            // The algorithm requires the function to be evaluated 2 more times
            // to compute the final interpolation
            evaluationsNeeded += 2;
            // A symmetric difference across 2h; it uses none of the probe values above.
            return (targetFunction(x + h) - targetFunction(x - h)) / (2 * h);
        }
        #endregion
    }
}
