using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Describes a matrix dimension.
    /// </summary>
    public enum Dimension
    {
        /// <summary>
        /// Dimension defining the rows.
        /// </summary>
        Rows = 0,
        /// <summary>
        /// Dimension defining the columns.
        /// </summary>
        Columns = 1
    }
}
