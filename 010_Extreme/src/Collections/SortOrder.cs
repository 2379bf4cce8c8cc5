namespace Extreme.Collections
{
    /// <summary>
    /// Enumerates the possible sort orders.
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// None leaves the existing order unchanged.
        /// </summary>
        None = 0,
        Ascending = 1,
        Descending = 2,
    }
}
