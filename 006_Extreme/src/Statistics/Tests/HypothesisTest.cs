using System;
using System.Globalization;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// The base class of hypothesis tests. A derived class computes the test statistic and sets
    /// the distribution it follows under the null hypothesis; the p-value, critical values and
    /// the decision follow from those and from <see cref="HypothesisType"/>.
    /// </summary>
    public abstract partial class HypothesisTest : ISummarizable
    {
        HypothesisType hypothesisType;
        double significanceLevel = 0.05;
        double statistic;
        bool resultsValid;

        protected HypothesisTest() : this(HypothesisType.TwoTailed) { }

        protected HypothesisTest(HypothesisType hypothesisType)
        {
            this.hypothesisType = hypothesisType;
        }

        protected HypothesisTest(HypothesisType hypothesisType, double significanceLevel, ContinuousDistribution distribution)
            : this(hypothesisType)
        {
            SignificanceLevel = significanceLevel;
            Distribution = distribution;
        }

        /// <summary>Marks the statistic as out of date (after the data changed).</summary>
        protected void InvalidateResults() { resultsValid = false; }

        /// <summary>Computes the statistic unless it is up to date.</summary>
        protected void EnsureResults()
        {
            if (resultsValid) return;
            statistic = CalculateStatistic();
            resultsValid = true;
        }

        public virtual string Name { get { return "Hypothesis test"; } }

        public HypothesisType HypothesisType
        {
            get { return hypothesisType; }
            set { hypothesisType = value; }
        }

        public double SignificanceLevel
        {
            get { return significanceLevel; }
            set
            {
                if (value <= 0 || value >= 1) throw new ArgumentOutOfRangeException("value");
                significanceLevel = value;
            }
        }

        /// <summary>The distribution of the statistic under the null hypothesis.</summary>
        public ContinuousDistribution Distribution { get; protected set; }

        protected abstract double CalculateStatistic();

        public double Statistic { get { EnsureResults(); return statistic; } }

        /// <summary>The probability, under the null hypothesis, of a statistic at least as extreme as the one found.</summary>
        public double PValue
        {
            get
            {
                EnsureResults();
                switch (hypothesisType)
                {
                    case HypothesisType.OneTailedLower:
                        return Distribution.DistributionFunction(statistic);
                    case HypothesisType.OneTailedUpper:
                        return Distribution.SurvivorDistributionFunction(statistic);
                    default:
                        double lower = Distribution.DistributionFunction(statistic);
                        return Math.Min(1.0, 2 * Math.Min(lower, Distribution.SurvivorDistributionFunction(statistic)));
                }
            }
        }

        /// <summary>The value below which the null hypothesis is rejected at <paramref name="significanceLevel"/>.</summary>
        public double GetLowerCriticalValue(double significanceLevel)
        {
            EnsureResults();
            switch (hypothesisType)
            {
                case HypothesisType.OneTailedLower: return Distribution.InverseDistributionFunction(significanceLevel);
                case HypothesisType.OneTailedUpper: return double.NegativeInfinity;
                default: return Distribution.InverseDistributionFunction(significanceLevel / 2);
            }
        }

        /// <summary>The value above which the null hypothesis is rejected at <paramref name="significanceLevel"/>.</summary>
        public double GetUpperCriticalValue(double significanceLevel)
        {
            EnsureResults();
            switch (hypothesisType)
            {
                case HypothesisType.OneTailedLower: return double.PositiveInfinity;
                case HypothesisType.OneTailedUpper: return Distribution.InverseDistributionFunction(1 - significanceLevel);
                default: return Distribution.InverseDistributionFunction(1 - significanceLevel / 2);
            }
        }

        public double GetLowerCriticalValue() { return GetLowerCriticalValue(significanceLevel); }
        public double GetUpperCriticalValue() { return GetUpperCriticalValue(significanceLevel); }

        public bool Reject() { return Reject(significanceLevel); }
        public bool Reject(double significanceLevel) { return PValue < significanceLevel; }

        public virtual Interval GetConfidenceInterval(double confidenceLevel) { throw new NotSupportedException(); }
        public Interval GetConfidenceInterval() { return GetConfidenceInterval(1 - significanceLevel); }

        public string Summarize() { return Summarize(SummaryOptions.Descriptives); }

        public virtual string Summarize(SummaryOptions options)
        {
            return string.Format(CultureInfo.CurrentCulture,
                "{0}\nTest statistic: {1:G6}\nP-value: {2:G6}\nReject the null hypothesis at the {3} level: {4}\n",
                Name, Statistic, PValue, significanceLevel, Reject());
        }

        public override string ToString() { return Summarize(); }

        internal static InvalidOperationException SampleNotSpecified() { return new InvalidOperationException("The sample has not been specified."); }
    }
}
