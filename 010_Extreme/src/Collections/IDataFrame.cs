namespace Extreme.Collections
{
    /// <summary>
    /// Represents a two-dimensional table of columns with row and column indexes.
    /// </summary>
    public interface IDataFrame
    {
        int RowCount { get; }
        int ColumnCount { get; }
        IIndex ColumnIndex { get; }
        IIndex RowIndex { get; }
        IVector this[int index] { get; }
        /// <summary>
        /// Looks up a column by its key in ColumnIndex instead of by position.
        /// </summary>
        IVector GetColumn<C>(C key);
    }
}
