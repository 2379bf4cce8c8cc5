using Extreme.Mathematics;
using System;
using System.Collections.Concurrent;
using System.Linq;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.DataAnalysis;
using Extreme.Statistics.Distributions;
using System.Threading.Tasks;
using Ensure = Extreme.Check;

namespace Extreme.Statistics
{
	/// <summary>
	/// Provides functionality around	Kernel density estimation and density estimation in general.
	/// </summary>
	public static class KernelDensity
	{
		#region Kernel functions
		/// <summary>
		/// The rectangular kernel.
		/// </summary>
		public static readonly Kernel UniformKernel = new Kernel(a => Math.Abs(a) > 1 ? 0 : 0.5, 0.5, 1.0 / 3);

		/// <summary>
		/// The triangular kernel.
		/// </summary>
		public static readonly Kernel TriangularKernel = new Kernel(a => Math.Max(1 - Math.Abs(a), 0), 2.0 / 3, 1.0 / 6);

		/// <summary>
		/// The Epanechnikov kernel.
		/// </summary>
		/// <remarks>
		/// This kernel is proved to be optimal with respect to the AMISE-criteria (see 
		/// <see cref="MeanIntegratedSquaredError">mean integrated squared error</see>).
		/// </remarks>
		public static readonly Kernel EpanechnikovKernel = new Kernel(a => Math.Max(0.75 * (1 - a * a), 0), 0.6, 0.2);

		/// <summary>
		/// The biweight kernel.
		/// </summary>
		public static readonly Kernel BiweightKernel = new Kernel(a => a <= -1 || a >= 1 ? 0 : Math.Max(0.9375 * Elementary.Pow(1 - a * a, 2), 0),
			5.0 / 7, 1.0 / 7);

		/// <summary>
		/// The triweight kernel.
		/// </summary>
		public static readonly Kernel TriweightKernel = new Kernel(a => a <= -1 || a >= 1 ? 0 : Math.Max(1.09375 * Elementary.Pow(1 - a * a, 3), 0),
			350.0 / 429.0, 1.0 / 9.0);

		/// <summary>
		/// The Tricubic kernel.
		/// </summary>
		public static readonly Kernel TricubicKernel = new Kernel(a => a <= -1 || a >= 1 ? 0 : Math.Max(0.864197530864197531 * Elementary.Pow(1 - Elementary.Pow(Math.Abs(a), 3), 3), 0),
			175.0 / 247.0, 35.0 / 243);

		/// <summary>
		/// The Normal kernel.
		/// </summary>
		public static readonly Kernel GaussianKernel = new Kernel(a => 0.3989422804014327 * Math.Exp(-0.5 * a * a), new Interval<double>(-8.5, 8.5), 0.5 / Math.Sqrt(Math.PI), 1.0, true);

		/// <summary>
		/// The Logistic kernel.
		/// </summary>
		public static readonly Kernel LogisticKernel = new Kernel(a => 0.5 / (1 + Math.Cosh(a)), new Interval<double>(-36, 36), 1.0 / 6.0, Math.PI * Math.PI / 3, true);

		/// <summary>
		/// The Cosine kernel.
		/// </summary>
		public static readonly Kernel CosineKernel = new Kernel(a => a <= -1 || a >= 1 ? 0 : 0.785398163397448310 * Math.Cos(Constants.PiOver2 * a), 0.616850275068084860, 1 - 8.0 / (Math.PI * Math.PI));

		/// <summary>
		/// The cosine kernel of order 2.
		/// </summary>
		public static readonly Kernel CosineKernel2 = new Kernel(a => a <= -0.5 || a >= 0.5 ? 0 : 1 + Math.Cos(Constants.TwoPi * a), new Interval<double>(-0.5, 0.5), 3.0 / 2, 1.0 / 12 - 1.0 / (2 * Math.PI * Math.PI), false);
		#endregion

