namespace NormeRex.CurveFits.Fits.NonLinear.Curves
{
    public interface INonLinearCurve
    {
        bool IsInvertedFunctionImplemented { get; }

        /// <summary>The x at which the curve takes the value y.</summary>
        PredictResult CalcX(double y);

        /// <summary>The curve's value at x.</summary>
        PredictResult CalcY(double x);
    }

    public class PredictResult
    {
        public bool Success { get; private set; }

        public double Result { get; private set; }

        public string ErrorMessage { get; private set; }

        public static PredictResult Ok(double result) => new PredictResult { Success = true, Result = result };

        public static PredictResult Fail(string errorMessage) => new PredictResult { ErrorMessage = errorMessage, Result = double.NaN };
    }
}
