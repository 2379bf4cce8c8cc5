/*
 * Describes the variable scale·X, where X follows the wrapped continuous distribution. Each member
 * converts its argument or its result through the positive scale factor and then delegates to the
 * wrapped distribution. The Scheffé post hoc test uses this type to stretch an F distribution by
 * the number of categories minus one.
 */
using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme
{
	internal class ScaledDistribution : ContinuousDistribution
	{
		ContinuousDistribution distribution;
		double scale;

		public ScaledDistribution(ContinuousDistribution distribution, double scale)
		{
			if (distribution == null)
				throw new ArgumentNullException("distribution");
			// A zero factor would make every x / scale a division by zero, and a negative one
			// would reverse the order of the support and of the distribution function.
			if (scale <= 0)
				throw new ArgumentOutOfRangeException("scale");

			this.distribution = distribution;
			this.scale = scale;
		}

		public override double DistributionFunction(double x)
		{
			return this.distribution.DistributionFunction(x / this.scale);
		}

		public override double ProbabilityDensityFunction(double x)
		{
			// This is the change of variables for scale·X: the density at x is f(x/scale)/scale.
			// With scale 2 the curve is stretched to twice its width and halved in height, so its
			// total area stays 1.
			return this.distribution.ProbabilityDensityFunction(x / this.scale) / this.scale;
		}

		public override double InverseDistributionFunction(double probability)
		{
			return this.scale * this.distribution.InverseDistributionFunction(probability);
		}

		public override bool IsSymmetrical
		{
			get
			{
				return this.distribution.IsSymmetrical;
			}
		}

		public override double Sample(Random random)
		{
			return this.scale * this.distribution.Sample(random);
		}

		public override double Mean
		{
			get
			{
				return this.scale * this.distribution.Mean;
			}
		}

		public override double Variance
		{
			get
			{
				return this.scale * this.scale * this.distribution.Variance;
			}
		}

		public override double MomentFunction(int order, double x)
		{
			return this.distribution.MomentFunction(order, x / this.scale) * Elementary.Pow(this.scale, order);
		}

		public override Interval Support
		{
			get
			{
				return new Interval(this.distribution.Support.LowerBound * this.scale,
					this.distribution.Support.UpperBound * this.scale);
			}
		}
	}
}