		/// <summary>
		/// Estimates the probability density of an input vector at a given value using kernel densities.
		/// </summary>
		/// <param name="input">The input vector.</param>
		/// <param name="kernel">The kernel.</param>
		/// <param name="value">The value at which to estimate the probability density.</param>
		/// <param name="bandwidth">The bandwidth. If not specified, <see cref="NormalReferenceBandwidth"/> is used.</param>
		/// <param name="bandwidthEstimator">The bandwidth estimator used to estimate the 
		/// bandwidth if "NaN" was specified as the bandwidth, or "Default" otherwise.
		/// If "Custom" is chosen for the default estimator, <see cref="NormalReferenceBandwidth"/> is used.</param>
		/// <returns>An estimate of the probability density at <paramref name="value"/>.</returns>
		public static double Estimate(Vector<double> input, Kernel kernel, double value, double bandwidth = double.NaN, 
			KernelDensityBandwidthEstimator bandwidthEstimator = KernelDensityBandwidthEstimator.NormalReference, double bandwidthAdjustment = 1.0)
		{
			Ensure.ArgumentNotNull(input, "input");
			Ensure.ArgumentNotNull(kernel, "kernel");

			if (double.IsNaN(bandwidth))
			{
				bandwidth = EstimateBandwidth(input, kernel, bandwidthEstimator);
			}

			// The adjustment is applied after estimation and also to an explicitly given
			// bandwidth. A Custom estimator with a NaN bandwidth leaves the bandwidth NaN, and
			// then every density is NaN.
			bandwidth *= bandwidthAdjustment;

			double density = 0;
			var kernelFunction = kernel.KernelFunction;
			// Samples farther than UpperBound times the bandwidth from the value are skipped. This
			// assumes the kernel is symmetric and is zero, or negligible, outside its axis bounds.
			// For example, the Gaussian kernel with bandwidth 0.5 ignores samples more than 4.25
			// away.
			double step = kernel.AxisBounds.UpperBound * bandwidth;
			for (int i = 0; i < input.Length; i++)
			{
				double diff = value - input[i];

				if (Math.Abs(diff) <= step)
				{
					density += kernelFunction(diff / bandwidth);
				}
			}

			// The sum of kernel values is divided by n times h, so that the estimate integrates to
			// one when the kernel itself does. An empty input gives 0 divided by 0, which is NaN.
			density /= bandwidth * input.Length;

			return density;
		}

		/// <summary>
		/// Estimates the probability density of an input vector at a given value using kernel densities.
		/// </summary>
		/// <param name="input">The input vector.</param>
		/// <param name="kernel">The kernel.</param>
		/// <param name="values">The values at which to estimate the probability density.</param>
		/// <param name="bandwidth">The bandwidth. If not specified, <see cref="NormalReferenceBandwidth"/> is used.</param>
		/// <param name="bandwidthEstimator">The bandwidth estimator used to estimate the 
		/// bandwidth if "NaN" was specified as the bandwidth, or "Default" otherwise.
		/// If "Custom" is chosen for the default estimator, <see cref="NormalReferenceBandwidth"/> is used.</param>
		/// <returns>An estimate of the probability density at <paramref name="values"/>.</returns>
		/// <remarks>The input vector will be sorted.</remarks>
		public static Vector<double> Estimate(Vector<double> input, Kernel kernel, Vector<double> values, double bandwidth = double.NaN,
			KernelDensityBandwidthEstimator bandwidthEstimator = KernelDensityBandwidthEstimator.NormalReference, double bandwidthAdjustment = 1.0)
		{
			Ensure.ArgumentNotNull(input, "input");
			Ensure.ArgumentNotNull(kernel, "kernel");
			Ensure.ArgumentNotNull(values, "values");

			if (double.IsNaN(bandwidth))
			{
				bandwidth = EstimateBandwidth(input, kernel, bandwidthEstimator);
			}

			bandwidth *= bandwidthAdjustment;

			var kernelFunction = kernel.KernelFunction;
			double step = kernel.AxisBounds.UpperBound * bandwidth;
			int length = input.Length;

			// The windowed scan below depends on ascending input. A single pass detects an already
			// sorted vector so it can be used as it is, and only unsorted input is replaced by a
			// sorted copy. An empty input makes GetValue(0) run before any loop does.
			bool sorted = true;
			var prevValue = input.GetValue(0);
			for (int i = 1; i < input.Length; i++)
			{
				if (input.GetValue(i) < prevValue)
				{
					sorted = false;
					break;
				}
				prevValue = input.GetValue(i);
			}

			if (!sorted)
			{
				// The sorted vector replaces input from here on, so the Index that is copied onto
				// the output further down comes from the sorted vector and not from the caller's.
				input = Vector.Sort(input);
			}

			var result = new double[values.Length];

			// Each partition walks its own slice of values and keeps its own leftIndex and
			// prevPoint, so the threads share only the sorted input and write to distinct result
			// slots. leftIndex carries over between consecutive points of the slice, so ascending
			// values reuse the earlier scan position.
			Parallel.ForEach(Partitioner.Create(0, values.Length), tuple =>
			{
				int leftIndex = 0;
				double prevPoint = double.MinValue;

				for (int i = tuple.Item1; i < tuple.Item2; i++)
				{
					double point = values.GetValue(i);

					// When the points go down, leftIndex may already sit past samples that lie
					// inside the window of the new point, so the scan restarts from the first
					// sample. For unsorted values each point then costs a full scan.
					if (prevPoint > point)
					{
						leftIndex = 0;
					}

					double density = 0;
					// This loop finds the first sample lying less than step to the left of the
					// point, adds its kernel value and stops there. Samples skipped on the way are
					// too far left for this point and for any larger later point. For example,
					// with step 2 and point 5, samples 1 and 2.9 are skipped and 3.1 is the first
					// one counted. If none qualifies, leftIndex ends at length and the second loop
					// adds nothing.
					for (; leftIndex < length; leftIndex++)
					{
						double diff = point - input.GetValue(leftIndex);

						if (diff < step)
						{
							density += kernelFunction(diff / bandwidth);
							break;
						}
					}

					for (int j = leftIndex + 1; j < length; j++)
					{
						double diff = point - input.GetValue(j);

						// The input is sorted, so once a sample lies more than step to the right
						// of the point, every later sample does too.
						if (diff < -step)
						{
							break;
						}

						density += kernelFunction(diff / bandwidth);
					}

					result[i] = density;
					prevPoint = point;
				}
			});

			Vector<double> output = ArrayMath.ToVector(result, ArrayMutability.MutableStructure);
			// The result holds one density per entry of values, so it takes the Index of values.
			// The grid overload overwrites this Index with the evaluation points.
			output.Index = values.Index;
			return output.DivideInPlace(bandwidth * input.Length);
		}

