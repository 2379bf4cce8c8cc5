using System;

namespace NormeRex.CurveFits.Fits.NonLinear.Curves
{
    /// <summary>
    /// Shared CalcX/CalcY: a y outside the curve's range (no real x) is a failed prediction.
    /// </summary>
    public abstract class NonLinearCurveBase : INonLinearCurve
    {
        public virtual bool IsInvertedFunctionImplemented => true;

        public PredictResult CalcY(double x)
        {
            try
            {
                return PredictResult.Ok(Y(x));
            }
            catch (Exception e)
            {
                return PredictResult.Fail(e.Message);
            }
        }

        public PredictResult CalcX(double y)
        {
            if (!IsInvertedFunctionImplemented)
                return PredictResult.Fail("The inverse of this curve is not implemented.");
            var x = X(y);
            return double.IsNaN(x)
                ? PredictResult.Fail($"No x value gives y = {y} on this curve.")
                : PredictResult.Ok(x);
        }

        internal abstract double Y(double x);

        internal virtual double X(double y) => double.NaN;
    }

    /// <summary>y = FinalValue + (InitialValue - FinalValue) / (1 + (x / Center)^HillSlope)</summary>
    public class FourParameterLogisticCurve : NonLinearCurveBase
    {
        private readonly double _a, _b, _c, _d;

        public FourParameterLogisticCurve(double initialValue, double hillSlope, double center, double finalValue)
        {
            _a = initialValue; _b = hillSlope; _c = center; _d = finalValue;
        }

        internal override double Y(double x) => _d + (_a - _d) / (1 + Math.Pow(x / _c, _b));

        internal override double X(double y) => _c * Math.Pow((_a - _d) / (y - _d) - 1, 1 / _b);
    }

    /// <summary>y = FinalValue + (InitialValue - FinalValue) / (1 + (x / Center)^HillSlope)^AsymmetryFactor</summary>
    public class FiveParameterLogisticCurve : NonLinearCurveBase
    {
        private readonly double _a, _b, _c, _d, _g;

        public FiveParameterLogisticCurve(double initialValue, double hillSlope, double center, double finalValue, double asymmetryFactor)
        {
            _a = initialValue; _b = hillSlope; _c = center; _d = finalValue; _g = asymmetryFactor;
        }

        internal override double Y(double x) => _d + (_a - _d) / Math.Pow(1 + Math.Pow(x / _c, _b), _g);

        internal override double X(double y) => _c * Math.Pow(Math.Pow((_a - _d) / (y - _d), 1 / _g) - 1, 1 / _b);
    }

    /// <summary>y = Height * exp(-(x - Centre)^2 / (2 RMSWidth^2)); CalcX gives the root at or right of the centre.</summary>
    public class GaussianCurve : NonLinearCurveBase
    {
        private readonly double _h, _c, _w;

        public GaussianCurve(double height, double centre, double rmsWidth)
        {
            _h = height; _c = centre; _w = rmsWidth;
        }

        internal override double Y(double x) => _h * Math.Exp(-(x - _c) * (x - _c) / (2 * _w * _w));

        internal override double X(double y) => _c + Math.Abs(_w) * Math.Sqrt(2 * Math.Log(_h / y));
    }

    /// <summary>y = A + B * exp(RateConstant * x)</summary>
    public class ExponentialBasicCurve : NonLinearCurveBase
    {
        private readonly double _a, _b, _k;

        public ExponentialBasicCurve(double a, double b, double rateConstant)
        {
            _a = a; _b = b; _k = rateConstant;
        }

        internal override double Y(double x) => _a + _b * Math.Exp(_k * x);

        internal override double X(double y) => Math.Log((y - _a) / _b) / _k;
    }

    /// <summary>y = A + B * 2^(-x / HalfLife)</summary>
    public class ExponentialHalfLifeCurve : NonLinearCurveBase
    {
        private readonly double _a, _b, _h;

        public ExponentialHalfLifeCurve(double a, double b, double halfLife)
        {
            _a = a; _b = b; _h = halfLife;
        }

        internal override double Y(double x) => _a + _b * Math.Pow(2, -x / _h);

        internal override double X(double y) => -_h * Math.Log((y - _a) / _b, 2);
    }

    /// <summary>
    /// Rate proportional to the distance from the plateau: y = Y0 + (V0 / K)(1 - exp(-K x)),
    /// so y(0) = Y0 and the slope at 0 is V0.
    /// </summary>
    public class ExponentialDecayCurve : NonLinearCurveBase
    {
        private readonly double _y0, _v0, _k;

        public ExponentialDecayCurve(double y0, double v0, double k)
        {
            _y0 = y0; _v0 = v0; _k = k;
        }

        internal override double Y(double x) => _y0 + _v0 / _k * (1 - Math.Exp(-_k * x));

        internal override double X(double y) => -Math.Log(1 - _k * (y - _y0) / _v0) / _k;
    }

    /// <summary>y = Amplitude * x^Exponent</summary>
    public class PowerCurveCurve : NonLinearCurveBase
    {
        private readonly double _a, _e;

        public PowerCurveCurve(double amplitude, double exponent)
        {
            _a = amplitude; _e = exponent;
        }

        internal override double Y(double x) => _a * Math.Pow(x, _e);

        internal override double X(double y) => Math.Pow(y / _a, 1 / _e);
    }

    /// <summary>y = Vmax * x / (Km + x)</summary>
    public class MichaelisMentenCurve : NonLinearCurveBase
    {
        private readonly double _vmax, _km;

        public MichaelisMentenCurve(double vmax, double km)
        {
            _vmax = vmax; _km = km;
        }

        internal override double Y(double x) => _vmax * x / (_km + x);

        internal override double X(double y)
        {
            var x = _km * y / (_vmax - y);
            return double.IsInfinity(x) ? double.NaN : x;
        }
    }
}
