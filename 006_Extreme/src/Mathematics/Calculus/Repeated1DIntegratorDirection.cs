namespace Extreme.Mathematics.Calculus
{
    /// <summary>
    /// The variable over which the inner integration is performed.
    /// </summary>
    public enum Repeated1DIntegratorDirection
    {
        /// <summary>
        /// The x variable.
        /// </summary>
        X,
        /// <summary>
        /// The y variable.
        /// </summary>
        Y
    }
}
