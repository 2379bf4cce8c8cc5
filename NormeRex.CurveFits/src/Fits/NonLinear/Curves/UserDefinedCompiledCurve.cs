using System;
using System.Linq;
using NormeRex.CurveFits.Utility;

namespace NormeRex.CurveFits.Fits.NonLinear.Curves
{
    /// <summary>
    /// A user equation in x with its coefficients given in name order; it has no inverse.
    /// </summary>
    public class UserDefinedCompiledCurve : NonLinearCurveBase
    {
        private readonly Func<double[], double, double> _function;
        private readonly double[] _coefficients;

        public UserDefinedCompiledCurve(string equation, double[] coefficientsSortedByName, bool isEquationPrepared)
        {
            if (!isEquationPrepared)
                equation = UserDefinedEquation.PrepareEquation(equation, true);
            var names = UserDefinedEquation.Coefficients(equation, true, false, true).ToArray();
            if (names.Length != coefficientsSortedByName.Length)
                throw new ArgumentException($"The equation has {names.Length} coefficients but {coefficientsSortedByName.Length} values were given.");
            _function = UserDefinedEquation.Compile(equation, names);
            _coefficients = coefficientsSortedByName;
        }

        public override bool IsInvertedFunctionImplemented => false;

        internal override double Y(double x) => _function(_coefficients, x);
    }
}
