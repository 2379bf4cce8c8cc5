namespace Extreme.Collections
{
    /// <summary>
    /// Represents a grouping along both rows and columns.
    /// </summary>
    public interface IPivot : IGrouping
    {
        /// <summary>
        /// Row and column indexes label the two grouping axes of the pivot.
        /// </summary>
        IIndex RowIndex { get; }
        IIndex ColumnIndex { get; }
    }
}
