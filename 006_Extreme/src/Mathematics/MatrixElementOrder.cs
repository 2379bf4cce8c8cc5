using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Specifies the ordering of the elements of a matrix.
    /// </summary>
    public enum MatrixElementOrder
    {
        /// <summary>
        /// Rows are stored in contiguous locations.
        /// </summary>
        RowMajor = 101,
        /// <summary>
        /// Columns are stored in contiguous locations.
        /// </summary>
        ColumnMajor = 102,
        /// <summary>
        /// Vector or row or column-one matrix where ordering is not relevant.
        /// </summary>
        NotApplicable = 0x00
    }
}
