/*
 * Evaluates a fitted power curve either way: CalculateY maps x to y, and CalculateX solves for x
 * from y. Each call builds a new instance. The base class constructs the curve from Amplitude and
 * Exponent and wraps construction errors and failed results in NonLinearFitException.
 */
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class PowerCurveInterpolation : InterpolationBase<PowerCurveInterpolationParameters>
    {
        private PowerCurveInterpolation(PowerCurveInterpolationParameters parameters) : base(parameters)
        {
        }

        public static double CalculateX(PowerCurveInterpolationParameters parameters, double calibratorY)
        {
            var interpolation = new PowerCurveInterpolation(parameters);
            return interpolation.CalcX(calibratorY);
        }

        public static double CalculateY(PowerCurveInterpolationParameters parameters, double calibratorX)
        {
            var interpolation = new PowerCurveInterpolation(parameters);
            return interpolation.CalcY(calibratorX);
        }

        protected override INonLinearCurve GetNonLinearCurve()
        {
            return new PowerCurveCurve(Parameters.Amplitude, Parameters.Exponent);
        }
    }
}
