/*
 * Base holding curve data, which only derived classes can assign.
 */
using NormeRex.CurveFits.Data;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal abstract class FittingParametersBase
    {
        public CurveFitData CurveFitData { get; protected set; }
    }
}
