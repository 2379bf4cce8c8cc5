/*
 * Evaluates a fitted exponential half-life curve either way: CalculateY maps x to y, and
 * CalculateX solves for x from y. Each call wraps the parameters in a new instance. The base class
 * builds the curve from A, B and HalfLife on that call and reports failures as
 * NonLinearFitException.
 */
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class ExponentialHalfLifeInterpolation : InterpolationBase<ExponentialHalfLifeInterpolationParameters>
    {
        private ExponentialHalfLifeInterpolation(ExponentialHalfLifeInterpolationParameters parameters) : base(parameters)
        {
        }

        public static double CalculateX(ExponentialHalfLifeInterpolationParameters basicParameters, double calibratorY)
        {
            var interpolation = new ExponentialHalfLifeInterpolation(basicParameters);
            return interpolation.CalcX(calibratorY);
        }

        public static double CalculateY(ExponentialHalfLifeInterpolationParameters basicParameters, double calibratorX)
        {
            var interpolation = new ExponentialHalfLifeInterpolation(basicParameters);
            return interpolation.CalcY(calibratorX);
        }

        protected override INonLinearCurve GetNonLinearCurve()
        {
            // Arguments are positional, so this order decides which coefficient each value
            // becomes.
            return new ExponentialHalfLifeCurve(Parameters.A, Parameters.B, Parameters.HalfLife);
        }
    }
}
