using System;
using Extreme.Mathematics;
using Extreme.Statistics;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents a random variable with the log-logistic distribution.
    /// </summary>
    /// <remarks>
    /// <para>The log-logistic distribution is the distribution of the exponentation of a
    /// random variable with a logistic distribution. It is also known as the
    /// Fisk distribution.</para>
    /// </remarks>
    /// <requirement name="TCOR1"/>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Location={LocationParameter}, scale = {ScaleParameter}, shape = {ShapeParameter}")]
    public class LogLogisticDistribution : ContinuousDistribution
    {
        #region Fields
        private double location;
        private double scale;
        private double shape;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <b>LogLogistic</b> class with the given
        /// location, scale and shape.
        /// </summary>
        /// <param name="location">The location parameter for this distribution</param>
        /// <param name="scale">The scale parameter for this distribution</param>
        /// <param name="shape">The shape parameter for this distribution</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="scale" /> is less than or equal to zero.</para>
        /// <para>-or-</para>
        /// <para><paramref name="shape" /> is less than or equal to zero.</para>
        /// </exception>
        public LogLogisticDistribution(double location, double scale, double shape)
        {
            if (scale <= 0.0)
                throw new ArgumentOutOfRangeException("scale");
            if (shape <= 0.0)
                throw new ArgumentOutOfRangeException("shape");
            Initialize(location, scale, shape);
        }

        /// <summary>
        /// Initializes a new instance of the <b>LogLogistic</b> class with the given
        /// scale and shape.
        /// </summary>
        /// <param name="scale">The scale parameter for this distribution</param>
        /// <param name="shape">The shape parameter for this distribution</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="scale" /> is less than or equal to zero.</para>
        /// <para>-or-</para>
        /// <para><paramref name="shape" /> is less than or equal to zero.</para>
        /// </exception>
        public LogLogisticDistribution(double scale, double shape)
        {
            if (scale <= 0.0)
                throw new ArgumentOutOfRangeException("scale");
            if (shape <= 0.0)
                throw new ArgumentOutOfRangeException("shape");
            Initialize(0.0, scale, shape);
        }
        private void Initialize(double a, double b, double c)
        {
            location = a;
            scale = b;
            shape = c;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Generates a random sample drawn from this distribution with the specified parameters.
        /// </summary>
        /// <param name="random">The random number generator to use.</param>
        /// <param name="scale">The scale parameter of the distribution.</param>
        /// <param name="shape">The shape parameter of the distribution.</param>
        /// <returns>A random number generated from the distribution.</returns>
        public static double Sample(Random random, double scale, double shape)
        {
            if (random == null)
                throw new ArgumentNullException("random");
            if (scale <= 0.0)
                throw new ArgumentOutOfRangeException("scale");
            if (shape <= 0.0)
                throw new ArgumentOutOfRangeException("shape");
            // Inverse-transform sampling: with u uniform, ((1/u) - 1)^(-1/shape) =
            // (u/(1-u))^(1/shape), which solves F(x) = u for location 0. With u = 0.5 the result
            // is exactly scale, the median. A u of zero gives 1/u = +∞ and a sample of 0.
            return scale * Math.Pow((1 / random.NextDouble()) - 1, -1 / shape);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Computes the value of the distribution function of this distribution
        /// for the specified value.
        /// </summary>
        /// <param name="x">The point for which to compute the distribution function.</param>
        /// <returns>The value of the distribution function at <i>x</i>.</returns>
        public override double DistributionFunction(double x)
        {
            // This is 1/(1 + z^-shape) with z = (x - location)/scale, and zero below the location.
            // z = 0 gives 1/(1 + ∞) = 0. With z = 1 the value is 0.5 for any shape.
            if (x < location)
                return 0.0;
            return 1.0 / (1 + Math.Pow((x - location) / scale, -shape));
        }

        /// <summary>
        /// Computes the value of the probability density function of this distribution
        /// for the specified value.
        /// </summary>
        /// <param name="x">The point for which to compute the distribution function.</param>
        /// <returns>The value of the probability density function at <i>x</i>.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            // Standardize first so that the zero test and the power terms below work on z = (x -
            // location)/scale.
            x = (x - location) / scale;
            if (x < 0)
                return 0.0;
            // At z = 0 the general formula would divide by zero. The limit of z^(shape-1) is 1 for
            // shape 1, ∞ below 1 and 0 above 1, which gives the three branches.
            if (x == 0)
            {
                if (shape == 1.0)
                    return 1 / scale;
                if (shape < 1.0)
                    return double.PositiveInfinity;
                return 0.0;
            }
            else
            {
                double a = Math.Pow(x, shape);
                // f = (shape/scale) z^(shape-1) / (1 + z^shape)^2, written as z^shape / z to reuse
                // a. For shape 2 and z = 1 this gives (2/scale)·1/4 = 0.5/scale.
                double result = (shape / scale) * a / (x * (Extreme.Mathematics.Elementary.Pow(1 + a, 2)));
                return result;
            }
        }

        /// <summary>
        /// Returns the inverse of the distribution function of this distribution.
        /// </summary>
        /// <param name="probability">A probability.</param>
        /// <returns>The inverse of the distribution function evaluated at <paramref name="probability" />.</returns>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0.0 || probability > 1.0)
                throw new ArgumentOutOfRangeException("probability");
            // The endpoints are returned directly because the closed form below divides by zero at
            // probability 1. At probability 0 it would give location, not negative infinity.
            if (probability == 0.0)
                return double.NegativeInfinity;
            if (probability == 1.0)
                return double.PositiveInfinity;

            // This solves p = 1/(1 + z^-shape) for z: z = (p/(1-p))^(1/shape). With p = 0.5 the
            // result is location + scale.
            return location + (scale * Math.Pow(probability / (1.0 - probability), (1.0 / shape)));
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the location parameter of the log-logistic distribution.
        /// </summary>
        public double LocationParameter
        {
            get { return location; }
        }

        /// <summary>
        /// Gets the scale parameter of the log-logistic distribution.
        /// </summary>
        public double ScaleParameter
        {
            get { return scale; }
        }

        /// <summary>
        /// Gets the shape parameter of the log-logistic distribution.
        /// </summary>
        public double ShapeParameter
        {
            get { return shape; }
        }

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        public override double Mean
        {
            get
            {
                // pibeta is computed as π/shape, and the closed-form moments below use this ratio
                // as their trigonometric argument. When a sine here reaches zero, the result
                // becomes infinite or NaN.
                if (shape <= 1.0)
                    return double.PositiveInfinity;
                double pibeta = Constants.Pi / shape;
                return location + (scale * pibeta / Math.Sin(pibeta));
            }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            get
            {
                double pibeta = Constants.Pi / shape;
                double cscpibeta = 1.0 / Math.Sin(pibeta);
                double csc2pibeta = 1.0 / Math.Sin(2.0 * pibeta);
                // Variance = scale²·t·(2 csc 2t - t csc² t), with t = pibeta. Location does not
                // enter because it only shifts the distribution.
                return scale * scale * pibeta * (2.0 * csc2pibeta - pibeta * cscpibeta * cscpibeta);
            }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        public override double Skewness
        {
            get
            {
                double pibeta = Constants.Pi / shape;
                double cscpibeta = 1.0 / Math.Sin(pibeta);
                double csc2pibeta = 1.0 / Math.Sin(2.0 * pibeta);
                double csc3pibeta = 1.0 / Math.Sin(3.0 * pibeta);
                // The literal 19.739208802178716 equals 2π², which is the leading coefficient of
                // the standardized third moment.
                double numerator = 19.739208802178716 * cscpibeta * cscpibeta * cscpibeta - 6.0 * shape * Constants.Pi * cscpibeta * csc2pibeta + 3.0 * shape * shape * csc3pibeta;
                // 1.772453850905516 equals √π. It combines with the cubed bracket to normalize by
                // variance^(3/2).
                double denominator = 1.772453850905516 * Math.Sqrt(Elementary.Pow((2.0 * shape * csc2pibeta) - (Constants.Pi * cscpibeta * cscpibeta), 3));
                return numerator / denominator;
            }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        public override double Kurtosis
        {
            get
            {
                double pibeta = Constants.Pi / shape;
                double cscpibeta = 1.0 / Math.Sin(pibeta);
                double csc2pibeta = 1.0 / Math.Sin(2.0 * pibeta);
                double csc3pibeta = 1.0 / Math.Sin(3.0 * pibeta);
                double csc4pibeta = 1.0 / Math.Sin(4.0 * pibeta);
                // The literals -93.01883004089945 and 118.4352528130723 equal -3π³ and 12π²
                // respectively.
                double numerator = -93.01883004089945 * cscpibeta * cscpibeta * cscpibeta * cscpibeta - 12.0 * shape * shape * Constants.Pi * cscpibeta * csc3pibeta + 4.0 * shape * shape * shape * csc4pibeta + 118.4352528130723 * shape * cscpibeta * cscpibeta * csc2pibeta;
                double denominator = Constants.Pi * Elementary.Pow(Constants.Pi * cscpibeta * cscpibeta - 2.0 * shape * csc2pibeta, 2);
                // Subtracting 3 returns excess kurtosis rather than raw kurtosis.
                return (numerator / denominator) - 3.0;
            }
        }

        /// <summary>
        /// Indicates whether the distribution is symmetrical.
        /// </summary>
        /// <value>This property is always false.</value>
        public override bool IsSymmetrical
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the support of the Log-logistic distribution.
        /// </summary>
        /// <value>[0, ∞)</value>
        public override Interval Support
        {
            // This is reported as [0, ∞) regardless of location, so it does not shift with
            // location.
            get { return new Interval(0.0, double.PositiveInfinity); }
        }
        #endregion
    }
}
