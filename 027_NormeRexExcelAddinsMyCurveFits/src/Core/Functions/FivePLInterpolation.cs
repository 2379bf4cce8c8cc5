/*
 * Evaluates a fitted five-parameter logistic curve either way: CalculateY maps x to y, and
 * CalculateX solves for x from y. Every call builds a new instance and, through the base class, a
 * new curve, so nothing is cached between calls.
 */
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class FivePLInterpolation : InterpolationBase<FivePLInterpolationParameters>
    {
        private FivePLInterpolation(FivePLInterpolationParameters parameters) : base(parameters)
        {
        }

        public static double CalculateX(FivePLInterpolationParameters parameters, double calibratorY)
        {
            var interpolation = new FivePLInterpolation(parameters);
            return interpolation.CalcX(calibratorY);
        }

        public static double CalculateY(FivePLInterpolationParameters parameters, double calibratorX)
        {
            var interpolation = new FivePLInterpolation(parameters);
            return interpolation.CalcY(calibratorX);
        }

        protected override INonLinearCurve GetNonLinearCurve()
        {
            // The first four arguments match the four-parameter version, and AsymmetryFactor is
            // added last.
            return new FiveParameterLogisticCurve(Parameters.InitialValue, Parameters.HillSlope, Parameters.Center, Parameters.FinalValue, Parameters.AsymmetryFactor);
        }
    }
}
