/*
 * A grouping laid out in two dimensions with its own row and column indexes, so GetIndexes takes a
 * row and column position pair.
 */
using System.Collections;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Interface implemented by pivot tables classes.
    /// </summary>
    public interface IPivot: IGrouping
    {
        IIndex RowIndex { get; }
        IIndex ColumnIndex { get; }

        IEnumerable<int> GetIndexes(int rowIndex, int columnIndex);
    }
}
