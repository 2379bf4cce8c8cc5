/*
 * Provides the distribution of the studentized range q for a given number of means and error
 * degrees of freedom; in the shown code the Tukey-type post hoc comparisons use it.
 * DistributionFunction integrates numerically. InverseDistributionFunction runs a secant search
 * seeded by a closed-form approximation. The density is a numerical derivative of the distribution
 * function, built on first use. Mean and variance are not supported.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Optimization;
using Extreme.Statistics.Distributions;

namespace Extreme
{
	internal class StudentizedRangeDistribution : ContinuousDistribution
	{
		double degreesOfFreedom;
		double numberOfVariables;
		private Func<double, double> probabilityDensityFunction;

		/// <summary>
		/// The argument order is number of means first, then degrees of freedom, while the private
		/// helpers take degrees of freedom before ranges.
		/// </summary>
		public StudentizedRangeDistribution(double numberOfVariables, double degreesOfFreedom)
		{
			this.numberOfVariables = numberOfVariables;
			this.degreesOfFreedom = degreesOfFreedom;
		}

		public override string StatisticSymbol
		{
			get
			{
				return "q";
			}
		}

		public override double DistributionFunction(double x)
		{
			return CumulativeProbability(x, this.degreesOfFreedom, this.numberOfVariables);
		}

		public override double ProbabilityDensityFunction(double x)
		{
			if (probabilityDensityFunction == null)
			{
				probabilityDensityFunction = FunctionMath.GetNumericalDifferentiator(DistributionFunction);
			}

			return probabilityDensityFunction(x);
		}

		public override double InverseDistributionFunction(double probability)
		{
			return Quantile(probability, this.degreesOfFreedom, this.numberOfVariables);
		}

		public override double Mean
		{
			get { throw new NotSupportedException(); }
		}

		public override double Variance
		{
			get { throw new NotSupportedException(); }
		}

		public double DegreesOfFreedom
		{
			get { return this.degreesOfFreedom; }
		}

		public double NumberOfVariables
		{
			get { return this.numberOfVariables; }
		}

		public override bool IsSymmetrical
		{
			get { return false; }
		}

		double CumulativeProbability(double q, double df, double ranges)
		{
			double[] coefficients = new double[] { 0.0, 0.318309886, -0.00268132716, 0.00347222222, 0.0833333333 };
			double probability = 0.0;

			// Invalid parameters and q ≤ 0 give probability 0 rather than an exception.
			if (df < 1 || ranges < 2 || q <= 0)
				return probability;

			double step = 0.45 * Math.Pow(ranges, -0.2);
			double center = 0.5 * Math.Log(ranges);
			double exponent = ranges - 1;
			double logScale = Math.Log(ranges * step * 0.39894228);
			double dfStep = 0.45 / Math.Sqrt(df);
			// Above 120 degrees of freedom the inner sum over the variance estimate is skipped,
			// and the outer sum alone is used.
			bool finiteDf = !(df > 120);

			if (finiteDf)
			{
				double halfDf = 0.5 * df;
				double factor;
				if (df == 1)
					factor = 0.193064705;
				else if (df == 2)
					factor = 0.293525326;
				else
					factor = Math.Sqrt(halfDf) * coefficients[1]
						/ (1 + ((coefficients[2] / halfDf + coefficients[3]) / halfDf + coefficients[4]) / halfDf);
				logScale = Math.Log(factor * ranges * step * dfStep);
			}

			double offset = step;
			// nodes and logWeights cache the inner points across all outer points. Slots 1–15 hold
			// positive steps and 16–30 negative steps, and a value ≤ 0 marks a slot not yet
			// filled.
			double[] nodes = new double[31];
			double[] logWeights = new double[31];
			nodes[1] = -1;
			nodes[16] = -1;
			double previousTerm = 1;
			double termBefore = 1;

			// Pass i visits z = center ± (i−1)·step. Pass 1 gives a single point, because offset
			// is 0 and the do-loop exits at once; later passes give both signs.
			for (int i = 1; i <= 15; i++)
			{
				offset -= step;
				do
				{
					offset = -offset;
					double z = center + offset;
					double term = 0;

					// After the first seven passes, a point is skipped once the term two points
					// back has fallen to 1e-4 or less.
					if (!(termBefore <= 0.0001) || i <= 7)
					{
						double logDensity = logScale - 0.5 * z * z;
						double upperTail = NormalTail(z, true);
						// difference is the probability that a standard normal lies between z−q
						// and z. It is raised to the power ranges−1 and weighted by the normal
						// density at z.
						double difference = NormalTail(z - q, true) - upperTail;
						if (difference > 0)
							term = Math.Exp(logDensity + exponent * Math.Log(difference));

						if (finiteDf)
						{
							int start = -15;
							// Runs twice: first with positive dfStep over slots 1–15, then, after
							// the sign flip, with negative steps over slots 16–30. The second flip
							// restores the positive sign for the next point.
							do
							{
								start += 15;
								for (int j = 1; j <= 15; j++)
								{
									int index = j + start;
									if (nodes[index] <= 0)
									{
										double t = dfStep * j;
										if (j < 15)
											nodes[index + 1] = -1;
										double expT = Math.Exp(t);
										nodes[index] = q * expT;
										// Each node rescales q by e^t, and the log weight df·(t +
										// 0.5 − 0.5e^{2t}) weights that scale of the variance
										// estimate.
										logWeights[index] = df * (t + 0.5 - 0.5 * expT * expT);
									}

									double contribution = 0;
									difference = NormalTail(z - nodes[index], true) - upperTail;
									if (difference > 0)
										contribution = Math.Exp(logDensity + logWeights[index] + exponent * Math.Log(difference));
									term += contribution;

									if (!(contribution > 3e-05) && (index > 3 || i > 7))
										break;
								}
								dfStep = -dfStep;
							} while (dfStep < 0);
						}
					}

					probability += term;
					// After the first seven passes, two successive terms at or below 1e-4 end the
					// sum early.
					if (i > 7 && term <= 0.0001 && previousTerm <= 0.0001)
						return probability;

					termBefore = previousTerm;
					previousTerm = term;
				} while (offset > 0);
			}

			return probability;
		}

		double Quantile(double probability, double df, double ranges)
		{
			// Only probabilities from 0.9 to 0.99 are accepted; anything else throws.
			if (df < 1 || ranges < 2 || probability < 0.9 || probability > 0.99)
				throw new ArgumentException();

			double x0 = InitialQuantile(probability, df, ranges);
			double y0 = CumulativeProbability(x0, df, ranges);
			double result = x0;

			if (Math.Abs(y0 - probability) < 0.001)
				return result;

			double target = 0;
			if (y0 > probability)
				y0 = 1.75 * probability - 0.75 * y0;
			// The second starting point aims past the target by an amount based on the first
			// point's error, clamped to 0.8–0.995 so the approximation stays usable.
			if (y0 < probability)
				target = probability + (probability - y0) * (1 - probability) / (1 - y0) * 0.75;
			if (target < 0.8)
				target = 0.8;
			if (target > 0.995)
				target = 0.995;

			double x1 = InitialQuantile(target, df, ranges);
			// This is a secant step between the two points; it falls back to the midpoint when
			// their errors differ by 1e-4 or less. The point with the smaller error is kept as x0,
			// and the search stops once it is within 0.005 or after seven steps.
			for (int iteration = 2; iteration <= 8; iteration++)
			{
				double y1 = CumulativeProbability(x1, df, ranges);
				double error0 = y0 - probability;
				double error1 = y1 - probability;
				result = 0.5 * (x0 + x1);
				double slope = error1 - error0;
				if (Math.Abs(slope) > 0.0001)
					result = (error1 * x0 - error0 * x1) / slope;
				if (Math.Abs(error0) >= Math.Abs(error1))
				{
					x0 = x1;
					y0 = y1;
				}
				if (Math.Abs(y0 - probability) < 0.005)
					break;
				x1 = result;
			}

			return result;
		}

		static double InitialQuantile(double probability, double df, double ranges)
		{
			double z = InverseNormal(0.5 + 0.5 * probability);
			if (df < 120)
				z += 0.25 * (z * z * z + z) / df;

			double slope = 0.8843 - 0.2368 * z;
			if (df < 120)
				slope += (-1.214 + 1.208 * z) / df;

			// For ranges = 2 the log term vanishes, and the guess is 1.4142 times the adjusted
			// two-sided normal quantile.
			return z * (slope * Math.Log(ranges - 1) + 1.4142);
		}

		static double NormalTail(double x, bool upper)
		{
			var normal = NormalDistribution.Standard;
			if (upper)
				return normal.RightTailProbability(x);
			return normal.LeftTailProbability(x);
		}

		static double InverseNormal(double probability)
		{
			return NormalDistribution.Standard.InverseDistributionFunction(probability);
		}
	}
}
