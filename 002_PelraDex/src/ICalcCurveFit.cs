/*
 * Fits a five- or four-parameter logistic curve to paired X and Y arrays with the
 * Extreme.Mathematics nonlinear curve fitter and returns the fitted parameters through an out
 * array. Both methods take the same steps: wrap the arrays as vectors, seed the fitter from the
 * curve's own estimate, choose a weighting from a numeric code, fit, then copy the curve's
 * properties out in a fixed order.
 */
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.Curves.Nonlinear;

namespace PelraDex
{
    public class CCalcCurveFit : I_CalcCurveFit
    {
        public int Calc5PLfit(int WeightedBy, int nValues, double[] Xvalues, double[] Yvalues, out double[] Params)
        {
            DenseVector<double> x = Vector.Create(Xvalues);
            DenseVector<double> y = Vector.Create(Yvalues);

            // Fit
            NonlinearCurveFitter fitter = new NonlinearCurveFitter();
            FiveParameterLogisticCurve curve = new FiveParameterLogisticCurve();

            fitter.Curve = curve;
            fitter.XValues = x;
            fitter.YValues = y;
            // initial guess to improve convergence
            fitter.InitialGuess = curve.GetInitialFitParameters(x, y);
            // Weighting codes are 0 for unweighted, then 1 to 4 for 1/x, 1/y, 1/x² and 1/y². Any
            // other code assigns no weight function here.
            if((WeightedBy == 0))
                fitter.WeightFunction = null;
            else if (WeightedBy == 1)
                fitter.WeightFunction = WeightFunctions.OneOverX;
            else if (WeightedBy == 2)
                fitter.WeightFunction = WeightFunctions.OneOverY;
            else if (WeightedBy == 3)
                fitter.WeightFunction = WeightFunctions.OneOverXSquared;
            else if (WeightedBy == 4)
                fitter.WeightFunction = WeightFunctions.OneOverYSquared;
            // Fitting updates the curve object's parameters, so the values are read back from
            // curve and not from the fitter.
            fitter.Fit();

            // Callers index the result in this order: initial value, final value, center, Hill
            // slope, asymmetry factor.
            Params = new double[5];
            Params[0] = curve.InitialValue;
            Params[1] = curve.FinalValue;
            Params[2] = curve.Center;
            Params[3] = curve.HillSlope;
            Params[4] = curve.AsymmetryFactor;
            // The method has no other return value; it returns 1 whenever it reaches this point.
            return 1;
        }

        /// <summary>
        /// Same steps as Calc5PLfit, with a four-parameter curve and no asymmetry factor.
        /// </summary>
        public int Calc4PLfit(int WeightedBy, int nValues, double[] Xvalues, double[] Yvalues, out double[] Params)
        {
            DenseVector<double> x = Vector.Create(Xvalues);
            DenseVector<double> y = Vector.Create(Yvalues);

            // Fit
            NonlinearCurveFitter fitter = new NonlinearCurveFitter();
            FourParameterLogisticCurve curve = new FourParameterLogisticCurve();

            fitter.Curve = curve;
            fitter.XValues = x;
            fitter.YValues = y;
            // initial guess to improve convergence
            fitter.InitialGuess = curve.GetInitialFitParameters(x, y);
            if ((WeightedBy == 0))
                fitter.WeightFunction = null;
            else if (WeightedBy == 1)
                fitter.WeightFunction = WeightFunctions.OneOverX;
            else if (WeightedBy == 2)
                fitter.WeightFunction = WeightFunctions.OneOverY;
            else if (WeightedBy == 3)
                fitter.WeightFunction = WeightFunctions.OneOverXSquared;
            else if (WeightedBy == 4)
                fitter.WeightFunction = WeightFunctions.OneOverYSquared;
            fitter.Fit();

            // The four entries use the same order as the first four of the five-parameter result.
            Params = new double[4];
            Params[0] = curve.InitialValue;
            Params[1] = curve.FinalValue;
            Params[2] = curve.Center;
            Params[3] = curve.HillSlope;
            return 1;
        }
    }

    /// <summary>
    /// Both methods share one signature: weighting code, count, X and Y arrays, and the fitted
    /// parameters as an out array.
    /// </summary>
    public interface I_CalcCurveFit
    {
        int Calc5PLfit(int WeightedBy, int nValues, double[] Xvalues, double[] Yvalues, out double[] Params);
        int Calc4PLfit(int WeightedBy, int nValues, double[] Xvalues, double[] Yvalues, out double[] Params);
    }
}
