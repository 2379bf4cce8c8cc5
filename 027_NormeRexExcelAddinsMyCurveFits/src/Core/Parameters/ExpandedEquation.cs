/*
 * Holds an equation string with its ordered coefficient names; the estimates parsers check how
 * many user estimates were given against these names.
 */
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class ExpandedEquation
    {
        public ExpandedEquation(string equation, IReadOnlyList<string> coefficients)
        {
            Equation = equation;
            Coefficients = coefficients;
        }

        public string Equation { get; }

        public IReadOnlyList<string> Coefficients { get; }
    }
}
