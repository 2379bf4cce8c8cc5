/*
 * Builds a pivot's row and column indexes with int position maps, and flags missing or special-bin
 * levels.
 */
using Extreme.DataAnalysis;

namespace Extreme
{
    internal interface IPivotLevels
    {
        bool ContainsMissing { get; }

        bool ContainsSpecialBins { get; }

        IIndex GetRowIndex(out int[] rowMap);

        IIndex GetColumnIndex(IIndex level, out int[] columnMap);

        int[] GetRowMap(IIndex rowIndex);
    }
}