		/// <summary>
		/// Estimates the probability density of an input vector using kernel densities.
		/// </summary>
		/// <param name="input">The input vector.</param>
		/// <param name="kernel">The kernel.</param>
		/// <param name="dataPoints">The number of data points in the resulting density vector.</param>
		/// <param name="lowerBound">
		/// The point where to start calculating the density. If <c>NaN</c> is passed, the lower bound will
		/// be calculated as the minimum of <paramref name="input"/> minus <paramref name="padding"/>
		/// times <paramref name="bandwidth"/>.
		/// </param>
		/// <param name="upperBound">
		/// The point where to end calculating the density. If <c>NaN</c> is passed, the upper bound will
		/// be calculated as the maximum of <paramref name="input"/> plus <paramref name="padding"/>
		/// times <paramref name="bandwidth"/>.
		/// </param>
		/// <param name="padding">Padding on each end to account for the kernel's bandwidth.</param>
		/// <param name="bandwidth">
		/// The bandwidth. If not specified, <see cref="NormalReferenceBandwidth"/> is used.
		/// </param>
		/// <param name="bandwidthEstimator">
		/// The bandwidth estimator used to estimate the 
		/// bandwidth if "NaN" was specified as the bandwidth, or "Default" otherwise.
		/// If "Custom" is chosen for the default estimator, <see cref="NormalReferenceBandwidth"/> is used.
		/// </param>
		/// <returns>An estimate of the probability density.</returns>
		/// <remarks>
		/// This function returns a <c>Vector</c> with an <c>Index</c> set to the values
		/// at which the probability densities were calculated. For example:
		/// <code>
		/// Vector&lt;double&gt; errors = Vector.Linear(-3.0, 0.1, 7);
		/// Vector&lt;double&gt; density = KernelDensity.Estimate(errors, new Kernel(...));
		/// 
		/// double densityAt0 = density[0.0];
		/// foreach (Variant&lt;double, double&gt; densityEntry in density)
		/// {
		///     double value = densityEntry.Index;
		///     double density = densityEntry.Value;
		///     Console.WriteLine("Density at {0}: {1}", value, density);
		/// }
		/// </code>
		/// </remarks>
		public static Vector<double> Estimate(Vector<double> input, Kernel kernel, int dataPoints = -1, 
			double lowerBound = double.NaN, double upperBound = double.NaN, double padding = 3.0,
			double bandwidth = double.NaN, KernelDensityBandwidthEstimator bandwidthEstimator =
			KernelDensityBandwidthEstimator.NormalReference, double bandwidthAdjustment = 1.0)
		{
			Ensure.ArgumentNotNull(input, "input");
			Ensure.ArgumentNotNull(kernel, "kernel");

			// The default grid has at least 50 points, or one point per sample when there are more
			// samples than that.
			dataPoints = (dataPoints > 0) ? dataPoints : Math.Max(input.Length, 50);

			if (double.IsNaN(bandwidth))
			{
				bandwidth = EstimateBandwidth(input, kernel, bandwidthEstimator);
			}

			if (double.IsNaN(padding))
			{
				padding = 3.0;
			}

			if (double.IsNaN(lowerBound))
			{
				// The bounds are padded by padding times the unadjusted bandwidth, even though the
				// density itself is computed with the adjusted bandwidth.
				lowerBound = input.Min() - padding * bandwidth;
			}

			if (double.IsNaN(upperBound))
			{
				upperBound = input.Max() + padding * bandwidth;
			}

			var indices = Vector.CreateRange(lowerBound, upperBound, dataPoints, ArrayMutability.Immutable);

			var densities = Estimate(input, kernel, indices, bandwidth, bandwidthEstimator, bandwidthAdjustment);
			// The evaluation grid becomes the Index, so callers can look up a density by the x
			// value. This replaces the Index set by the overload that takes a vector of values.
			densities.Index = Index.Create(indices);
			return densities;
		}

