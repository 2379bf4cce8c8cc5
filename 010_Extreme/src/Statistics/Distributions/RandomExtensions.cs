using System;
using System.Collections.Generic;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Random;

namespace Extreme.Statistics.Distributions
{
	public static class RandomExtensions
	{
		public static Vector<double>[] CorrelatedSamples(
			this Random random,
			int numberOfSamples,
			Distribution[] distributions,
			SymmetricMatrix<double> correlations)
		{
			if (random == null) {
				throw new ArgumentNullException(nameof(random));
			}
			if (correlations == null) {
				throw new ArgumentNullException(nameof(correlations));
			}
			if (distributions == null) {
				throw new ArgumentNullException(nameof(distributions));
			}
			if (numberOfSamples < 2) {
				throw new ArgumentOutOfRangeException(nameof(numberOfSamples));
			}
			if (correlations.RowCount != distributions.Length) {
				throw new DimensionMismatchException(
					DimensionType.Unknown, nameof(correlations),
					DimensionType.Length, nameof(distributions));
			}

			var d = correlations.GetDiagonal();
			// Accepts the matrix only if every diagonal element lies within about 1000 machine
			// epsilons of one; the sum of the distances of the largest and smallest diagonal
			// values from one bounds all the others.
			if (Math.Abs(d.Max() - 1) + Math.Abs(d.Min() - 1) > 2.220446049250313e-13) {
				throw new ArgumentException("The supplied matrix is not a correlation matrix: "
					+ "its diagonal elements are not all equal to one.");
			}

			int n = distributions.Length;
			int m = numberOfSamples;

			// Cholesky decomposition of the requested correlation matrix
			TriangularMatrix<double> transformation;
			try {
				var decomposition = correlations.GetCholeskyDecomposition();
				// The lower Cholesky factor L satisfies L L^T = C, so its transpose is the upper
				// factor that maps uncorrelated unit-variance rows onto rows with correlation C.
				transformation = (TriangularMatrix<double>)decomposition.LowerTriangularFactor.Transpose();
			} catch (MatrixNotPositiveDefiniteException ex) {
				throw new ArgumentException(
					"The supplied matrix is not a correlation matrix: "
					+ "it is not positive definite.", ex);
			}
			
			var samples = Matrix.Create<double>(m, n);
			var x = (DenseVector<double>)samples.GetColumn(0);

			// Create a set of sample vectors evenly spaced on the
			// quantiles of the normal distribution and make them
			// uncorrelated
			int c = m / 2;
			// Quantile step 1/(m+1) keeps every probability strictly inside (0,1); for m = 4 the
			// points are 0.2 and 0.4 with their mirrors 0.6 and 0.8.
			double p = 1.0 / (m + 1);
			for (int i = 1; i <= c; ++i) {
				double z = NormalDistribution.Standard.InverseDistributionFunction(i * p);
				// Values are stored in mirrored pairs so the column has mean zero; when m is odd
				// the middle element is never written and stays zero, which is the median
				// quantile.
				x[i - 1] = z; x[x.Length - i] = -z;
			}

			// Rescaling to unit population standard deviation makes each column's covariance with
			// divisor m exactly one.
			var scale = 1.0 / Stats.PopulationStandardDeviation(x);
			x.MultiplyInPlace(scale);

			for (int i = 1; i < n; ++i) {
				var y = samples.GetColumn(i);
				x.CopyTo(y);
				// Every column is an independent permutation of the same values, so all columns
				// share mean zero and variance one and differ only in order.
				Shuffler.Shuffle(y, random);
			}

			Shuffler.Shuffle(x, random);

			// Transform it so the target variables have the target 
			// correlation matrix
			var covariances = SymmetricMatrix<double>.FromOuterProduct(samples);
			covariances.MultiplyInPlace(1.0 / m);
			var covarianceDecomposition = covariances.GetCholeskyDecomposition();
			covarianceDecomposition.Overwrite = true;
			var whitening = (TriangularMatrix<double>)
				covarianceDecomposition.LowerTriangularFactor.Transpose();

			// Right-multiplying by W^-1 T first whitens the samples to an identity sample
			// covariance and then gives them covariance T^T T, which is the requested correlation
			// matrix.
			samples.Multiply(whitening.Solve(transformation)).CopyTo(samples);

			// Adjust the margins to follow the requested distributions.
			// This is done by exploiting the dependence of Kendall's
			// tau correlation, which depends only on the ranks of the observations.

			// To achieve the margin adjustment, we take the quantiles 
			// of the requested distributions at the calculated sample
			// ranks. Since Kendall's tau depends on those ranks, the new
			// ranks will be just the same. The resulting vectors will then be
			// permutations of the original correlated variables, and the 
			// requested distributions.

			var tmp = Vector.Create<double>(m);

			// Each result vector reuses the storage of its column of samples and is overwritten in
			// place.
			var result = new Vector<double>[distributions.Length];
			for (int j = 0; j < n; ++j) {
				var q = (DenseVector<double>)samples.GetColumn(j);
				
				// Any distribution that is neither continuous nor discrete leaves both references
				// null, and the discrete Fill then throws ArgumentNullException.
				ContinuousDistribution cdist = distributions[j] as ContinuousDistribution;
				DiscreteDistribution ddist = distributions[j] as DiscreteDistribution;

				if (cdist != null)
					random.Fill(tmp, cdist);
				else 
					random.Fill(tmp, ddist);

				// After sorting, tmp[k] is the (k+1)-th smallest draw, so tmp is an empirical
				// quantile table indexed by rank minus one.
				Array.Sort(tmp.Storage.Values);

				// Ranks are one-based; ties take the lowest rank, so tied samples get the same
				// quantile value.
				var ranks = Stats.Ranks(q, RankTiebreaker.Lowest, 0);
				for (int i = 0; i < m; ++i) {
					// Giving each sample the draw of equal rank keeps the rank order of the
					// column, and so its rank correlations, while the values follow the requested
					// margin.
					q[i] = tmp[(int)ranks[i] - 1];
				}
				result[j] = q;
			}

			return result;
		}

