/*
 * Parameters for a user-defined fit that also carry per-coefficient estimates and bounds in a
 * UserDefinedExpression. The constructor stores all three arguments as given, without null checks.
 */
using NormeRex.CurveFits.Data;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal sealed class UserDefinedAdvancedFittingParameters : UserDefinedFittingParametersBase
    {
        public UserDefinedExpression UserDefinedExpression { get; }

        public UserDefinedAdvancedFittingParameters(CurveFitData fitData, string equation, UserDefinedExpression userDefinedExpression)
        {
            CurveFitData = fitData;
            Equation = equation;
            UserDefinedExpression = userDefinedExpression;
        }
    }
}
