/*
 * Evaluates a user-supplied equation as an interpolation curve. CalculateY wraps the parameters in
 * an instance and delegates to the inherited CalcY. GetNonLinearCurve builds the curve by sorting
 * the coefficient names, reordering the values to match, and compiling the equation with them.
 * Computing X from Y is not supported.
 */
using System;
using System.Linq;
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class UserDefinedInterpolation : InterpolationBase<UserDefinedInterpolationParameters>
    {
        /// <summary>
        /// Private, so instances are created only inside CalculateY.
        /// </summary>
        private UserDefinedInterpolation(UserDefinedInterpolationParameters parameters) : base(parameters)
        {
        }

        public static double CalculateX(UserDefinedInterpolationParameters parameters, double calibratorY)
        {
            // Always throws, whatever the arguments.
            throw new NotSupportedException(ErrorBuilder.Build(KnownErrors.CalcXNotImplemented));
        }

        public static double CalculateY(UserDefinedInterpolationParameters parameters, double calibratorX)
        {
            var interpolation = new UserDefinedInterpolation(parameters);
            return interpolation.CalcY(calibratorX);
        }

        protected override INonLinearCurve GetNonLinearCurve()
        {
            var desiredCoefficientIndexOrder = GetDesiredCoefficientIndexOrder();

            var orderedCoefficients = OrderCoefficients(desiredCoefficientIndexOrder);

            // Coefficient values reach the compiled equation in the sorted order of their names,
            // not in the order they were supplied.
            return new UserDefinedCompiledCurve(Parameters.Equation, orderedCoefficients, false);
        }

        private int[] GetDesiredCoefficientIndexOrder()
        {
            // Yields the original positions of the names in sorted order, so names [c, a, b] give
            // [1, 2, 0]. OrderBy is stable, so duplicate names keep their input order.
            var coefficientIndexOrdering = Parameters.CoefficientNames
                .Select((coefficient, index) => new { coefficient, index })
                .OrderBy(x => x.coefficient)
                .Select(x => x.index)
                .ToArray();
            return coefficientIndexOrdering;
        }

        /// <summary>
        /// Example: names [b, a] give the order [1, 0]. Values [vb, va] are then read as
        /// ordered[0]=values[1]=va and ordered[1]=values[0]=vb, which gives [va, vb].
        /// </summary>
        private double[] OrderCoefficients(int[] desiredCoefficientIndexOrder)
        {
            // Length follows the value count, so any slots past the name count stay zero.
            var orderedCoefficients = new double[Parameters.CoefficientValues.Count];

            for (var i = 0; i < desiredCoefficientIndexOrder.Length; i++)
            {
                var index = desiredCoefficientIndexOrder[i];
                var value = Parameters.CoefficientValues[index];

                orderedCoefficients[i] = value;
            }

            return orderedCoefficients;
        }
    }
}
