/*
 * Evaluates a fitted exponential decay curve either way: CalculateY maps x to y, and CalculateX
 * solves for x from y. Each call wraps the parameters in a new instance. The base class then
 * builds the curve from Y0, V0 and K and reports failures as NonLinearFitException.
 */
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class ExponentialDecayInterpolation : InterpolationBase<ExponentialDecayInterpolationParameters>
    {
        /// <summary>
        /// Private, so the two static methods are the only way to create an instance.
        /// </summary>
        private ExponentialDecayInterpolation(ExponentialDecayInterpolationParameters parameters) : base(parameters)
        {
        }

        public static double CalculateX(ExponentialDecayInterpolationParameters parameters, double calibratorY)
        {
            var interpolation = new ExponentialDecayInterpolation(parameters);
            return interpolation.CalcX(calibratorY);
        }

        public static double CalculateY(ExponentialDecayInterpolationParameters parameters, double calibratorX)
        {
            var interpolation = new ExponentialDecayInterpolation(parameters);
            return interpolation.CalcY(calibratorX);
        }

        protected override INonLinearCurve GetNonLinearCurve()
        {
            return new ExponentialDecayCurve(Parameters.Y0, Parameters.V0, Parameters.K);
        }
    }
}
