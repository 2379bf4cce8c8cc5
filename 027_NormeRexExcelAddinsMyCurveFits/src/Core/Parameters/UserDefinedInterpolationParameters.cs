/*
 * Carries a user-defined equation, its coefficient names and the values for those coefficients as
 * read-only properties. All three are set once in the constructor and never reassigned by this
 * type.
 */
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    public sealed class UserDefinedInterpolationParameters : InterpolationParametersBase
    {
        public IReadOnlyList<double> CoefficientValues { get; }

        public string Equation { get; }

        public IReadOnlyList<string> CoefficientNames { get; }

        public UserDefinedInterpolationParameters(
            IReadOnlyList<double> coefficientValues,
            string equation,
            IReadOnlyList<string> coefficientNames
        )
        {
            CoefficientValues = coefficientValues;
            Equation = equation;
            CoefficientNames = coefficientNames;
        }
    }
}
