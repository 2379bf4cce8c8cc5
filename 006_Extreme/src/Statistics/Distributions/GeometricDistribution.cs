using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
	using Random = System.Random;
	/// <summary>
    /// Represents a probability distribution to model probabilities of values
    /// of a geometrically distributed random variable. The mass function is
    /// (1-p)^x p for x=0,1,..., where p is the probability of success.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Probability of success={ProbabilityOfSuccess}")]
    public class GeometricDistribution : DiscreteDistribution
    {
        /// <summary>
        /// p is the probability of success. The support is x = 0, 1, 2, ... (failures before the
        /// first success).
        /// </summary>
        private double p;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GeometricDistribution"/> class.
        /// </summary>
        /// <param name="probabilityOfSuccess">Probability of success.</param>
        public GeometricDistribution(double probabilityOfSuccess)
        {
            if (probabilityOfSuccess < 0 || probabilityOfSuccess > 1)
                throw new ArgumentOutOfRangeException("probabilityOfSuccess");
            this.p = probabilityOfSuccess;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeometricDistribution"/> class.
        /// </summary>
        /// <param name="variable">Vector representing observations from a 
        /// geometric distribution.</param>
        public GeometricDistribution(Vector<double> variable)
        {
            Check.NotNull(variable, "variable");
            // A negative sample mean cannot come from this distribution. It would also push p
            // outside [0, 1].
            if (Extreme.Statistics.Stats.Mean(variable) < 0)
                throw new ArgumentException("Samples from a geometric distribution cannot be negative.");
            // Fit by the method of matching moments.
            this.p = 1 / (Extreme.Statistics.Stats.Mean(variable) + 1);
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Returns a random deviate from a geometric distribution with the specified
        /// probability of success.
        /// </summary>
        /// <param name="random">A Random instance that serves as a random number source.</param>
        /// <param name="probabilityOfSuccess">Probability of success on each sample.</param>
        public static int Sample(Random random, double probabilityOfSuccess)
        {
            Check.NotNull(random, "random");
            if (probabilityOfSuccess < 0 || probabilityOfSuccess > 1) throw new ArgumentOutOfRangeException("probabilityOfSuccess");
            // p = 1 always yields 0. Returning early keeps Log(0) out of the divisor below.
            if (probabilityOfSuccess == 1)
                return 0;
            else
                return (int)System.Math.Floor(System.Math.Log(random.NextDouble()) / System.Math.Log(1 - probabilityOfSuccess));
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Calculates the probability of obtaining a specific value of the random variable.
        /// </summary>
        /// <param name="n">Value of the random variable.</param>
        public override double Probability(int n)
        {
            if (n < 0)
                return 0;
            // Mass p(1-p)^n. For example, p = 0.5 and n = 2 give 0.125.
            return p * Elementary.Pow(1-p, n);
        }

        /// <summary>
        /// Calculates the value of the distribution function for a given value
        /// of the random variable.
        /// </summary>
        /// <param name="n">Value of the random variable.</param>
        /// <returns>Probability that the random variable will have a value
        /// less than or equal to <paramref name="n"/>.</returns>
        public override double DistributionFunction(int n)
        {
            if (n < 0)
                return 0;

            // The tail beyond n has probability (1-p)^(n+1). For example, p = 0.5 and n = 1 give
            // 0.75.
            return 1 - Elementary.Pow(1-p, n+1);
        }


        /// <summary>
        /// Calculates the value of the inverse of the distribution
        /// function (the quantile function) numerically.
        /// </summary>
        /// <param name="probability">Probability, between 0 and 1.</param>
        /// <returns>The value of the random variable for which there is
        /// a probability of <paramref name="probability"/>
        /// of getting a lower value.</returns>
        /// <remarks>The value returned is the smallest number n with
        /// the property <c>Probability(n) &gt;= p</c>.</remarks>
        public override Int32 InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");
            // Machine epsilon is added so that probability 1 does not take Log1PlusX(-1) = log 0.
            // The int cast truncates toward zero. For example, p = 0.5 and probability 0.8 give
            // ln(0.2)/ln(0.5) = 2.32, which becomes 2.
            return (int)(Elementary.Log1PlusX(2.220446049250313e-16 - probability) / Elementary.Log1PlusX(-p));
        }

        /// <summary>
        /// Returns a random deviate from this distribution.
        /// </summary>
        /// <param name="random">A Random instance that serves as a random number source.</param>
        public override Int32 Sample(Random random)
        {
            Check.NotNull(random, "random");
            if (p == 1)
                return 0;
            else
                return (int)System.Math.Floor(System.Math.Log(random.NextDouble()) / System.Math.Log(1 - p));
        }

        /// <summary>
        /// Returns a string representation of this distribution.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Geom({0})", p);
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Gets the parameter defining the shape of the sample distribution.
        /// Sometimes referred to as p.
        /// </summary>
        public double ProbabilityOfSuccess
        {
            get { return p; }
        }

        /// <summary>
        /// Gets the distribution mean.
        /// </summary>
        public override double Mean
        {
            get { return (1 - p) / p; }
        }

        /// <summary>
        /// Gets the distribution variance.
        /// </summary>
        public override double Variance
        {
            get { return (1 - p) / (p * p); }
        }

        /// <summary>
        /// Gets the distribution skewness.
        /// </summary>
        public override double Skewness
        {
            // These moment formulas divide by p or by 1-p, so they assume 0 < p < 1.
            get { return (2 - p) / System.Math.Sqrt(1 - p); }
        }

        /// <summary>
        /// Gets the distribution kurtosis.
        /// </summary>
        public override double Kurtosis
        {
            get { return 5 - p + 1 / (1 - p); }
        }
        #endregion
    }
}