		/// <summary>
		/// Fills a floating-point array with random numbers from a distribution.
		/// </summary>
		/// <param name="random">A random number generator.</param>
		/// <param name="samples">An array to contain the random samples.</param>
		/// <param name="distribution">The distribution from which to generate the
		/// random samples.</param>
		public static void Fill(this Random random, double[] samples, ContinuousDistribution distribution)
			=> Fill(random, samples, 0, samples.Length, distribution);

		/// <summary>
		/// Fills a floating-point vector with random numbers from a distribution.
		/// </summary>
		/// <param name="random">A random number generator.</param>
		/// <param name="samples">An array to contain the random samples.</param>
		/// <param name="distribution">The distribution from which to generate the
		/// random samples.</param>
		public static void Fill(this Random random, Vector<double> samples, ContinuousDistribution distribution) {
			if (samples == null)
				throw new ArgumentNullException(nameof(samples));

			if (distribution == null)
				throw new ArgumentNullException(nameof(distribution));

			distribution.SampleInto(random, samples);
		}

		/// <summary>
		/// Fills a specified range within a floating-point 
		/// array with random numbers from a distribution.
		/// </summary>
		/// <param name="random">A random number generator.</param>
		/// <param name="samples">An array to contain the random samples.</param>
		/// <param name="startIndex">The first index of the range to fill.</param>
		/// <param name="length">The length of the range to fill.</param>
		/// <param name="distribution">The distribution from which to generate the
		/// random samples.</param>
		public static void Fill(this Random random, double[] samples, int startIndex, int length,
			ContinuousDistribution distribution)
		{
			if (samples == null)
				throw new ArgumentNullException(nameof(samples));

			if (startIndex < 0)
				throw new ArgumentOutOfRangeException(nameof(startIndex));

			if (length < 0)
				throw new ArgumentOutOfRangeException(nameof(length));

			if (startIndex + length > samples.Length)
#pragma warning disable CS0618 // Typ oder Element ist veraltet
				throw new ArgumentException(Strings.CopyListFromTooSmallSpecified);
#pragma warning restore CS0618 // Typ oder Element ist veraltet

			// A null distribution is accepted only here and in the integer range overload; the
			// other overloads reject it.
			if (distribution == null) {
				// If the distribution is a null reference, we treat it
				// as a continuous uniform distribution for which the range
				// spans all representable values.
				for (int i = 0; i < length; ++i) {
					// NextDouble draws uniformly from [0, 1).
					samples[startIndex + i] = random.NextDouble();
				}
				return;
			}

			distribution.SampleInto(random, samples, startIndex, length);
		}

