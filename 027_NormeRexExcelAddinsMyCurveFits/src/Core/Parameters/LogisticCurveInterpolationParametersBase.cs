/*
 * Shares the four logistic values between the 4PL and 5PL parameter sets; the setters are
 * protected, so only derived types assign them.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    public abstract class LogisticCurveInterpolationParametersBase : InterpolationParametersBase
    {
        public double InitialValue { get; protected set; }

        public double HillSlope { get; protected set; }

        public double Center { get; protected set; }

        public double FinalValue { get; protected set; }
    }
}
