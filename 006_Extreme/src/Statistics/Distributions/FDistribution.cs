using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;

namespace Extreme.Statistics.Distributions
{
	using Random = System.Random;
	/// <summary>
    /// Represents a probability distribution to model probabilities of values
    /// of F-ratios.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Numerator d.o.f. {NumeratorDegreesOfFreedom}, denominator d.o.f.={DenominatorDegreesOfFreedom}")]
    public class FDistribution : ContinuousDistribution
    {
        #region Private fields

        /// <summary>
        /// Degrees of freedom as passed to the constructor; they are not range-checked.
        /// </summary>
        double nu1;
        double nu2;
        /// <summary>
        /// beta is the density's normalizing factor (nu1/nu2)^(nu1/2) / B(nu1/2, nu2/2). beta0 is
        /// the bare Beta function value.
        /// </summary>
        double beta;
        double beta0;
        /// <summary>
        /// These are created lazily on the first instance Sample call. Until then they are null.
        /// </summary>
        ChiSquareDistribution chi21;
        ChiSquareDistribution chi22;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FDistribution"/> class.
        /// </summary>
        /// <param name="numeratorDegreesOfFreedom">Numerator degrees of freedom.</param>
        /// <param name="denominatorDegreesOfFreedom">Denominator degrees of freedom.</param>
        public FDistribution(double numeratorDegreesOfFreedom, double denominatorDegreesOfFreedom)
        {
            Construct(numeratorDegreesOfFreedom, denominatorDegreesOfFreedom);
        }

        private void Construct(double nu1, double nu2)
        {
            this.nu1 = nu1;
            this.nu2 = nu2;

            // Precompute the constants so that each density call only does the two Pow calls.
            this.beta0 = Special.Beta(nu1 / 2, nu2 / 2);
            this.beta = System.Math.Pow(nu1 / nu2, nu1 / 2) / beta0;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Returns a random deviate from an F distribution with the given numerator
        /// and denominator degrees of freedom.
        /// </summary>
        /// <param name="random">A Random instance that serves as a random number source.</param>
        /// <param name="numeratorDegreesOfFreedom">Numerator degrees of freedom.</param>
        /// <param name="denominatorDegreesOfFreedom">Denominator degrees of freedom.</param>
        public static double Sample(Random random, double numeratorDegreesOfFreedom, double denominatorDegreesOfFreedom)
        {
            Check.NotNull(random, "random");
            double nu1 = numeratorDegreesOfFreedom;
            double nu2 = denominatorDegreesOfFreedom;
            
            // Inversion: x is a Beta(nu1/2, nu2/2) deviate drawn from a uniform value.
            double x = Special.InverseRegularizedBeta(nu1 / 2, nu2 / 2, random.NextDouble());

            // Map the Beta deviate to an F value with nu2*x / (nu1*(1-x)). For example, nu1 = nu2
            // = 2 and x = 0.5 give 1.
            return x * nu2 / (nu1 - x * nu1);
        }

        #endregion

        #region Method overrides

        /// <summary>
        /// Calculates the value of the distribution function for a given value
        /// of the random variable.
        /// </summary>
        /// <param name="x">Value of the random variable.</param>
        /// <returns>Probability that the random variable is less than or equal
        /// to <paramref name="x"/>.</returns>
        public override double DistributionFunction(double x)
        {
            // The support starts at 0, so negative values have no probability.
            if (x < 0)
                return 0;

            // The Beta argument is y/(nu2+y). The two branches give the same value in exact
            // arithmetic.
            double y = nu1 * x;
            double z;
            // For large y, the form 1/(1+nu2/y) is used. When y is infinite it gives 1 instead of
            // the NaN that inf/inf would give. For example, nu1 = 2, nu2 = 4, x = 3 gives y = 6
            // and z = 0.6.
            if (y > nu2)
            {
                z = 1 / (1 + nu2 / y);
            }
            else
            {
                z = y / (nu2 + y);
            }
            return Special.RegularizedBeta(nu1 / 2, nu2 / 2, z);
        }

        /// <summary>
        /// Calculates the value of the probability density function for
        /// a given value of the random variable.
        /// </summary>
        /// <param name="x">Value of the random variable.</param>
        /// <returns>The probability that the random variable has the
        /// given value.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            // Return 0 at x = 0 too. Otherwise Pow(0, nu1/2-1) would be infinite when nu1 < 2.
            if (x <= 0)
                return 0;
            return beta * System.Math.Pow(x, nu1 / 2 - 1) / System.Math.Pow(1 + nu1 * x / nu2, (nu1 + nu2) / 2);
        }

