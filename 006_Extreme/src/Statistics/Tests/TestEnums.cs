namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Specifies whether a test distribution is exact or approximate.
    /// </summary>
    public enum Exactness
    {
        /// <summary>
        /// Default is zero, so an unset value asks for the default choice.
        /// </summary>
        Default = 0,
        Exact = 1,
        Approximate = 2
    }

    /// <summary>
    /// Specifies the alternative hypothesis of a test.
    /// </summary>
    public enum HypothesisType
    {
        /// <summary>
        /// The values are distinct bits 1, 2 and 4. Zero is not a member, so a default-initialized
        /// value matches no named member.
        /// </summary>
        OneTailedLower = 1,
        OneTailedUpper = 2,
        TwoTailed = 4
    }

    /// <summary>
    /// Specifies the location measure used in Levene's test.
    /// </summary>
    public enum LeveneTestLocationMeasure
    {
        /// <summary>
        /// Mean is -1, so Median (0) is the default value.
        /// </summary>
        Mean = -1,
        Median = 0,
        TrimmedMean = 1
    }

    /// <summary>
    /// Specifies whether samples are paired.
    /// </summary>
    public enum SamplePairing
    {
        /// <summary>
        /// Unpaired is the default value.
        /// </summary>
        Unpaired,
        Paired
    }
}
