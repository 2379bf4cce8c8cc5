using System;

namespace Extreme.Statistics.Distributions
{
    /// <summary>The gamma distribution with a shape and a scale parameter.</summary>
    [Serializable]
    public class GammaDistribution : ContinuousDistribution
    {
        readonly double shape, scale;

        public GammaDistribution(double shape, double scale)
        {
            if (!(shape > 0)) throw new ArgumentOutOfRangeException("shape");
            if (!(scale > 0)) throw new ArgumentOutOfRangeException("scale");
            this.shape = shape;
            this.scale = scale;
        }

        public GammaDistribution(double shape) : this(shape, 1.0) { }

        public double ShapeParameter { get { return shape; } }
        public double ScaleParameter { get { return scale; } }

        public override double Mean { get { return shape * scale; } }
        public override double Variance { get { return shape * scale * scale; } }
        public override double Skewness { get { return 2 / Math.Sqrt(shape); } }
        public override double Kurtosis { get { return 6 / shape; } }
        public override Extreme.Mathematics.Interval Support { get { return new Extreme.Mathematics.Interval(0, double.PositiveInfinity); } }

        public override double ProbabilityDensityFunction(double x)
        {
            if (x < 0) return 0;
            if (x == 0) return shape < 1 ? double.PositiveInfinity : shape == 1 ? 1 / scale : 0;
            return Math.Exp(LogProbabilityDensityFunction(x));
        }

        public override double LogProbabilityDensityFunction(double x)
        {
            if (x <= 0) return Math.Log(ProbabilityDensityFunction(x));
            double z = x / scale;
            return (shape - 1) * Math.Log(z) - z - Extreme.Mathematics.Special.LogGamma(shape) - Math.Log(scale);
        }

        public override double DistributionFunction(double x)
        {
            return x <= 0 ? 0 : Extreme.Mathematics.Special.RegularizedGammaP(shape, x / scale);
        }

        public override double SurvivorDistributionFunction(double x)
        {
            return x <= 0 ? 1 : Extreme.Mathematics.Special.RegularizedGammaQ(shape, x / scale);
        }

        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1) throw new ArgumentOutOfRangeException("probability");
            return scale * Extreme.Mathematics.Special.InverseRegularizedGammaP(shape, probability);
        }

        public override double Sample(System.Random random) { return scale * Sample(random, shape); }

        public static double Sample(System.Random random, double shape, double scale) { return scale * Sample(random, shape); }

        /// <summary>Returns a gamma variate with the given shape and unit scale (Marsaglia-Tsang).</summary>
        public static double Sample(System.Random random, double shape)
        {
            if (random == null) throw new ArgumentNullException("random");
            if (shape < 1)
                return Sample(random, shape + 1) * Math.Pow(1 - random.NextDouble(), 1 / shape);
            double d = shape - 1.0 / 3, c = 1 / Math.Sqrt(9 * d);
            while (true)
            {
                double x, v;
                do
                {
                    double u1 = 1 - random.NextDouble(), u2 = random.NextDouble();
                    x = Math.Sqrt(-2 * Math.Log(u1)) * Math.Cos(2 * Math.PI * u2);
                    v = 1 + c * x;
                } while (v <= 0);
                v = v * v * v;
                double u = 1 - random.NextDouble();
                if (Math.Log(u) < 0.5 * x * x + d - d * v + d * Math.Log(v)) return d * v;
            }
        }
    }
}
