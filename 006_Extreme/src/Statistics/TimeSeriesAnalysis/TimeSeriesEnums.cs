using System;

namespace Extreme.Statistics.TimeSeriesAnalysis
{
    /// <summary>
    /// Specifies the deterministic terms of a Dickey-Fuller test.
    /// </summary>
    public enum DickeyFullerTestType
    {
        /// <summary>
        /// NoConstant is the default value.
        /// </summary>
        NoConstant,
        Constant,
        ConstandAndTrend
    }

    /// <summary>
    /// Specifies the kind of exponential smoothing.
    /// </summary>
    public enum ExponentialSmoothingMethod
    {
        /// <summary>
        /// Single is the default value.
        /// </summary>
        Single,
        Double
    }

    /// <summary>
    /// Specifies how the trend of an exponential smoothing model is estimated.
    /// </summary>
    public enum ExponentialSmoothingTrendEstimator
    {
        /// <summary>
        /// Initial is the default value.
        /// </summary>
        Initial,
        Initial2,
        Initial3,
        Complete
    }

    /// <summary>
    /// Specifies the distribution of the innovations of a GARCH model.
    /// </summary>
    public enum GarchInnovationDistribution
    {
        /// <summary>
        /// Normal is the default value.
        /// </summary>
        Normal,
        StudentT,
        StudentTWithFixedDegreesOfFreedom
    }
}
