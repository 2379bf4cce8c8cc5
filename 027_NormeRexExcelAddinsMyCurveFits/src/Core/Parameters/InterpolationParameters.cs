/*
 * Immutable holders for the coefficients of the built-in interpolation curves, one class per curve
 * shape, each taking its values in constructor order and exposing them through get-only
 * properties.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    public class ExponentialBasicInterpolationParameters : InterpolationParametersBase
    {
        public double A { get; }
        public double B { get; }
        public double RateConstant { get; }

        /// <summary>
        /// The parser fills this from a three-cell vector in the order a, b, rate constant, so this
        /// argument order is what ties each cell to its property.
        /// </summary>
        public ExponentialBasicInterpolationParameters(double a, double b, double rateConstant)
        {
            A = a;
            B = b;
            RateConstant = rateConstant;
        }
    }

    public class ExponentialDecayInterpolationParameters : InterpolationParametersBase
    {
        public double Y0 { get; }
        public double V0 { get; }
        public double K { get; }

        /// <summary>
        /// Read from cells in the order y0, v0, k.
        /// </summary>
        public ExponentialDecayInterpolationParameters(double y0, double v0, double k)
        {
            Y0 = y0;
            V0 = v0;
            K = k;
        }
    }

    public class ExponentialHalfLifeInterpolationParameters : InterpolationParametersBase
    {
        public double A { get; }
        public double B { get; }
        public double HalfLife { get; }

        public ExponentialHalfLifeInterpolationParameters(double a, double b, double halfLife)
        {
            A = a;
            B = b;
            HalfLife = halfLife;
        }
    }

    public class GaussianInterpolationParameters : InterpolationParametersBase
    {
        public double Height { get; }
        public double Centre { get; }
        public double RMSWidth { get; }

        /// <summary>
        /// Cells map to height, centre and RMS width in that order, and all three are plain
        /// doubles, so swapping arguments here would silently swap the user's columns.
        /// </summary>
        public GaussianInterpolationParameters(double height, double centre, double rmsWidth)
        {
            Height = height;
            Centre = centre;
            RMSWidth = rmsWidth;
        }
    }

    public class MichaelisMentenInterpolationParameters : InterpolationParametersBase
    {
        public double Vmax { get; }
        public double Km { get; }

        /// <summary>
        /// Two cells, Vmax then Km.
        /// </summary>
        public MichaelisMentenInterpolationParameters(double vmax, double km)
        {
            Vmax = vmax;
            Km = km;
        }
    }

    public class PowerCurveInterpolationParameters : InterpolationParametersBase
    {
        public double Amplitude { get; }
        public double Exponent { get; }

        /// <summary>
        /// Two cells, amplitude then exponent.
        /// </summary>
        public PowerCurveInterpolationParameters(double amplitude, double exponent)
        {
            Amplitude = amplitude;
            Exponent = exponent;
        }
    }
}
