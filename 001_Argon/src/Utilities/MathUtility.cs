using System;

namespace Argon.Utilities
{
	using Extreme.Mathematics;

	public class MathUtility
	{
		#region Range, Combination and Factorial Functions

		#region Factorial
		/// <summary>
		/// The calculation of factorials in the system is carried out using Extreme.Mathematics.BigInteger class
		/// This function returns a factorial number of data type BigInteger
		/// </summary>
		/// <param name="i"></param>
		/// <returns>a BigInteger number, which will be used for calculating combination value </returns>
		public static BigInteger Factorial(BigInteger i)
		{
			// Zero, one and negative inputs all return 1, so the recursion always stops; each
			// further step adds one stack frame.
			if (i <= 1)
			{
				return 1;
			}
			else
			{
				return  i * Factorial(i-1);
			}
		}
		#endregion

		#region Combination
		/// <summary>
		/// Calculating the Combination values 
		/// ( nCr i.e. n factorial divided by r facorial divided by n-r factoral )
		/// refer to the equaiton in the file - CoincidenceProbabilityCalculation.doc
		/// </summary>
		/// <param name="n">this has to be positive integer value since factorial of zero and any negative number is undefined.</param>
		/// <param name="r">this has to be positive integer value since binomial coefficient is undefined for negative number.</param>
		/// <returns></returns>
		public static double Combination(int n, int r)
		{
			// n must be at least 1 and r within 0..n; for example n = 0 throws even though 0C0
			// would be 1.
			if (n < 1 || r < 0 || r > n)
			{
				throw new System.Exception("Invalid Input to Combination Function: Number must be greater than Range");
			}

			BigInteger NumberFactorial = new BigInteger((long)n); 
			BigInteger RangeFactorial = new BigInteger((long)r); 

			// Exact BigInteger division before conversion, e.g. 5C2 = 120 / (2 * 6) = 10; only the
			// final quotient is rounded to double.
			return BigInteger.ToDouble(Factorial(NumberFactorial)/(Factorial(RangeFactorial) * Factorial(NumberFactorial - RangeFactorial)));
		}
		#endregion

		#endregion

	}
}
