using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Random
{
	public static class QuasiRandom
	{
		/// <summary>
		/// Generates a sequence of Sobol points.
		/// </summary>
		/// <param name="dimension">The dimension of the sequence.</param>
		/// <param name="length">The length of the sequence.</param>
		/// <param name="skip">The number of terms that will be skipped before generating the next sequence.</param>
		/// <returns>A set of Sobol points.</returns>
		public static IEnumerable<Vector<double>> SobolSequence(int dimension, int length, int skip = 0)
		{
			SobolSequenceGenerator generator = new SobolSequenceGenerator(dimension, length);
			return generator.Generate(length, skip);
		}

		/// <summary>
		/// These are the reciprocals of successive primes, 1/2 through 1/173, so Halton dimension
		/// is limited to 40.
		/// </summary>
		static double[] primes =
		{
			0.5, 0.33333333333333333, 0.2, 0.142857142857142857, 0.0909090909090909091,
			0.0769230769230769231, 0.0588235294117647059, 0.0526315789473684211, 0.0434782608695652174,
			0.0344827586206896552, 0.0322580645161290323, 0.027027027027027027, 0.0243902439024390244,
			0.023255813953488372, 0.0212765957446808511, 0.0188679245283018868, 0.0169491525423728814,
			0.0163934426229508197, 0.0149253731343283582, 0.0140845070422535211, 0.0136986301369863014,
			0.0126582278481012658, 0.0120481927710843373, 0.0112359550561797753, 0.0103092783505154639,
			0.00990099009900990099, 0.00970873786407766990, 0.00934579439252336449, 0.00917431192660550459,
			0.00884955752212389381, 0.00787401574803149606, 0.00763358778625954198, 0.00729927007299270073,
			0.00719424460431654676, 0.00671140939597315436, 0.00662251655629139073, 0.00636942675159235669,
			0.00613496932515337423, 0.00598802395209580838, 0.00578034682080924854,
		};

		/// <summary>
		/// Creates a sequence of van der Corput numbers.
		/// </summary>
		/// <param name="length">The length of the sequence.</param>
		/// <param name="basis">The basis for the numbers.</param>
		/// <returns>A sequence of van der Corput numbers.</returns>
		public static IEnumerable<double> VanDerCorputSequence(int length, int basis)
		{
			if (length < 0) throw new System.ArgumentOutOfRangeException("length");
			if (!IntegerMath.IsPrime(basis)) throw new System.ArgumentException("basis");
			double inv_basis = 1.0 / basis;
			double q = 0.0;
			double inv_basis_n;
			for (int i = 0; i < length; ++i)
			{
				// Near 1 the next term carries into higher digits: find the digit position r where
				// adding the increment stays below 1, then wrap.
				if (q + inv_basis > 0.999999999999999)
				{
					inv_basis_n = inv_basis;
					double r = 1.0;
					while (1.0 - q - inv_basis_n < 1e-15)
					{
						r = inv_basis_n;
						inv_basis_n *= inv_basis;
					}
					q += r + inv_basis_n - 1.0;
				}
				else
					q += inv_basis;
				yield return q;
			}
		}

		/// <summary>
		/// Creates a sequence of points based on the Faure sequence.
		/// </summary>
		/// <param name="dimension">The dimension of the sequence.</param>
		/// <param name="length">The length of the sequence.</param>
		/// <returns>A Faure sequence.</returns>
		/// <remarks>
		/// The Faure sequence here uses the smallest prime number not less than the dimension of the sequence.
		/// </remarks>
		public static IEnumerable<Vector<double>> FaureSequence(int dimension, int length)
		{
			DenseVector<double> result = Vector.Create<double>(dimension);
			var array = result.Storage;
			result.Attributes = result.Attributes.ClearStorageOrder();
			result.ProtectInPlace(ArrayMutability.Immutable);

			// The base is the smallest prime that is at least the dimension, with base 2 for
			// dimension 1.
			int p = dimension == 1 ? 2 : IntegerMath.NextPrime(dimension - 1);
			int gl = p * p * p * p;
			int glm1 = gl - 1;
			int c = 1;
			int lambda = 3;
			{
				int x;
				// c counts the base-p digits needed to cover the indices up to length plus the
				// offset, and sizes the binomial table.
				for (x = length + gl; p < x; x /= p)
					c++;
			}
			int[,] bn = new int[c + 1, c + 1];
			bn[0, 0] = 1;
			for (int i = 1; i <= c; i++)
			{
				bn[i, 0] = 1;
				bn[i, i] = 1;
			}

			for (int i = 1; i <= c; i++)
			{
				for (int j = i + 1; j <= c; j++)
				{
					// This builds Pascal's triangle mod p, which serves as the Faure generator
					// matrix.
					bn[j, i] = (bn[j - 1, i] + bn[j - 1, i - 1]) % p;
				}
			}
			var an = new int[c + 1];

			// Indices start at p^4 - 1, skipping the early points, and lambda+1 is the current
			// digit count.
			for (int i = 0; i < length; ++i)
			{
				double inv_p = 1.0 / p;
				int temp = gl;
				int value = glm1;
				for (int k = lambda; k >= 0; --k)
				{
					temp /= p;
					int div = value / temp;
					an[k] = div;
					value = value - div * temp;
				}
				double sum = an[lambda];
				// This is the radical inverse of i with base p.

				for (int k = lambda - 1; k >= 0; --k)
				{
					sum = an[k] + inv_p * sum;
				}
				array[0] = sum * inv_p;
				// Multiply the digits by the generator matrix and convert back to double.
				for (int j = 1; j < dimension; j++)
				{
					array[j] = 0.0;
					sum = inv_p;
					for (int k = 0; k <= lambda; ++k)
					{
						int val = 0;
						for (int u = k; u <= lambda; u++)
						{
							val += bn[u, k] * an[u];
						}
						an[k] = val % p;
						// Add to the array
						array[j] += an[k] * sum;
						sum *= inv_p;
					}
				}

				glm1++;
				// Update gl and lambda if necessary.
				if (glm1 == gl)
				{
					gl *= p;
					lambda++;
				}
				// The same immutable vector instance is yielded every time and overwritten in
				// place, so callers must copy a point before advancing the enumeration.
				yield return result;
			}
		}

		/// <summary>
		/// Creates a Halton sequence.
		/// </summary>
		/// <param name="dimension">The dimension of the sequence.</param>
		/// <param name="length">The length of the sequence.</param>
		/// <returns>A Halton sequence.</returns>
		/// <remarks>
		/// This is similar to generating van der Corput sequences, but each place holder in a vector has
		/// a different prime number as a basis.
		/// </remarks>
		public static IEnumerable<Vector<double>> HaltonSequence(int dimension, int length)
		{
			double[] places = new double[dimension];
			var result = Vector.Create(places, true, ArrayMutability.Immutable);
			result.Attributes = result.Attributes.ClearStorageOrder();
			double eps = 1e-15;
			// Each coordinate starts at its first value 1/p_j. Throws if dimension is above 40.
			System.Array.Copy(primes, places, dimension);
			for (int i = 0; i < length; ++i)
			{
				for (int j = 0; j < dimension; ++j)
				{
					double inv_basis_n = primes[j];
					double q = 1 - eps - places[j];
					double r = 1;
					double s = inv_basis_n;
					// Finds the digit position where adding 1/p^k carries, as in the van der
					// Corput update.
					while (q < s)
					{
						r = s;
						s = s * inv_basis_n;
					}
					places[j] += s + (r - 1);
				}
				// The same vector instance is reused for every point.
				yield return result;
			}
		}
	}
}
