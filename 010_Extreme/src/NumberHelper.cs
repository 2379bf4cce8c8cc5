namespace Extreme
{
	/// <summary>
	/// Contains static helper methods.
	/// </summary>
	internal static class NumberHelper
	{
		/// <summary>
		/// Gets the next number that can be factored into 2*3*5.
		/// </summary>
		public static int NextFactorableBy235(int a)
		{
			// Returns a itself when it already has no prime factors other than 2, 3 and 5; for a =
			// 7 the result is 8.
			while (true)
			{
				int b = a;
				if (b == 0) break;
				while ((b % 2) == 0) b /= 2;
				while ((b % 3) == 0) b /= 3;
				while ((b % 5) == 0) b /= 5;
				// b is what remains after removing all factors 2, 3 and 5; 1 means a factors
				// completely.
				if (b <= 1) break;
				a += 1;
			}

			return a;
		}
	}
}
