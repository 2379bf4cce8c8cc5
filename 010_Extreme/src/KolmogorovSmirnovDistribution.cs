/*
 * Gives the cumulative distribution of the statistic D as one minus a limiting tail function,
 * evaluated at x scaled by the square root of the effective sample size. The two-sample
 * constructor uses the effective size nm/(n+m). Only the distribution function is computed; Mean
 * returns 0 and the other moments, density and sampling throw.
 */
using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme
{
	// Distribution of the Kolmogorov-Smirnov test statistic.
	internal class KolmogorovSmirnovDistribution : ContinuousDistribution
	{
		private double numberOfObservations;
		private double sqrtNumberOfObservations;


		public KolmogorovSmirnovDistribution(int numberOfObservations)
		{
			this.numberOfObservations = numberOfObservations;
			sqrtNumberOfObservations = Math.Sqrt(this.numberOfObservations);
		}

		public KolmogorovSmirnovDistribution(int n, int m)
		{
			// For n = 4 and m = 12 this gives 48/16 = 3.
			this.numberOfObservations = (double)n * m / ((double)n + m);
			sqrtNumberOfObservations = Math.Sqrt(this.numberOfObservations);
		}


		public override string StatisticSymbol
		{
			get { return "D"; }
		}


		private static double Kinf(double x)
		{
			// Small arguments give a tail of exactly 1, so the CDF is 0.
			if (x < 0.27)
				return 1.0;

			if (x < 1.0)
			{
				double a = -1.2337005501361697 / (x * x);

				return 1.0 - 2.5066282746310007 / x * (Math.Exp(a) + Math.Exp(9.0 * a) + Math.Exp(25.0 * a));
			}
			else
			{
				double s = 0.0;
				double z = Math.Exp(-2.0 * x * x);
				double z2 = z;
				double w = z * z;
				double k = 1.0;
				// Alternating sum of q, q⁴, q⁹, … with q = exp(-2x²), since z advances by w = q²
				// per step; stops once a term reaches 1e-16.
				do
				{
					s += k * z2;
					k = -k;
					z *= w;
					z2 *= z;
				}
				while (z2 > 1e-16);

				return 2.0 * s;
			}
		}


		public override double DistributionFunction(double x)
		{
			double t = sqrtNumberOfObservations * x;
			return 1.0 - Kinf(t);
		}


		#region Unsupported members

		public override double Mean
		{
			get { return 0.0; }
		}

		public override double Sample(Random random)
		{
			throw new NotSupportedException();
		}

		public override double ProbabilityDensityFunction(double x)
		{
			throw new NotSupportedException();
		}

		public override double Variance
		{
			get { throw new NotSupportedException(); }
		}

		public override double Skewness
		{
			get { throw new NotSupportedException(); }
		}

		public override double Kurtosis
		{
			get { throw new NotSupportedException(); }
		}

		#endregion
	}
}
