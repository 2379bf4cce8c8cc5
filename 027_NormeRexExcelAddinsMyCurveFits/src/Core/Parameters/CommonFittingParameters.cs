/*
 * Holds the curve data for a built-in fit, and throws ArgumentNullException if it is created
 * without it.
 */
using System;

using NormeRex.CurveFits.Data;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal sealed class CommonFittingParameters : FittingParametersBase
    {
        public CommonFittingParameters(CurveFitData fitData)
        {
            CurveFitData = fitData ?? throw new ArgumentNullException(nameof(fitData));
        }
    }
}
