namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Describes the action to take if missing values are encountered in more than one variable.
    /// </summary>
    public enum MultipleMissingValueAction
    {
        /// <summary>
        /// Default action.
        /// </summary>
        Default,
        /// <summary>
        /// Discard observations with a missing value in any variable.
        /// </summary>
        DiscardListwise = Default,
        /// <summary>
        /// Discard observations pairwise.
        /// </summary>
        DiscardPairwise,
        /// <summary>
        /// Discard as few observations as possible.
        /// </summary>
        DiscardMinimal,
        /// <summary>
        /// Throw an exception if a missing value is encountered.
        /// </summary>
        Fail,
        /// <summary>
        /// Ignore missing values.
        /// </summary>
        Ignore
    }
}
