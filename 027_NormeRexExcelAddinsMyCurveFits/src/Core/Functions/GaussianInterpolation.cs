/*
 * Evaluates a fitted Gaussian curve either way: CalculateY maps x to y, and CalculateX asks for x
 * from y. CalculateX succeeds only if the curve reports an inverse as implemented; otherwise the
 * base class raises a CalcXNotImplemented error.
 */
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class GaussianInterpolation : InterpolationBase<GaussianInterpolationParameters>
    {
        private GaussianInterpolation(GaussianInterpolationParameters parameters) : base(parameters)
        {
        }

        public static double CalculateX(GaussianInterpolationParameters parameters, double calibratorY)
        {
            var interpolation = new GaussianInterpolation(parameters);
            return interpolation.CalcX(calibratorY);
        }

        public static double CalculateY(GaussianInterpolationParameters parameters, double calibratorX)
        {
            var interpolation = new GaussianInterpolation(parameters);
            return interpolation.CalcY(calibratorX);
        }

        protected override INonLinearCurve GetNonLinearCurve()
        {
            // Built from Height, Centre and RMSWidth, passed in that positional order.
            return new GaussianCurve(Parameters.Height, Parameters.Centre, Parameters.RMSWidth);
        }
    }
}
