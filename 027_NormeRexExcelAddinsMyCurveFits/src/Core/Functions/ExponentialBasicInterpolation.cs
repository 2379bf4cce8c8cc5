/*
 * Provides the basic exponential curve's two static interpolation entry points, shaped to fit the
 * calculator signature used by the worksheet functions. Each call builds a short-lived instance
 * around the parsed parameters and calls the inherited CalcX or CalcY, with the curve built from
 * A, B and RateConstant.
 */
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class ExponentialBasicInterpolation : InterpolationBase<ExponentialBasicInterpolationParameters>
    {
        private ExponentialBasicInterpolation(ExponentialBasicInterpolationParameters parameters) : base(parameters)
        {
        }

        public static double CalculateX(ExponentialBasicInterpolationParameters parameters, double calibratorY) =>
            new ExponentialBasicInterpolation(parameters).CalcX(calibratorY);

        public static double CalculateY(ExponentialBasicInterpolationParameters parameters, double calibratorX) =>
            new ExponentialBasicInterpolation(parameters).CalcY(calibratorX);

        protected override INonLinearCurve GetNonLinearCurve() =>
            new ExponentialBasicCurve(Parameters.A, Parameters.B, Parameters.RateConstant);
    }
}
