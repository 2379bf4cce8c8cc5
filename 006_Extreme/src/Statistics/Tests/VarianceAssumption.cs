namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Defines whether to assume that the variances are equal between samples.
    /// </summary>
    public enum VarianceAssumption
    {
        /// <summary>
        /// The variances in the two datasets are not assumed to be equal. This makes 
        /// the result applicable in all cases, but may reduce the power of the 
        /// t-test.
        /// </summary>
        None,
        /// <summary>
        /// The variances in the two datasets are assumed to be equal.
        /// </summary>
        AssumeEqual
    }
}
