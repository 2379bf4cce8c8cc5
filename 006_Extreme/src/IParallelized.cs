namespace Extreme
{
    /// <summary>
    /// An object whose operations may run in parallel.
    /// </summary>
    public interface IParallelized
    {
        /// <summary>
        /// Gets or sets the largest number of concurrent tasks; -1 means no limit.
        /// </summary>
        int MaxDegreeOfParallelism { get; set; }
    }
}
