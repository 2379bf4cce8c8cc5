#region Using directives

using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

#endregion

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a transformed parameter.
    /// </summary>
    public class TransformedParameter : Parameter
    {
        /// <summary>
        /// Maps a value on the transformed scale back to the parameter scale; it is applied to
        /// estimates and interval bounds.
        /// </summary>
        private Func<double, double> inv;
        private Func<double, double> derivative;

        private double transformedEstimate;
        private double transformedStandardError;

        /// <summary>
        /// Internal constructor for a transformed parameter.
        /// </summary>
        /// <param name="name">The parameter name.</param>
        /// <param name="vector">A vector of parameter estimates.</param>
        /// <param name="transformedEstimate">The transformed estimate of the parameter.</param>
        /// <param name="transformedStandardError">The standard error of the transformed
        /// parameter estimate.</param>
        /// <param name="distribution">The distribution of the parameter estimate.</param>
        /// <param name="func">The function that maps the transformed estimate to the parameter value.</param>
        /// <param name="derivative">The derivative of <paramref name="func"/>.</param>
        internal TransformedParameter(string name, IVector vector, 
            double transformedEstimate, double transformedStandardError, 
            ContinuousDistribution distribution, 
            Func<double, double> func, Func<double, double> derivative)
            : base(name, vector, func(transformedEstimate), 
            Math.Abs(derivative(transformedEstimate)) * transformedStandardError, distribution)
        {
            // The estimate and error on the transformed scale are kept because the test statistic
            // and intervals are computed there.
            this.transformedEstimate = transformedEstimate;
            this.transformedStandardError = transformedStandardError;
            this.inv = func;
            this.derivative = derivative;
        }

        /// <summary>
        /// Returns a confidence interval for the parameter.
        /// </summary>
        /// <param name="confidenceLevel">The confidence level.</param>
        /// <returns>The confidence interval.</returns>
        public override Interval GetConfidenceInterval(double confidenceLevel)
        {
            if (confidenceLevel < 0 || confidenceLevel > 1)
            {
                throw new ArgumentOutOfRangeException("confidenceLevel");
            }

            // The base interval is symmetric on the parameter scale; its half-width is rescaled to
            // the transformed scale, and the bounds built there are mapped through inv, so the
            // result is generally asymmetric around the estimate.
            var interval = base.GetConfidenceInterval(confidenceLevel);
            double halfWidth = (interval.UpperBound - interval.LowerBound)
                / (2 * Math.Abs(derivative(transformedEstimate)));
            // The bounds stay in order only when inv is increasing; a decreasing inv would swap
            // them.
            return new Interval(inv(transformedEstimate - halfWidth), 
                inv(transformedEstimate + halfWidth));
        }

        public override double Statistic
        {
            get
            {
                // The statistic uses the transformed-scale estimate and error, not the
                // delta-method error passed to the base class.
                return transformedEstimate / transformedStandardError;
            }
        }
    }
}
