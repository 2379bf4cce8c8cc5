using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a general piecewise-defined probability distribution.
    /// </summary>
    /// <include file='Mathematics.xml' path='Mathematics/Statistics/Distributions/Distribution[@name="doc"]/*'/>
    /// 
    /// <list type="commandList">
    /// <listheader>To create a <b>Piecewise</b> distribution:</listheader>
    /// <item>
    /// <description>To build a distribution from a discrete sample: <b>Stats.<see cref="Stats.EmpiricalDistribution"/></b>.</description>
    /// </item>    
    /// </list>
    [Serializable]
    public class PiecewiseDistribution : ContinuousDistribution
    {
        /// <summary>
        /// The four moment fields are computed once in the constructor and never change afterwards,
        /// so the class is immutable after construction.
        /// </summary>
        double mean;
        double variance;
        double skewness;
        double kurtosis;

        PiecewiseConstantCurve pdf;
        PiecewiseLinearCurve cdf;
        PiecewiseLinearCurve icdf;

        /// <summary>
        /// Initializes a new instance of the <see cref="PiecewiseDistribution" /> class.
        /// </summary>
        /// 
        /// <param name="lowerBound">Minimal value.</param>
        /// <param name="upperBound">Maximal value.</param>
        /// <param name="xValues">X values of the distribution function.</param>
        /// <param name="probabilities">Distribution function values.</param>
        public PiecewiseDistribution(double lowerBound, double upperBound,
            double[] xValues, double[] probabilities)
        {
            if (xValues == null)
                throw new ArgumentNullException("xValues");
            if (probabilities == null)
                throw new ArgumentNullException("probabilities");
            if (xValues.Length != probabilities.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "xValues",
                    DimensionType.Length, "probabilities");
            // The bounds must lie strictly outside the data points because they become the first
            // and last breakpoints of the curves, and an equal bound gives an interval of zero width.
            if (lowerBound >= xValues[0] || upperBound <= xValues[xValues.Length - 1])
                throw NotAscendingException("xValues");

            CheckStrictlyAscending("xValues", xValues, xValues.Length);
            // The given probabilities must lie within [0,1]. A leading 0 and a trailing 1 are
            // added later, so the first and last inputs may not equal them without breaking strict
            // order.
            if (probabilities[0] < 0 || probabilities[probabilities.Length - 1] > 1)
                throw NotAscendingException("probabilities");
            CheckStrictlyAscending("probabilities", probabilities, probabilities.Length);

            // The breakpoints are extended with lowerBound in front and upperBound at the end.
            double[] xx = new double[xValues.Length + 2];
            xx[0] = lowerBound;
            xValues.CopyTo(xx, 1);
            xx[xValues.Length + 1] = upperBound;

            // The first slot keeps its default of zero, so the cumulative function rises from 0 at
            // lowerBound to 1 at upperBound.
            double[] pp = new double[probabilities.Length + 2];
            probabilities.CopyTo(pp, 1);
            pp[probabilities.Length + 1] = 1;

            cdf = new PiecewiseLinearCurve(xx, pp);
            // The inverse is built by swapping the axes, which is valid because both arrays are
            // strictly ascending.
            icdf = new PiecewiseLinearCurve(pp, xx);

            // Each slot is overwritten in place with the density of the interval to its right, the
            // rise in cumulative probability over the width. Example: from 0.2 to 0.5 over x 1 to
            // 4 gives a density of 0.1.
            for (int i = 0; i < pp.Length - 1; i++)
            {
                pp[i] = (pp[i + 1] - pp[i]) / (xx[i + 1] - xx[i]);
            }
            // The last point has no interval to its right, so its density is zero.
            pp[pp.Length - 1] = 0;

            pdf = new PiecewiseConstantCurve(xx, pp);

            // This turns the step densities into jumps at each breakpoint: the first point gets
            // minus its density and each later point gets the previous density minus its own.
            // These jumps weight the endpoint powers in the moment sums below.
            double p2 = pp[0];
            pp[0] = -pp[0];
            for (int i = 1; i < pp.Length; i++)
            {
                double p1 = p2 - pp[i];
                p2 = pp[i];
                pp[i] = p1;
            }

            double m1 = 0;
            double m2 = 0;
            double m3 = 0;
            double m4 = 0;
            // Summing jump times x to the power k+1, divided by k+1, gives the raw moment of order
            // k for a piecewise-constant density. For example, a density of 1 on [0,1] gives jumps
            // of -1 at 0 and +1 at 1, so m1 is 1/2.
            for (int i = 0; i < pp.Length; i++)
            {
                double xi = xx[i];
                double pi = pp[i] * xi * xi;
                m1 += pi / 2;
                pi *= xi;
                m2 += pi / 3;
                pi *= xi;
                m3 += pi / 4;
                pi *= xi;
                m4 += pi / 5;
            }

            mean = m1;
            // These are the central moments expanded from the raw ones, for example the variance
            // is E[x²] minus the square of the mean.
            variance = m2 - m1 * m1;
            skewness = m3 + m1 * (2 * m1 * m1 - 3 * m2);
            // Kurtosis is reported as excess kurtosis, so 3 is subtracted and a normal shape gives
            // 0.
            kurtosis = (m4 + m1 * (-4 * m3 + m1 * (6 * m2 - 3 * m1 * m1))) /
                (variance * variance) - 3;
            // This divides by variance to the power 3/2. It must run after the kurtosis line,
            // which uses the variance but not the scaled skewness.
            skewness /= Math.Sqrt(variance * variance * variance);
        }

        private static ArgumentException NotAscendingException(string name)
        {
            return new ArgumentException(string.Format(
                "The '{0}' array is not in strict ascending order", name));
        }

        private static void CheckStrictlyAscending(string name, double[] values, int length)
        {
            for (int i = 1; i < length; i++)
            {
                if (values[i] <= values[i - 1])
                    throw NotAscendingException(name);
            }
        }


        /// <summary>
        /// Returns a value of the cumulative probability distribution function.
        /// </summary>
        /// <param name="x">
        /// A point at which the function is computed.</param>
        /// <remarks>
        /// <para>
        /// Value of the cumulative probability distribution function of the
        /// piecewise distribution at <paramref name="x"/>.
        /// </para>
        /// </remarks>
        public override double DistributionFunction(double x)
        {
            // Outside the support the curve is not evaluated, so the result is clamped to 0 below
            // and 1 above.
            if (x <= cdf.Parameters[0]) return 0;
            if (x >= cdf.Parameters[cdf.NumberOfIntervals]) return 1;
            return cdf.ValueAt(x);
        }

        /// <summary>
        /// Computes the moment acting on the distribution function.
        /// </summary>
        /// <param name="order">
        /// Order of the moment to compute.
        /// </param>
        /// <param name="x">
        /// Interval limit.
        /// </param>
        /// <returns>
        /// 	<para>
        /// A value of the <paramref name="order"/> order moment.
        /// </para>
        /// 	<para>
        /// Given a continuous, univariate distribution function F(x), and a
        /// function g(x), this method computes the integral over the interval
        /// <c>[-∞, x]</c>, that is
        /// </para>
        ///   <img src="../images/MomentDiagram.png" alt="Moment diagram"></img>
        /// 	</returns>
        public override double MomentFunction(int order, double x)
        {
            if (order < 0)
                throw new ArgumentOutOfRangeException("order");

            // For order zero the integral is the probability mass up to x.
            if (order == 0)
                return DistributionFunction(x);

            if (x <= this.cdf.Parameters[0]) return 0;

            bool broken = false;

            // The loop reads the breakpoints from the first half of the curve's parameter list and
            // the densities from the second half.
            int n = this.pdf.Parameters.Count / 2;
            double pFirst = -this.pdf.Parameters[n];
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                double x0 = this.pdf.Parameters[i];
                // Once a breakpoint passes x, it is replaced by x and the sum stops after this
                // term, so only the part of the support up to x is included.
                if (x0 > x)
                {
                    x0 = x;
                    pFirst = pdf.Parameters[n + i - 1];
                    broken = true;
                }
                else if (i > 0)
                    pFirst = pdf.Parameters[n + i - 1] - this.pdf.Parameters[n + i];
                sum += pFirst * Elementary.Pow(x0, order + 1) / (order + 1);
                if (broken) break;
            }
            return sum;
        }


        /// <summary>
        /// Returns a value of the probability density function.
        /// </summary>
        /// <param name="x">A point at which the function is computed.</param>
        /// <returns>
        /// Value of the probability density function of the piecewise distribution
        /// at <paramref name="x"/>. 
        /// </returns>
        public override double ProbabilityDensityFunction(double x)
        {
            if (x <= this.pdf.Parameters[0] || x >= this.pdf.Parameters[this.pdf.NumberOfIntervals]) return 0;
            return this.pdf.ValueAt(x);
        }

        /// <summary>
        /// Computes the inverse of the distribution function.
        /// </summary>
        /// <param name="probability">
        /// A cumulative probability.
        /// </param>
        /// <returns>
        /// Inverse cumulative distribution function at point <paramref name="probability"/>.
        /// </returns>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");

            return this.icdf.ValueAt(probability);
        }

        /// <summary>
        /// Obtains a random sample.
        /// </summary>
        /// <param name="random">
        /// The source of the randomness.
        /// </param>
        /// <returns>
        /// The generated random sample.
        /// </returns>
        /// <remarks>
        /// The method uses the inverse distribution function to generate values
        /// at uniform random.
        /// </remarks>
        public override double Sample(Random random)
        {
            if (random == null)
                throw new ArgumentNullException("random");

            // This is inverse-transform sampling: a uniform number in [0,1) is mapped through the
            // inverse cumulative curve.
            return this.icdf.ValueAt(random.NextDouble());
        }


        /// <summary>
        /// Gets the lower bound of the distribution support.
        /// </summary>
        /// <value>
        /// The lower bound of the distribution support.
        /// </value>
        public double LowerBound => cdf.Parameters[0];

        /// <summary>
        /// Gets the upper bound of the distribution support.
        /// </summary>
        /// <value>
        /// The upper bound of the distribution support.
        /// </value>
        public double UpperBound => cdf.Parameters[cdf.NumberOfIntervals];

        /// <summary>
        /// Gets the mean of probability distribution.
        /// </summary>
        /// <value>
        /// Mean value of the probability distribution.
        /// </value>
        public override double Mean => mean;

        /// <summary>
        /// Gets the variance of the probability distribution.
        /// </summary>
        /// <value>
        /// The variance of the probability distribution.
        /// </value>
        public override double Variance => variance;

        /// <summary>
        /// Gets the skewness of the probability distribution.
        /// </summary>
        /// <value>
        /// The skewness of the probability distribution.
        /// </value>
        public override double Skewness => skewness;

        /// <summary>
        /// Gets the kurtosis of the probability distribution.
        /// </summary>
        /// <value>
        /// The kurtosis of the probability distribution.
        /// </value>
        public override double Kurtosis => kurtosis;

        /// <summary>
        /// Gets the support interval of this distribution.
        /// </summary>
        /// <value>
        /// An <see cref="Interval" /> struct representing the
        /// interval where this
        /// <see cref="ContinuousDistribution"/> is supported.
        /// </value>
        public override Interval Support =>
            new Interval(LowerBound, UpperBound);

        /// <summary>
        /// Gets a value indicating whether the probability distribution is
        /// symmetrical.
        /// </summary>
        /// <value><c>true</c> if the probability distribution is
        /// symmetrical; otherwise, <c>false</c>.</value>
        public override bool IsSymmetrical => false;
    }
}
