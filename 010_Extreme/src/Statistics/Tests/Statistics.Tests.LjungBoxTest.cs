using eac = Extreme.Mathematics;

namespace Extreme.Statistics.Tests
{
    /// <summary>Represents the Ljung-Box test for autocorrelation.</summary>
    /// <remarks>
    /// <para>The Ljung-Box tests the null hypothesis ρ1 = ρ2 = ... = ρh 
    /// = 0. Thus, it is a one-sided upper test.</para>
    /// </remarks>
    public sealed class LjungBoxTest : OneSampleTest
    {
        #region Private fields

        private int order;
        private int fitDegreesOfFreedom;

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance.</summary>
        /// <param name="sample">The sample to test. The sample vector is
        /// interpreted as an equidistant time series of observations.</param>
        /// <param name="order">The number of observations to include.</param>
        /// <param name="fitDegreesOfFreedom">The number observations that
        /// have been subtracted from the data to smooth them to obtain a
        /// stationary series.</param>
        /// <remarks>
        /// <para>The Ljung-Box is also known as the modified Box-Pierce
        /// test.</para>
        /// </remarks>
        public LjungBoxTest(eac::Vector<double> sample, int order,
            int fitDegreesOfFreedom) : base(sample, HypothesisType.OneTailedUpper, 0.05, null)
        {
            if (order <= 0)
                throw new System.ArgumentOutOfRangeException("order");
            // Zero is allowed and is what the two-argument constructor passes.
            if (fitDegreesOfFreedom < 0)
                throw new System.ArgumentOutOfRangeException("fitDegreesOfFreedom");

            this.order = order;
            this.fitDegreesOfFreedom = fitDegreesOfFreedom;
        }

        /// <summary>Initializes a new instance.</summary>
        /// <param name="sample">The sample to test. The sample vector is
        /// interpreted as an equidistant time series of observations.</param>
        /// <param name="order">The number of observations to include.</param>
        public LjungBoxTest(eac::Vector<double> sample, int order) : this (sample, order, 0)
        {
        }

        #endregion

        #region Test-specific methods and properties

        /// <inheritdoc/>
        public override string Name
        {
            get { return "Ljung-Box test"; }
        }

        /// <inheritdoc/>
        protected override double CalculateStatistic()
        {
            // The autocorrelation vector must hold entries up to index order, since the loop reads
            // acf[order].
            eac::Vector<double> acf =
                TimeSeriesAnalysis.TimeSeriesFunctions.AutocorrelationFunction(this.Sample, order);

            int n = this.Sample.Length;

            double q = 0;
            for (int i = 1; i <= order; i++)
            {
                // Index 0 of the autocorrelation vector is skipped, so the loop starts at lag 1; n
                // − i is positive only while order is below the sample length.
                q += (acf[i] * acf[i]) / (n - i);
            }

            // Degrees of freedom are order minus fitDegreesOfFreedom and are rebuilt on each
            // calculation, so later changes to Order or FitDegreesOfFreedom take effect here; this
            // value is not checked to be positive.
            this.Distribution =
                new Distributions.ChiSquareDistribution(order - fitDegreesOfFreedom);
            // Q = n(n+2)·Σ acf[i]²/(n−i); e.g. n=10, order=2, acf[1]=0.5, acf[2]=0.2 gives
            // q=0.25/9+0.04/8≈0.0328, so Q≈3.93.
            return n*(n + 2d)*q;
        }

        /// <summary>Gets or sets the order of the autoregression.</summary>
        public int Order
        {
            get { return order; }
            set
            {
                if (value <= 0)
                    throw new System.ArgumentOutOfRangeException("value");
                order = value;
            }
        }

        /// <summary>Gets or sets the number of degrees of freedom used
        /// to fit the data series to be stationary.</summary>
        public int FitDegreesOfFreedom
        {
            get { return fitDegreesOfFreedom; }
            // Unlike the constructor, this setter accepts negative values.
            set { fitDegreesOfFreedom = value; }
        }

        #endregion

        /// <inheritdoc/>
        public override string Summarize(eac::SummaryOptions options)
        {
            EnsureStatisticCalculated();

            // The order line is placed before the base summary text.
            return string.Format("Order: {0}\n", Order) +
                base.Summarize(options);
        }
    }
}
