/*
 * Column collection indexed by a range string, yielding possibly several columns.
 */
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IWorksheetColumns
    {
        IEnumerable<IWorksheetColumn> this[string range] { get; }
    }
}
