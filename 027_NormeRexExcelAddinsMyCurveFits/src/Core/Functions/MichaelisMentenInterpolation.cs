/*
 * Evaluates a fitted Michaelis-Menten curve either way: CalculateY maps x to y, and CalculateX
 * solves for x from y. Each call wraps the parameters in a new instance. The base class builds the
 * curve from Vmax and Km and reports failures as NonLinearFitException.
 */
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class MichaelisMentenInterpolation : InterpolationBase<MichaelisMentenInterpolationParameters>
    {
        /// <summary>
        /// Private, so the static methods are the only entry points.
        /// </summary>
        private MichaelisMentenInterpolation(MichaelisMentenInterpolationParameters parameters) : base(parameters)
        {
        }

        public static double CalculateX(MichaelisMentenInterpolationParameters parameters, double calibratorY)
        {
            var interpolation = new MichaelisMentenInterpolation(parameters);
            return interpolation.CalcX(calibratorY);
        }

        public static double CalculateY(MichaelisMentenInterpolationParameters parameters, double calibratorX)
        {
            var interpolation = new MichaelisMentenInterpolation(parameters);
            return interpolation.CalcY(calibratorX);
        }

        protected override INonLinearCurve GetNonLinearCurve()
        {
            return new MichaelisMentenCurve(Parameters.Vmax, Parameters.Km);
        }
    }
}
