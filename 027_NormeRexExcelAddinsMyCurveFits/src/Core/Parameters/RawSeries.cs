/*
 * Holds the parsed x, y and optional weight vectors before they are zipped into rows; a null
 * weights list marks the series as unweighted, which skips the weights length check.
 */
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class RawSeries
    {
        public RawSeries(
            IReadOnlyList<FunctionArgument> x,
            IReadOnlyList<FunctionArgument> y,
            IReadOnlyList<FunctionArgument> weights = null)
        {
            X = x;
            Y = y;
            Weights = weights;
            IsWeighted = weights != null;
        }

        public IReadOnlyList<FunctionArgument> X { get; }

        public IReadOnlyList<FunctionArgument> Y { get; }

        public IReadOnlyList<FunctionArgument> Weights { get; }

        public bool IsWeighted { get; }
    }
}
