using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents a piecewise distribution, whose probability density takes a constant value within
    /// each of its piecewise intervals.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A piecewise distribution is a continuous distribution consisting an arbitrary number of piecewise
    /// intervals, within each of which the probability density takes a constant value. The
    /// value of the probability density is zero outside this range. A piecewise distribution is
    /// thus characterized by a set of <i>x</i>-input values <i>x</i><sub><i>i</i></sub>, 
    /// <i>i</i> = 0,…,<i>n</i>-1, and a corresponding set of probability density
    /// values <i>ƒ</i>(<i>x</i><sub><i>i</i></sub>). If we set
    /// δ<i>x</i><sub><i>i</i></sub> = <i>x</i><sub><i>i</i>+1</sub> -
    /// <i>x</i><sub><i>i</i></sub>, then the probability density function is given by
    /// </para>
    /// <img src="images/Piecewise_PDF.png" alt="PDF of piecewise distribution" />
    /// <para>
    /// The exception is the last point <i>x</i><sub><i>n</i>-1</sub>, which is treated
    /// as the left bound of the rightmost piecewise interval. The right bound is supplied
    /// as a parameter to the <b>PiecewiseDistribution</b> constructor.
    /// </para>
    /// <para>
    /// The lower bound is treated similarly: the <i>x</i><sub>0</sub>-values between
    /// the lower bound of the distribution and the first <i>x</i>-value are not included
    /// in the distribution.
    /// </para>
    /// <para>
    /// Since the piecewise intervals are non-overlapping, the above expression for the probability
    /// density function applies throughout the real line. For <i>x</i>-values outside the
    /// piecewise intervalls, the value of the probability density function is <i>ƒ</i>(x) = 0.
    /// </para>
    /// <para>
    /// The probabilities <i>p</i><sub><i>i</i></sub> are defined by
    /// </para>
    /// <img src="images/Piecewise_PI.png" alt="Probabilities of piecewise distribution" />
    /// <para>
    /// From the definition of the probability density function, it immediately follows that
    /// the probabilities <i>p</i><sub><i>i</i></sub> are non-negative.
    /// The probabilities are used to compute the cumulative distribution function <i>F</i>
    /// according to
    /// </para>
    /// <img src="images/Piecewise_CDF.png" alt="CDF of piecewise distribution" />
    /// <para>
    /// The cumulative probabilities are clearly between zero and one, which shows that the
    /// probability density function given above is properly normalized. The interval
    /// probabilities <i>p</i><sub><i>i</i></sub> can thus be interpreted as the
    /// probability for <i>X</i> to lie in the interval [<i>x</i><sub><i>i</i></sub>,
    /// <i>x</i><sub><i>i</i>+1</sub>].
    /// </para>
    /// </remarks>
    /// <example>
    /// <para>
    /// This example plots a graph of the probability density function, cumulative distribution
    /// function and quantile function (inverse distribution function) of a randomly
    /// generated piecewise distribution.
    /// </para>
    /// <code language="C#" source="Numerics/Numerics_Statistics/Distributions/PiecewiseDistributionExamples.cs" region="Plot PDF, CDF, IDF" />
    /// <behaviors SelectionRange="9, 1" />
    /// </example>
    /// <example>
    /// <para>
    /// This example uses inverse distribution function function sampling to generate samples from
    /// a piecewise distribution.
    /// </para>
    /// <code language="C#" source="Numerics/Numerics_Statistics/Distributions/PiecewiseDistributionExamples.cs" region="Piecewise Sampling" />
    /// <behaviors SelectionRange="9, 1" />
    /// </example>
    [Serializable]
    public class PiecewiseDistribution : ContinuousDistribution
    {
        double mean;
        double variance;
        double skewness;
        double kurtosis;

        PiecewiseConstantCurve pdf;
        PiecewiseLinearCurve cdf, icdf;

        /// <summary>
        /// Initializes a new instance of the <see cref="PiecewiseDistribution"/> class.
        /// </summary>
        /// <param name="lowerBound">
        /// The left bound for the first piecewise interval.
        /// </param>
        /// <param name="upperBound">
        /// The right bound for the last piecewise interval.
        /// </param>
        /// <param name="xValues">
        /// Array of x-values for the piecewise distribution. This forms the
        /// left bounds for the piecewise intervals.
        /// </param>
        /// <param name="probabilities">
        /// Array of probabilities for the piecewise intervals.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <para>
        /// The lengths of the <paramref name="xValues"/> and
        /// <paramref name="probabilities"/> arrays are not equal.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// The <paramref name="xValues"/> array is not
        /// in strictly ascending order.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// The <paramref name="probabilities"/> array is not
        /// in strictly ascending order.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// <paramref name="lowerBound"/> is not smaller than
        /// the first value of <paramref name="xValues"/>.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// <paramref name="upperBound"/> is not larger than
        /// the last value of <paramref name="xValues"/>.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// <paramref name="probabilities"/> has a negative
        /// value.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// <paramref name="probabilities"/> has a value
        /// larger than one.
        /// </para>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="xValues"/> is <see langword="null"/>.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// <paramref name="probabilities"/> is <see langword="null"/>.
        /// </para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The lengths of the <paramref name="xValues"/> and
        /// <paramref name="probabilities"/> arrays are not equal.
        /// </exception>
        public PiecewiseDistribution(double lowerBound, double upperBound, double[] xValues, double[] probabilities)
        {
            #region Validate arguments
            CF.O(xValues, "xValues");
            CF.O(probabilities, "probabilities");

            if (xValues.Length != probabilities.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(xValues), DimensionType.Length, nameof(probabilities));
            }

            // The bounds must lie strictly outside the x-range: lowerBound must be below
            // xValues[0], and upperBound must be above the last x-value.
            if ((lowerBound >= xValues[0]) || (upperBound <= xValues[xValues.Length - 1]))
            {
                throw GetExceptionForInvalidArray(nameof(xValues));
            }

            // xValues must rise strictly, so every interval has positive width and the density
            // division below has a nonzero denominator.
            CheckArrayAscending(nameof(xValues), xValues, xValues.Length);

            // probabilities holds cumulative values at each x, not interval masses. With the
            // ascending check below, testing only the first and last entries keeps every value
            // within [0, 1].
            if ((probabilities[0] < 0) || (probabilities[probabilities.Length - 1] > 1))
            {
                throw GetExceptionForInvalidArray(nameof(probabilities));
            }

            CheckArrayAscending(nameof(probabilities), probabilities, probabilities.Length);

            #endregion // Validate arguments

            // Compute cumulative distribution.

            double[] xPoints = new double[xValues.Length + 2];
            xPoints[0] = lowerBound;
            xValues.CopyTo(xPoints, 1);
            xPoints[xValues.Length + 1] = upperBound;

            double[] cumulativeProbabilities = new double[probabilities.Length + 2];
            // Index 0 is left at its default of 0, so the CDF starts at zero at lowerBound.
            probabilities.CopyTo(cumulativeProbabilities, 1);
            cumulativeProbabilities[probabilities.Length + 1] = 1;

            // The CDF is linear between breakpoints because the density is constant on each
            // interval. Example: lower 0, x = {1, 2}, p = {0.2, 0.6}, upper 4 gives points (0,0),
            // (1,0.2), (2,0.6), (4,1).
            cdf = new PiecewiseLinearCurve(xPoints, cumulativeProbabilities);

            // Compute inverse distribution function.

            icdf = new PiecewiseLinearCurve(cumulativeProbabilities, xPoints);

            // Compute probability density function.

            for (int i = 0; i < cumulativeProbabilities.Length - 1; i++)
            {
                // Density on interval i is its mass divided by its width. In the example this
                // gives 0.2/1 = 0.2, 0.4/1 = 0.4 and 0.4/2 = 0.2.
                cumulativeProbabilities[i] = (cumulativeProbabilities[i + 1] - cumulativeProbabilities[i]) / (xPoints[i + 1] - xPoints[i]);
            }

            // The final breakpoint (the upper bound) starts no interval, so it gets density 0,
            // matching zero density to the right of the support.
            cumulativeProbabilities[cumulativeProbabilities.Length - 1] = 0;

            pdf = new PiecewiseConstantCurve(xPoints, cumulativeProbabilities);

            // Compute centered moments.
            double previous = cumulativeProbabilities[0];

            cumulativeProbabilities[0] = -cumulativeProbabilities[0];
            for (int i = 1; i < cumulativeProbabilities.Length; i++)
            {
                double c = previous - cumulativeProbabilities[i];
                previous = cumulativeProbabilities[i];
                cumulativeProbabilities[i] = c;
            }

            // Absolute moments
            double mu1 = 0, mu2 = 0, mu3 = 0, mu4 = 0;
            // The k-th raw moment of a piecewise-constant density equals the sum of
            // -ci·xi^(k+1)/(k+1), and the sign convention above absorbs the minus. In the example,
            // mu1 = (-0.2·1 + 0.2·4 + 0.2·16)/2 = 1.9, which matches a direct integration of
            // x·f(x).
            for (int i = 0; i < cumulativeProbabilities.Length; i++)
            {
                var x = xPoints[i];

                // value starts at ci·x², so each multiplication by x raises the power by one for
                // the next moment.
                double value = cumulativeProbabilities[i] * x * x;

                mu1 += value / 2;
                value *= x;
                mu2 += value / 3;
                value *= x;
                mu3 += value / 4;
                value *= x;
                mu4 += value / 5;
            }

            mean = mu1;
            // The variance is the second raw moment minus the squared mean. It is positive because
            // the support has positive width.
            variance = mu2 - mu1 * mu1;
            // This is the third central moment, mu3 - 3·mu1·mu2 + 2·mu1³. It is scaled by sigma³
            // below.
            skewness = mu3 + (mu1 * (2 * mu1 * mu1 - 3 * mu2));
            // This is the fourth central moment over sigma⁴, minus 3, which makes it the excess
            // kurtosis.
            kurtosis = (mu4 + mu1 * ((-4 * mu3) + mu1 * (6 * mu2 - (3 * mu1 * mu1)))) / (variance * variance) - 3;
            skewness /= Math.Sqrt(variance * variance * variance);
        }

        static ArgumentException GetExceptionForInvalidArray(string argumentName)
        {
            return new ArgumentException(
                String.Format("The '{0}' array is not in strict ascending order", argumentName));
        }

        /// <summary>
        /// Equal neighbours are rejected as well as falling ones, since both the density and the
        /// inverse CDF need strict growth.
        /// </summary>
        static void CheckArrayAscending(string argumentName, double[] array, int length)
        {
            for (int i = 1; i < length; i++)
            {
                if (array[i] <= array[i - 1])
                {
                    throw GetExceptionForInvalidArray(argumentName);
                }
            }
        }

        /// <summary>
        /// Returns the probability that a random variable takes values less than or equal to
        /// the given value.
        /// </summary>
        /// <param name="x">
        /// A value corresponding to one of this distribution's random variables.
        /// </param>
        /// <returns>
        /// The probability <i>ƒ</i>(<i>x</i>).
        /// </returns>
        public override double DistributionFunction(double x)
        {
            // Parameters[0] is the lower bound and Parameters[NumberOfIntervals] the upper bound.
            // Outside them the CDF is clamped to exactly 0 or 1 instead of evaluating the curve.
            if (x <= cdf.Parameters[0])
                return 0;
            if (x >= cdf.Parameters[cdf.NumberOfIntervals])
                return 1;

            return cdf.ValueAt(x);
        }

        /// <summary>
        /// Returns the moment function of the distribution, which is equal to the
        /// general moment for finite values and equal to one less the distribution
        /// function.
        /// </summary>
        /// <param name="order">
        /// A non-negative value equal to the order of the moment function to calculate.
        /// </param>
        /// <param name="x">
        /// A value corresponding to one of this distribution's random variables.
        /// </param>
        /// <returns>
        /// The value <i>M</i><sub><i>ƒ</i></sub>(<i>x</i>) of the distribution's moment
        /// function of the given order, evaluated at the given point.
        /// </returns>
        /// <remarks>
        /// <para>
        /// For a distribution function <i>F</i>, the order-<i>ƒ</i> moment function
        /// <i>M</i>(<i>x</i>) is defined by
        /// </para>
        /// <img src="images/moment_function.png" alt="Moment function for order k" />
        /// </remarks>
        public override double MomentFunction(int order, double x)
        {
            CF.O(order, 0, nameof(order));

            // The order-0 moment function is the distribution function F(x).
            if (order == 0)
                return DistributionFunction(x);

            if (x <= cdf.Parameters[0])
                return 0;

            // The indexing treats the first half of pdf.Parameters as the breakpoints and the
            // second half as the densities at those breakpoints.
            int half = pdf.Parameters.Count / 2;
            // On the first interval the jump term is minus the first density, which is the same
            // convention used for the moments in the constructor.
            double constant = -pdf.Parameters[half];
            double result = 0;

            bool stop = false;

            for (int i = 0; i < half; i++)
            {
                double upper = pdf.Parameters[i];

                // Once a breakpoint lies beyond x, x becomes the upper limit, the current density
                // is used as the coefficient, and the loop stops after adding this term.
                if (upper > x)
                {
                    upper = x;
                    constant = pdf.Parameters[half + i - 1];
                    stop = true;
                }
                else
                {
                    if (i > 0)
                    {
                        constant = pdf.Parameters[half + i - 1] - pdf.Parameters[half + i];
                    }
                }

                // Each term adds the coefficient times upper^(k+1)/(k+1), which is the
                // antiderivative of x^k over a constant density.
                result += constant * Elementary.Pow(upper, order + 1)
                                   / (order + 1);

                if (stop)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the value at <paramref name="x"/> of the probability density function, <i>ƒ</i>, of the distribution.
        /// </summary>
        /// <param name="x">
        /// A value corresponding to one of this distribution's random variables.
        /// </param>
        /// <returns>
        /// The value <i>ƒ</i>(<i>x</i>) of the distribution's probability density function.
        /// </returns>
        public override double ProbabilityDensityFunction(double x)
        {
            // Both ends are open, so the density is 0 exactly at the bounds as well as outside
            // them.
            if ((x <= pdf.Parameters[0]) || (x >= pdf.Parameters[pdf.NumberOfIntervals]))
                return 0;

            return pdf.ValueAt(x);
        }

        /// <summary>
        /// Returns the value of the inverse distribution function corresponding to the given probability.
        /// </summary>
        /// <param name="probability">
        /// A probability, first element of the probability distribution for a random variable.
        /// </param>
        /// <returns>
        /// The value <i>F</i><sup>-1</sup>(<i>p</i>) of the inverse of this distribution's
        /// cumulative distribution function, evaluated at the given probability <i>p</i>.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="probability"/> is less than zero.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="probability"/> is greater than one.
        /// </exception>
        public override double InverseDistributionFunction(double probability)
        {
            #region Preconditions

            // The inverse is defined for the closed range [0, 1]. Probability 0 maps to the lower
            // bound and 1 to the upper bound.
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException(nameof(probability));

            #endregion // Preconditions

            return icdf.ValueAt(probability);
        }

        /// <summary>
        /// Draws a sample from the current distribution.
        /// </summary>
        /// <param name="random">
        /// The random number generator to use to generate the uniformly distributed random
        /// variate used to draw the sample.
        /// </param>
        /// <returns>
        /// A sample from the distribution.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// <para>
        /// The following example uses inverse distribution function function sampling to generate samples from
        /// a piecewise distribution.
        /// </para>
        /// <code language="C#" source="Numerics/Numerics_Statistics/Distributions/PiecewiseDistributionExamples.cs" region="Piecewise Sampling" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public override double Sample(Random random)
        {
            #region Preconditions

            CF.O(random, nameof(random));

            #endregion // Preconditions

            // NextDouble returns values in [0, 1), so inverse-CDF sampling never returns exactly
            // the upper bound.
            double p = random.NextDouble();

            return icdf.ValueAt(p);
        }


        /// <summary>
        /// Gets <see cref="LowerBound"/>, the left bound of the first piecewise interval.
        /// </summary>
        /// <value>
        /// The left bound of the first piecewise interval in the distribution.
        /// </value>
        public double LowerBound
        {
            get { return cdf.Parameters[0]; }
        }

        /// <summary>
        /// Gets <see cref="UpperBound"/>, the right bound of the last piecewise interval.
        /// </summary>
        /// <value>
        /// The right bound of the last piecewise interval in the distribution.
        /// </value>
        public double UpperBound
        {
            get { return cdf.Parameters[cdf.NumberOfIntervals]; }
        }

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.Mean"/>, the expected value of the distribution.
        /// </summary>
        /// <value>
        /// The expected value of the distribution.
        /// </value>
        public override double Mean
        {
            get { return mean; }
        }

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.Variance"/>, the variance of the distribution.
        /// </summary>
        /// <value>
        /// The variance of the distribution.
        /// </value>
        public override double Variance
        {
            get { return variance; }
        }

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.Skewness"/>, the skewness of the distribution.
        /// </summary>
        /// <value>
        /// The skewness of the distribution.
        /// </value>
        public override double Skewness
        {
            get { return skewness; }
        }

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.Kurtosis"/>, the kurtosis of the distribution.
        /// </summary>
        /// <value>
        /// The kurtosis of the distribution.
        /// </value>
        public override double Kurtosis
        {
            get { return kurtosis; }
        }

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.Support"/>, the interval containing all
        /// values of the domain of the distribution density and distribution functions for
        /// which the values are positive.
        /// </summary>
        /// <value>
        /// An <see cref="Interval"/> <i>x</i> for which the value of the probability density function is strictly positive.
        /// </value>
        public override Interval Support
        {
            get { return new Interval(LowerBound, UpperBound); }
        }

        /// <summary>
        /// Gets a value indicating whether the distribution is symmetrical.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the distribution is symmetrical; otherwise, <see langword="false"/>.
        /// </value>
        /// <remarks>
        /// <para>
        /// Represents the symmetry property of the distribution.
        /// A distribution is symmetrical when <i>f</i>(<paramref name="mode"/> - x) =
        /// <i>f</i>(<paramref name="mode"/> + x).
        /// </para>
        /// <para>
        /// For most distributions, symmetry is a property that is only
        /// satisfied for a certain set of parameters.
        /// </para>
        /// </remarks>
        public override bool IsSymmetrical
        {
            // This is fixed at false for every parameter set, even if the intervals happen to be
            // laid out symmetrically.
            get { return false; }
        }
    }
}