		/// <summary>
		/// Estimates a continuous distribution as a <see cref="PiecewiseDistribution"/> using kernel densities.
		/// </summary>
		/// <param name="input">The input vector.</param>
		/// <param name="kernel">The kernel.</param>
		/// <param name="bandwidth">
		/// The bandwidth. If not specified, <see cref="NormalReferenceBandwidth"/> is used.
		/// </param>
		/// <param name="bandwidthEstimator">
		/// The bandwidth estimator used to estimate the 
		/// bandwidth if "NaN" was specified as the bandwidth, or "Default" otherwise.
		/// If "Custom" is chosen for the default estimator, <see cref="NormalReferenceBandwidth"/> is used.
		/// </param>
		/// <param name="bandwidthAdjustment">A value that <paramref name="bandwidth"/> is multiplied with.</param>
		/// <param name="dataPoints">The number of data points to be used as pieces of the distribution.</param>
		/// <param name="padding">Padding on each end to account for the kernel's bandwidth.</param>
		/// <returns>A <see cref="PiecewiseDistribution"/> approximating the data's distribution.</returns>
		public static ContinuousDistribution EstimateDistribution(Vector<double> input, Kernel kernel, double bandwidth = double.NaN,
			KernelDensityBandwidthEstimator bandwidthEstimator = KernelDensityBandwidthEstimator.NormalReference, double bandwidthAdjustment = 1.0,
			int dataPoints = -1, double padding = 3.0)
		{
			// Here the default is capped at 200 grid points, whereas the grid overload uses at
			// least 50.
			dataPoints = (dataPoints > 0) ? dataPoints : Math.Min(input.Length, 200);

			if (double.IsNaN(bandwidth))
			{
				bandwidth = EstimateBandwidth(input, kernel, bandwidthEstimator);
			}

			double lowerBound = input.Min() - padding * bandwidth;
			double upperBound = input.Max() + padding * bandwidth;
			// The range is cut into dataPoints pieces of width stepwidth, and the density is taken
			// at their midpoints, strictly inside the bounds.
			double stepwidth = (upperBound - lowerBound) / dataPoints;

			var values = Vector.CreateRange(lowerBound + stepwidth / 2, upperBound - stepwidth / 2, dataPoints, ArrayMutability.Immutable);

			var densities = Estimate(input, kernel, values, bandwidth, bandwidthEstimator, bandwidthAdjustment);
			// The cumulative sum times the step integrates the density up to the right end of each
			// piece; less half the piece's own density it approximates the CDF at the midpoint.
			// It is passed as the piece probabilities without being normalised to end at exactly
			// one.
			return new PiecewiseDistribution(lowerBound, upperBound, values.Storage.Values, 
				densities.CumulativeSum().AddScaledInPlace(-0.5, densities).MultiplyInPlace(stepwidth).ToArray());
		}

