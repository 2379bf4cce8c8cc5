/*
 * One row of raw cells for x, y and an optional weight; IsWeighted is fixed at construction from
 * whether a weight argument was given.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class RawPoint
    {
        public RawPoint(FunctionArgument x, FunctionArgument y, FunctionArgument weight = null)
        {
            X = x;
            Y = y;
            Weight = weight;
            IsWeighted = weight != null;
        }

        public FunctionArgument X { get; }

        public FunctionArgument Y { get; }

        public FunctionArgument Weight { get; }

        public bool IsWeighted { get; }
    }
}