		/// <summary>
		/// Fills an integer array with random numbers from a distribution.
		/// </summary>
		/// <param name="random">A random number generator.</param>
		/// <param name="samples">An array to contain the random samples.</param>
		/// <param name="distribution">The distribution from which to generate the
		/// random samples.</param>
		public static void Fill(this Random random, int[] samples, DiscreteDistribution distribution) {
			if (samples == null)
				throw new ArgumentNullException(nameof(samples));

			if (distribution == null)
				throw new ArgumentNullException(nameof(distribution));

			distribution.Sample(random, samples);
		}

		/// <summary>
		/// Fills a floating-point vector with random numbers from a distribution.
		/// </summary>
		/// <param name="random">A random number generator.</param>
		/// <param name="samples">An array to contain the random samples.</param>
		/// <param name="distribution">The distribution from which to generate the
		/// random samples.</param>
		public static void Fill(this Random random, Vector<double> samples, DiscreteDistribution distribution) {
			if (samples == null)
				throw new ArgumentNullException(nameof(samples));

			if (distribution == null)
				throw new ArgumentNullException(nameof(distribution));

			for (int i = 0; i < samples.Length; ++i)
				samples.SetValue(distribution.Sample(random), i);
		}

		/// <summary>
		/// Fills a specified range within a floating-point 
		/// array with random numbers from a distribution.
		/// </summary>
		/// <param name="random">A random number generator.</param>
		/// <param name="samples">An array to contain the random samples.</param>
		/// <param name="startIndex">The first index of the range to fill.</param>
		/// <param name="length">The length of the range to fill.</param>
		/// <param name="distribution">The distribution from which to generate the
		/// random samples.</param>
		public static void Fill(this Random random, int[] samples, int startIndex, int length,
			DiscreteDistribution distribution)
		{
			if (samples == null)
				throw new ArgumentNullException(nameof(samples));

			if (startIndex < 0)
				throw new ArgumentOutOfRangeException(nameof(startIndex));

			if (length < 0)
				throw new ArgumentOutOfRangeException(nameof(length));

			if (startIndex + length > samples.Length)
#pragma warning disable CS0618 // Typ oder Element ist veraltet
				throw new ArgumentException(Strings.CopyListFromTooSmallSpecified);
#pragma warning restore CS0618 // Typ oder Element ist veraltet

			if (distribution == null) {
				// If the distribution is a null reference, we treat it
				// as a discrete uniform distribution for which the range
				// spans all representable values.
				for (int i = 0; i < length; ++i) {
					// Next draws from 0 up to int.MaxValue, never reaching it.
					samples[startIndex + i] = random.Next();
				}
				return;
			}

			distribution.Sample(random, samples, startIndex, length);
		}

		/// <summary>
		/// Returns a random floating-point number from a distribution.
		/// </summary>
		/// <param name="random">A random number generator.</param>
		/// <param name="distribution">The distribution from which to generate the
		/// random sample.</param>
		public static double NextDouble(this Random random, ContinuousDistribution distribution) {
			if (distribution == null)
				throw new ArgumentNullException("distribution");
			return distribution.Sample(random);
		}

		/// <summary>
		/// Returns a random integer number from a distribution.
		/// </summary>
		/// <param name="random">A random number generator.</param>
		/// <param name="distribution">The distribution from which to generate the
		/// random sample.</param>
		public static int Next(this Random random, DiscreteDistribution distribution) {
			if (distribution == null)
				throw new ArgumentNullException("distribution");
			return distribution.Sample(random);
		}
	}
}
