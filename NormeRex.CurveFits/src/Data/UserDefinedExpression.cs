using System.Collections.Generic;

namespace NormeRex.CurveFits.Data
{
    /// <summary>
    /// A user equation with a starting estimate and optional limits per coefficient. The values are
    /// numbers as text in the current culture; an empty estimate or a null limit means none given.
    /// </summary>
    public class UserDefinedExpression
    {
        public UserDefinedExpression(string equation, List<Estimate> estimates)
        {
            Equation = equation;
            Estimates = estimates ?? new List<Estimate>();
        }

        public string Equation { get; }

        public List<Estimate> Estimates { get; }

        public class Estimate
        {
            public Estimate(string coefficient, string estimate, string min, string max)
            {
                Coefficient = coefficient;
                Value = estimate;
                Min = min;
                Max = max;
            }

            public string Coefficient { get; }

            public string Value { get; }

            public string Min { get; }

            public string Max { get; }
        }
    }
}
