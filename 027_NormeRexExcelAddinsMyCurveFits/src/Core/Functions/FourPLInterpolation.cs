/*
 * Evaluates a fitted four-parameter logistic curve either way: CalculateY maps x to y, and
 * CalculateX solves for x from y. Each call wraps the parameters in a new instance. The base class
 * constructs the curve and turns construction errors or unsuccessful results into
 * NonLinearFitException.
 */
using NormeRex.CurveFits.Data;
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class FourPLInterpolation : InterpolationBase<FourPLInterpolationParameters>
    {
        private FourPLInterpolation(FourPLInterpolationParameters parameters) : base(parameters)
        {
        }

        public static double CalculateX(FourPLInterpolationParameters parameters, double calibratorY)
        {
            var interpolation = new FourPLInterpolation(parameters);
            return interpolation.CalcX(calibratorY);
        }

        public static double CalculateY(FourPLInterpolationParameters parameters, double calibratorX)
        {
            var interpolation = new FourPLInterpolation(parameters);
            return interpolation.CalcY(calibratorX);
        }

        protected override INonLinearCurve GetNonLinearCurve()
        {
            // Built anew on every evaluation, since nothing holds the curve between calls.
            return new FourParameterLogisticCurve(Parameters.InitialValue, Parameters.HillSlope, Parameters.Center, Parameters.FinalValue);
        }
    }
}
