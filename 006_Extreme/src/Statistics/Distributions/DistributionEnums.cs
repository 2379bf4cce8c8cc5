namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Specifies how the parameters of a distribution are estimated.
    /// </summary>
    public enum EstimationMethod
    {
        /// <summary>
        /// Default is the zero value and so the one an uninitialized field gets.
        /// </summary>
        Default,
        MatchingMoments,
        MaximumLikelihood
    }

    /// <summary>
    /// Specifies the family of a Johnson distribution.
    /// </summary>
    public enum JohnsonDistributionType
    {
        /// <summary>
        /// Normal is the default value.
        /// </summary>
        Normal,
        Unbounded,
        Bounded,
        LogNormal
    }

    /// <summary>
    /// Specifies the variant of the Pareto distribution.
    /// </summary>
    public enum ParetoDistributionVariant
    {
        /// <summary>
        /// OneParameter is the default value.
        /// </summary>
        OneParameter,
        TwoParameter
    }
}
