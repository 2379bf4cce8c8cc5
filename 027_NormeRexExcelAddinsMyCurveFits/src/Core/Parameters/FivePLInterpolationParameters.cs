/*
 * Holds parsed five-parameter logistic coefficients: the four values shared with the other
 * logistic set, assigned through the base class's protected setters, plus an asymmetry factor that
 * only this type carries.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    public sealed class FivePLInterpolationParameters : LogisticCurveInterpolationParametersBase
    {
        public double AsymmetryFactor { get; }

        public FivePLInterpolationParameters(
            double initialValue,
            double hillSlope,
            double center, 
            double finalValue,
            double asymmetryFactor
            )
        {
            InitialValue = initialValue;
            HillSlope = hillSlope;
            Center = center;
            FinalValue = finalValue;
            AsymmetryFactor = asymmetryFactor;
        }
    }
}
