/*
 * Models the Pareto distribution in two forms selected by ParetoDistributionVariant. The
 * one-parameter form lives on [scale, ∞) with P(X > x) = (scale/x)^shape. The two-parameter form
 * is that law shifted left by scale, so it lives on [0, ∞) with P(X > x) =
 * (scale/(x+scale))^shape. Each instance method branches on the stored variant. Sampling and the
 * inverse distribution function invert the closed-form distribution function, and the variance,
 * skewness and kurtosis are shared by both forms because a shift leaves them unchanged.
 */
using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents the Pareto distribution.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <preliminary/>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Shape={ShapeParameter}, scale={ScaleParameter}")]
    public class ParetoDistribution : ContinuousDistribution
    {
        /// <summary>
        /// Both are checked to be positive in the constructor, so later divisions by scale and by
        /// shape are by nonzero values.
        /// </summary>
        double shape, scale;
        ParetoDistributionVariant variant;

        /// <summary>
        /// Creates a new <see cref="ParetoDistribution"/>.
        /// </summary>
        /// <param name="shape">The shape parameter.</param>
        public ParetoDistribution(double shape, double scale)
            : this(shape, scale, ParetoDistributionVariant.OneParameter)
        {
        }

        /// <summary>
        /// Creates a new <see cref="ParetoDistribution"/>.
        /// </summary>
        /// <param name="shape">The shape parameter.</param>
        public ParetoDistribution(double shape, double scale, ParetoDistributionVariant variant)
        {
            if (shape <= 0)
                throw new ArgumentOutOfRangeException("shape");

            if (scale <= 0)
                throw new ArgumentOutOfRangeException("scale");

            this.shape = shape;
            this.scale = scale;
            this.variant = variant;
        }

        /// <summary>
        /// Generates random numbers from the Pareto distribution.
        /// </summary>
        /// <param name="random">A random number generator.</param>
        /// <param name="shape">The shape parameter of the Pareto distribution.</param>
        /// <param name="scale">The scale parameter of the Pareto distribution.</param>
        public static double Sample(Random random, double shape, double scale)
        {
            Validation.NotNull(random, "random");

            if (shape <= 0)
                throw new ArgumentOutOfRangeException("shape");
            if (scale <= 0)
                throw new ArgumentOutOfRangeException("scale");

            // NextDouble lies in [0, 1), so 1 − U lies in (0, 1] and the power stays finite. With
            // shape 2, scale 1 and U = 0.75, the result is 0.25^(−0.5) = 2.
            return scale * Math.Pow(1 - random.NextDouble(), -1 / shape);
        }

        /// <summary>
        /// Computes the probability density function of this distribution.
        /// </summary>
        public override double ProbabilityDensityFunction(double x)
        {
            if (variant == ParetoDistributionVariant.TwoParameter)
            {
                if (x < 0)
                    return 0;

                // shape/scale·(scale/(x+scale))^(shape+1). For shape 2, scale 1 and x = 1, this
                // gives 2·0.125 = 0.25.
                return shape / scale * Math.Pow(scale / (x + scale), shape + 1);
            }
            else
            {
                if (x < scale)
                    return 0;

                return shape / scale * Math.Pow(scale / x, shape + 1);
            }
        }

        public override double LogProbabilityDensityFunction(double x)
        {
            if (variant == ParetoDistributionVariant.TwoParameter)
            {
                if (x < 0)
                    return double.NegativeInfinity;

                // Log1PlusX(x/scale) equals ln((x+scale)/scale), the logarithm of the reciprocal
                // of the base used in the density.
                return Math.Log(shape / scale) - Elementary.Log1PlusX(x / scale) * (shape + 1);
            }
            else
            {
                if (x < scale)
                    return double.NegativeInfinity;

                return Math.Log(shape / scale) + Math.Log(scale / x) * (shape + 1);
            }
        }

        /// <summary>
        /// Returns the partial moment ∫ t^order f(t) dt from the lower end of the support up to x.
        /// Order 0 is the distribution function.
        /// </summary>
        public override double MomentFunction(int order, double x)
        {
            Validation.Positive(order, 0, "order");

            if (order == 0)
                return DistributionFunction(x);

            if (variant == ParetoDistributionVariant.TwoParameter)
            {
                if (x <= 0)
                    return 0;

                switch (order)
                {
                    case 1:
                        // The closed form has (1 − shape) as a divisor, so shape = 1 uses the
                        // logarithmic limit.
                        if (shape == 1)
                            return scale * (Elementary.Log1PlusX(x / scale) + scale / (scale + x) - 1);
                        // With shape 2, scale 1 and x → ∞, this gives ((0) − 1)/(−1) = 1, matching
                        // the mean scale/(shape − 1).
                        return ((scale + shape * x)
                            * Math.Pow(scale / (scale + x), shape) - scale)
                            / (1 - shape);

                    case 2:
                        // With shape 3, scale 1 and x → ∞, this gives 2/((−2)(−1)) = 1, the second
                        // moment 2·scale²/((shape−1)(shape−2)).
                        return (2 * scale * scale - Math.Pow(scale / (scale + x), shape)
                            * (2 * scale * shape * x + (shape - 1) * shape * x * x + 2 * scale * scale))
                            / ((1 - shape) * (2 - shape));

                    default:
                        // Orders above 2 fall back to the base class computation.
                        return base.MomentFunction(order, x);
                }
            }

            else
            {
                if (x <= scale)
                    return 0;

                // Partial moment from scale up to x. When order equals shape it is logarithmic.
                if (order == shape)
                    return shape * Math.Pow(scale, shape) * Math.Log(x / scale);
                // shape·scale^shape·(x^(k−shape) − scale^(k−shape))/(k − shape). For shape 3,
                // scale 1, order 1 and x = 2, this is 3·(0.25 − 1)/(−2) = 1.125.
                return shape * Math.Pow(scale, shape)
                    * (Math.Pow(x, order - shape) - Math.Pow(scale, order - shape))
                    / (order - shape);
            }
        }

        public override double DistributionFunction(double x)
        {
            if (variant == ParetoDistributionVariant.TwoParameter)
            {
                if (x <= 0)
                    return 0;

                // For shape 2, scale 1 and x = 1, the result is 1 − 0.25 = 0.75.
                return 1 - Math.Pow(scale / (x + scale), shape);
            }

            else
            {
                if (x < scale)
                    return 0;

                return 1 - Math.Pow(scale / x, shape);
            }
        }

        /// <summary>
        /// Computes the inverse of the distribution function.
        /// </summary>
        /// <param name="probability">The cumulative probability for which the inverse distribution function should be evaluated.</param>
        /// <returns>A number <i>x</i> such that <c>DistributionFunction(x) = probability</c>.</returns>

        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");

            if (variant == ParetoDistributionVariant.TwoParameter)
            {
                // Inverts 1 − (scale/(x+scale))^shape. For shape 2, scale 1 and p = 0.75, this
                // gives 2 − 1 = 1, while the one-parameter branch gives 2. At p = 1 the power of
                // zero is +∞.
                return scale * Math.Pow(1 - probability, -1 / shape) - scale;
            }

            else
            {
                return scale * Math.Pow(1 - probability, -1 / shape);
            }
        }

        /// <summary>
        /// Generates random numbers from the Pareto distribution.
        /// </summary>

        public override double Sample(Random random)
        {
            Validation.NotNull(random, "random");

            if (variant == ParetoDistributionVariant.TwoParameter)
            {
                // U and 1 − U have the same uniform law, so applying the power to NextDouble
                // directly matches the inversion used in InverseDistributionFunction.
                return scale * Math.Pow(random.NextDouble(), -1 / shape) - scale;
            }

            else
            {
                return scale * Math.Pow(random.NextDouble(), -1 / shape);
            }
        }

        public override double Mean
        {
            get
            {
                // The mean is finite only for shape > 1. The two-parameter value is reduced by
                // scale, giving scale/(shape − 1).
                if (shape <= 1)
                    return double.NaN;

                if (variant == ParetoDistributionVariant.TwoParameter)
                {
                    return shape * scale / (shape - 1) - scale;
                }

                else
                {
                    return shape * scale / (shape - 1);
                }
            }
        }

        public override double Variance
        {
            get
            {
                if (shape <= 2)
                    return double.PositiveInfinity;

                // The formula is the same for both variants because the shift does not change the
                // spread. For shape 3 and scale 1, the variance is 3/(4·1) = 0.75.
                return shape * scale * scale / ((shape - 1) * (shape - 1) * (shape - 2));
            }
        }

        public override double Skewness
        {
            get
            {
                if (shape <= 3)
                    return double.NaN;

                // Defined only for shape > 3. It does not depend on scale or on the shift.
                return Math.Sqrt((shape - 2) / shape) * 2 * (shape + 1) / (shape - 3);
            }
        }

        public override double Kurtosis
        {
            get
            {
                if (shape <= 4)
                    return double.NaN;

                // Excess kurtosis, which is why 3 is subtracted. It needs shape > 4 and is the
                // same for both variants.
                return 3 * (shape - 2) * (3 * shape * shape + shape + 2) / (shape * (shape - 3) * (shape - 4)) - 3;
            }
        }

        public override Interval Support
        {
            get
            {
                // Lower bound is 0 for the shifted form and scale for the one-parameter form,
                // matching the zero branches of the density and distribution function.
                if (variant == ParetoDistributionVariant.TwoParameter)
                    return new Interval(0, double.PositiveInfinity);
                else
                    return new Interval(scale, double.PositiveInfinity);
            }
        }

        /// <summary>
        /// Gets the scale parameter of this distribution.
        /// </summary>
        public double ScaleParameter
        {
            get { return scale; }
        }

        /// <summary>
        /// Gets the shape parameter of this distribution.
        /// </summary>
        public double ShapeParameter
        {
            get { return shape; }
        }

        /// <summary>
        /// Gets the variant used by this distribution.
        /// </summary>
        public ParetoDistributionVariant Variant
        {
            get { return variant; }
        }
    }
}
