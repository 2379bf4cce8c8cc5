/*
 * Holds the four logistic coefficients; the constructor is the only code that assigns them, using
 * the base class's protected setters.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    public sealed class FourPLInterpolationParameters : LogisticCurveInterpolationParametersBase
    {
        public FourPLInterpolationParameters(
            double initialValue,
            double hillSlope,
            double center,
            double finalValue
            )
        {
            InitialValue = initialValue;
            HillSlope = hillSlope;
            Center = center;
            FinalValue = finalValue;
        }
    }
}
