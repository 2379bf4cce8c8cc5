using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NormeRex.CurveFits.Data;
using NormeRex.CurveFits.Fits.NonLinear;
using NormeRex.CurveFits.Utility;

namespace NormeRex.CurveFits.Fits.Compiled
{
    /// <summary>
    /// Fits a user equation in x. Its coefficients, sorted by name, are the fit parameters; each
    /// starts at its estimate (1 when none is given) and stays within its limits.
    /// </summary>
    public class UserDefinedCompiled : NonLinearFitBase
    {
        private readonly string[] _names;
        private readonly Func<double[], double, double> _function;
        private readonly UserDefinedExpression.Estimate[] _estimates;

        public UserDefinedCompiled(CurveFitData data, string equation)
            : this(data, new UserDefinedExpression(equation, null))
        {
        }

        public UserDefinedCompiled(CurveFitData data, UserDefinedExpression expression) : base(data)
        {
            var equation = UserDefinedEquation.PrepareEquation(expression.Equation, true);
            _names = UserDefinedEquation.Coefficients(equation, true, false, true).ToArray();
            if (_names.Length == 0)
                throw new NonLinearFitException("The equation has no coefficients to fit.");
            _function = UserDefinedEquation.Compile(equation, _names);
            _estimates = _names.Select(n => expression.Estimates.FirstOrDefault(e => e.Coefficient == n)).ToArray();
        }

        protected override IReadOnlyList<string> ParameterNames => _names;

        protected override double Evaluate(double[] parameters, double x) => _function(parameters, x);

        protected override double?[] LowerLimits => _estimates.Select(e => Parse(e?.Min)).ToArray();

        protected override double?[] UpperLimits => _estimates.Select(e => Parse(e?.Max)).ToArray();

        protected override double[] InitialEstimates() =>
            _estimates.Select((e, i) =>
            {
                var estimate = Parse(e?.Value);
                if (estimate.HasValue)
                    return estimate.Value;
                double? lower = LowerLimits[i], upper = UpperLimits[i];
                if (lower.HasValue && upper.HasValue)
                    return (lower.Value + upper.Value) / 2;
                return Math.Max(lower ?? 1, Math.Min(upper ?? 1, 1));
            }).ToArray();

        private static double? Parse(string value) =>
            string.IsNullOrWhiteSpace(value) ? null : double.Parse(value, CultureInfo.CurrentCulture);
    }
}