		/// <summary>
		/// Estimates the bandwidth for a given input and kernel using a specific estimator.
		/// </summary>
		/// <param name="input">The input vector.</param>
		/// <param name="kernel">The kernel.</param>
		/// <param name="bandwidthEstimator">The bandwidth estimator to use.</param>
		/// <returns>An estimate of <see cref="Estimate">the bandwidth</see>, or "NaN" if the bandwidth estimator is "Custom".</returns>
		public static double EstimateBandwidth(Vector<double> input, Kernel kernel, KernelDensityBandwidthEstimator bandwidthEstimator)
		{
			Ensure.ArgumentNotNull(input, "input");

			switch (bandwidthEstimator)
			{
				// Only the normal reference rule uses the kernel, so the kernel is checked for
				// null only in this case.
				case KernelDensityBandwidthEstimator.NormalReference:
					Ensure.ArgumentNotNull(kernel, "kernel");
					return NormalReferenceBandwidth(input, kernel);
				case KernelDensityBandwidthEstimator.Scott:
					return ScottBandwidth(input);
				case KernelDensityBandwidthEstimator.Silverman:
					return SilvermanBandwidth(input);
				// Custom, like any value outside the enum, yields NaN. The caller must then supply
				// the bandwidth itself.
				case KernelDensityBandwidthEstimator.Custom:
				default:
					return double.NaN;
			}
		}

		private static double EstimateStandardDeviation(Vector<double> input)
		{
			// The smaller of the standard deviation and the interquartile range divided by 1.349
			// is used, because the IQR of a normal distribution is about 1.349 sigma, so that
			// heavy tails or outliers do not inflate the bandwidth.
			return Math.Min(Stats.PopulationStandardDeviation(input), Stats.InterQuartileRange(input) / 1.349);
		}

		/// <summary>
		/// Estimates the Bandwidth of an input using Scott's formula.
		/// </summary>
		/// <param name="input">The input data.</param>
		/// <returns>1.059 * min(sd(<paramref name="input"/>), IQR(<paramref name="input"/>))/1.349)n<sup>-1/5</sup></returns>
		public static double ScottBandwidth(Vector<double> input)
		{
			var size = input.Length;
			// n to the power of minus 0.2 shrinks the bandwidth slowly as the sample grows. For
			// example, 1,000 samples give a factor of about 0.251 and 32 samples give exactly 0.5.
			return 1.059 * EstimateStandardDeviation(input) * Math.Pow(size, -0.2);
		}

		/// <summary>
		/// Estimates the Bandwidth of an input using Silverman's formula.
		/// </summary>
		/// <param name="input">The input data.</param>
		/// <returns>0.9 * min(sd(<paramref name="input"/>), IQR(<paramref name="input"/>))/1.349)n<sup>-1/5</sup></returns>
		public static double SilvermanBandwidth(Vector<double> input)
		{
			Ensure.ArgumentNotNull(input, "input");

			var size = input.Length;
			return 0.9 * EstimateStandardDeviation(input) * Math.Pow(size, -0.2);
		}

		/// <summary>
		/// Calculates the <see cref="Kernel.NormalReferenceConstant">normal reference bandwidth</see> of an input.
		/// </summary>
		/// <param name="input">The input data.</param>
		/// <param name="kernel">The kernel.</param>
		/// <returns>NormalReferenceConstant * min(sd(<paramref name="input"/>), IQR(<paramref name="input"/>))/1.349)n<sup>-1/5</sup></returns>
		/// <exception cref="System.ArgumentNullException">If input or kernel is null</exception>
		public static double NormalReferenceBandwidth(Vector<double> input, Kernel kernel)
		{
			Ensure.ArgumentNotNull(input, "input");
			Ensure.ArgumentNotNull(kernel, "kernel");

			var size = input.Length;
			return kernel.GetNormalReferenceConstant() * EstimateStandardDeviation(input) * Math.Pow(size, -0.2);
		}
	}

	/// <summary>
	/// Represents a kernel density bandwidth estimator.
	/// </summary>
	public enum KernelDensityBandwidthEstimator
	{
		/// <summary>
		/// Normal reference. The kernel's normal reference constant * min(sd(x), inter-quartile-range(x)/1.349) * n^(-1/5) is used.
		/// </summary>
		NormalReference,

		/// <summary>
		/// Scott's estimator. 1.059 * min(sd(x), inter-quartile-range(x)/1.349) * n^(-1/5) is used.
		/// </summary>
		Scott,

		/// <summary>
		/// Silverman's estimator. 0.9 * min(sd(x), inter-quartile-range(x)/1.349) * n^(-1/5) is used.
		/// </summary>
		Silverman,

		/// <summary>
		/// Custom estimator. <see cref="KernelDensity.EstimateBandwidth"/> returns "NaN".
		/// </summary>
		Custom
	}
}
