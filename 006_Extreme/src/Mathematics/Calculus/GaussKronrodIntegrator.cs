using System;

namespace Extreme.Mathematics.Calculus
{
	/// <summary>
	/// Represents a Gauss-Kronrod integrator.
	/// </summary>
	public abstract class GaussKronrodIntegrator : NumericalIntegrator
	{
		/// <summary>
		/// Returns the vector with Kronrod points.
		/// </summary>
		protected abstract double[] GetKronrodPoints();

		/// <summary>
		/// Returns the vector with Gauss weights.
		/// </summary>
		protected abstract double[] GetGaussWeights();

		/// <summary>
		/// Returns the vector with Kronrod weights.
		/// </summary>
		protected abstract double[] GetKronrodWeights();

		/// <summary>
		/// Scales the raw Gauss-Kronrod difference into an error estimate, then raises it to a
		/// floor tied to the absolute integral so it never claims more accuracy than rounding
		/// allows.
		/// </summary>
		internal static double RescaleError(double err, double result_abs, double result_asc)
		{
			err = Math.Abs(err);
			if (result_asc != 0 && err != 0)
			{
				// With err = 1e-4 and result_asc = 1, scale = 0.02 and min_err = 0.02 *
				// sqrt(0.02), about 0.0028, so the estimate becomes 0.0028; once min_err reaches 1
				// the estimate is capped at result_asc.
				double scale = (200 * err / result_asc);
				double min_err = scale * Math.Sqrt(scale);
				if (min_err < 1)
				{
					err = result_asc * min_err;
				}
				else
				{
					err = result_asc;
				}
			}
			// The threshold keeps the rounding floor from being applied when the absolute integral
			// is too small for the product below to mean anything.
			if (result_abs > 4.44089209850064e-310)
			{
				double min_err = 1.1125369292536008e-14 * result_abs;
				if (min_err > err)
				{
					err = min_err;
				}
			}
			return err;
		}

		/// <summary>
		/// Approximates the integral over the specified interval.
		/// </summary>
		/// <returns>An approximation to the integral over the specified interval.</returns>
		public override double Integrate()
		{
			// Get the vectors with the nodes and weights
			RealFunction f = Integrand;
			// Order is the Kronrod point count; gaussN is half of it rounded up. For order 15,
			// gaussN = 8 and the arrays hold 8 Kronrod and 4 Gauss entries.
			int n = Order;
			int gaussN = (n + 1) / 2;
			double[] xK = GetKronrodPoints();
			double[] wG = GetGaussWeights();
			double[] wK = GetKronrodWeights();

			// Evaluate the function at the Kronrod points and compute
			// the Kronrod estimate.

			double[] fa = new double[n / 2];
			// The node values are kept for both halves so the spread around the mean can be
			// measured after the loops, without calling the integrand again.
			double[] fb = new double[n / 2];
			double mean = 0.5 * (LowerBound + UpperBound);
			double halfLength = 0.5 * (UpperBound - LowerBound);
			double absLength = Math.Abs(halfLength);
			double tempValue;
			double center = f.Invoke(mean);

			// The last Kronrod weight belongs to the centre node, which is counted once and not
			// mirrored.
			double absMidPointContribution = Math.Abs(center * wK[gaussN - 1]);

			double resultGauss = 0;
			double resultKronrod = center * wK[gaussN - 1];
			double resultAbs = 0;
			double resultAsc = 0;
			double error = 0;

			// We compute the Gauss quadrature sum simultaneously in this
			// loop by doubling up on the value of n.

			if (gaussN % 2 == 0) 
			{
				// The centre is a Gauss node only when gaussN is even, which holds for order 15
				// (gaussN = 8 takes wG[3]).
				resultGauss = center * wG[gaussN / 2 - 1];
			}
			// Odd Kronrod indexes are the Gauss nodes, so each pair adds to both the Gauss and the
			// Kronrod sums. For order 15, j runs 0..2 over i = 1, 3, 5.
			for (int j = 0; j < (gaussN - 1) / 2; j++)
			{
				int i = j * 2 + 1;
				tempValue = halfLength * xK[i];
				double a = f.Invoke(mean - tempValue);
				double b = f.Invoke(mean + tempValue);
				double midPointContribution = a + b;

				fa[i] = a;
				fb[i] = b;

				resultGauss += wG[j] * midPointContribution;
				resultKronrod += wK[i] * midPointContribution;
				absMidPointContribution += wK[i] * (Math.Abs(a) + Math.Abs(b));
			}
			// Even Kronrod indexes are the extra Kronrod-only nodes, so they add to the Kronrod
			// sum alone. For order 15, i = 0, 2, 4, 6.
			for (int j = 0; j < (gaussN / 2); j++)
			{
				int i = j * 2;
				tempValue = halfLength * xK[i];
				double a = f.Invoke(mean - tempValue);
				double b = f.Invoke(mean + tempValue);
				fa[i] = a;
				fb[i] = b;

				resultKronrod += wK[i] * (a + b);
				absMidPointContribution += wK[i] * (Math.Abs(a) + Math.Abs(b));
			}
			// Half of the Kronrod sum on [-1,1] is the mean value of the integrand, which the
			// deviation sum below measures against.
			resultAbs = resultKronrod * 0.5;

			error = wK[gaussN - 1] * Math.Abs(center - resultAbs);

			for (int j = 0; j < gaussN - 1; j++)
			{
				error += wK[j] * (Math.Abs(fa[j] - resultAbs) + Math.Abs(fb[j] - resultAbs));
			}

			// The arguments passed here hold the Gauss-Kronrod difference, the absolute-value
			// integral and the deviation sum, in the order RescaleError takes them. The first two
			// sums are scaled by the signed half length and the other two by its absolute value,
			// which maps them from [-1,1] onto the real interval.
			resultAsc = (resultKronrod - resultGauss) * halfLength;
			resultKronrod *= halfLength;
			absMidPointContribution *= absLength;
			error *= absLength;

			resultAsc = RescaleError(resultAsc, absMidPointContribution, error);

			// A single fixed-rule pass is always reported as converged after one evaluation.
			SetResultProperties(resultKronrod, resultAsc, AlgorithmStatus.Converged, 1);
			return resultKronrod;
		}
	}
}
