/*
 * Parameters for a user-defined fit without estimates: curve data plus equation text, with the
 * constructor throwing ArgumentNullException if either is null.
 */
using System;

using NormeRex.CurveFits.Data;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal sealed class UserDefinedFittingParameters : UserDefinedFittingParametersBase
    {
        public UserDefinedFittingParameters(CurveFitData fitData, string equation)
        {
            CurveFitData = fitData ?? throw new ArgumentNullException(nameof(fitData));
            Equation = equation ?? throw new ArgumentNullException(nameof(equation));
        }
    }
}
