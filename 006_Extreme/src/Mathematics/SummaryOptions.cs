namespace Extreme.Mathematics
{
    /// <summary>
    /// Enumeration representing options for the 
    /// series summarization function.
    /// </summary>
    public enum SummaryOptions
    {
        /// <summary>
        /// Summarize the series by computing some common descriptive
        /// statistics and determining missing values.
        /// </summary>
        Descriptives,
        /// <summary>
        /// Like <see cref="SummaryOptions.Descriptives"/>, but creates detailed output
        /// in case of limited dimensions.
        /// </summary>
        Detailed,
        /// <summary>
        /// Brief summary.
        /// </summary>
        Brief
    }
}