        /// <summary>
        /// Calculates the value of the inverse of the distribution
        /// function (the quantile function) numerically.
        /// </summary>
        /// <param name="probability">Probability, between 0 and 1.</param>
        /// <returns>The value of the random variable for which there is
        /// a probability of <paramref name="probability"/>
        /// of getting a lower value.</returns>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");
            
            // Same Beta-to-F mapping as the static Sample, applied to the given probability.
            double y = Special.InverseRegularizedBeta(nu1 / 2, nu2 / 2, probability);

            return y * nu2 / (nu1 - y * nu1);
        }

        /// <summary>
        /// Returns a random deviate from this distribution.
        /// </summary>
        /// <param name="random">A Random instance that serves as a random number source.</param>
        public override double Sample(Random random)
        {
            Check.NotNull(random, "random");
            if (chi21 == null)
            {
                chi21 = new ChiSquareDistribution(nu1);
                chi22 = new ChiSquareDistribution(nu2);
            }

            // An F variate is the ratio of two chi-square variates, each divided by its own
            // degrees of freedom.
            return (chi21.Sample(random) / nu1) / (chi22.Sample(random) / nu2);
        }

        /// <summary>
        /// Returns a string representation of this distribution.
        /// </summary>
        public override string ToString()
        {
            return string.Format("F({0},{1})", NumeratorDegreesOfFreedom, DenominatorDegreesOfFreedom);
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Gets the symbol used to represent the F-statistic.
        /// </summary>
        public override string StatisticSymbol
        {
            get { return "F"; }
        }
        /// <summary>
        /// Gets the degrees of freedom in the denominator of the underlying
        /// chi-square variables.
        /// </summary>
        public double DenominatorDegreesOfFreedom
        {
            get { return nu2; }
        }

        /// <summary>
        /// Gets the degrees of freedom in the numerator of the underlying
        /// chi-square variables.
        /// </summary>
        public double NumeratorDegreesOfFreedom
        {
            get { return nu1; }
        }

        /// <summary>
        /// Gets the distribution mean.
        /// </summary>
        public override double Mean
        {
            get
            {
                // The mean exists only for nu2 > 2. For example, nu2 = 10 gives 10/8 = 1.25.
                if (nu2 <= 2)
                    return double.NaN;
                else
                    return nu2 / (nu2 - 2);
            }
        }

        /// <summary>
        /// Gets the distribution variance.
        /// </summary>
        public override double Variance
        {
            get
            {
                // The variance exists only for nu2 > 4. Below that, NaN is returned.
                if (nu2 <= 4)
                    return double.NaN;
                else
                    return 2 * nu2 * nu2 * (nu1 + nu2 - 2) / (nu1 * (nu2 - 2) * (nu2 - 2) * (nu2 - 4));
            }
        }

        /// <summary>
        /// Gets the distribution skewness.
        /// </summary>
        public override double Skewness
        {
            get
            {
                // NaN is returned for nu2 below 6.
                if (nu2 < 6)
                    return double.NaN;
                else
                    return 2 * (2 * nu1 + nu2 - 2) / (nu2 - 6) * System.Math.Sqrt(2 * (nu2 - 4) / nu1 / (nu1 + nu2 - 2));
            }
        }

        /// <summary>
        /// Gets the distribution kurtosis.
        /// </summary>
        public override double Kurtosis
        {
            get
            {
                // NaN is returned for nu2 below 8.
                if (nu2 < 8)
                    return double.NaN;
                else
                    return 12 *
                        ((nu2 - 2) * (nu2 - 2) * (nu2 - 4) + nu1 * (nu1 + nu2 - 2) * (5 * nu2 - 22)) /
                        (nu1 * (nu2 - 6) * (nu2 - 8) * (nu1 + nu2 - 2));
            }
        }

        /// <summary>
        /// Gets the support of the distribution.
        /// </summary>
        public override Interval Support
        {
            get
            {
                return new Interval(0, double.PositiveInfinity);
            }
        }
        #endregion
    }
}
