/*
 * Generates points of a Faure low-discrepancy sequence, one coordinate per dimension. Initialize
 * picks a prime base p from the table, starts the index at p^4−1 and builds a table of binomial
 * coefficients mod p. CreateNextVector splits the current index into base-p digits and mirrors
 * them about the radix point to get the first coordinate. Each further coordinate comes from
 * multiplying those digits by the coefficient matrix again. The digit buffer and counters are
 * shared between the two methods, so Initialize must run before any vector is made.
 */
namespace Extreme.Statistics.Random
{
    using System;
    using Extreme.Mathematics;

    public sealed class FaureSequence : RandomSequence
    {
        private int smallestPrime;
        private int capacity;
        private int[] coefficients;
        private int[] yTemp;
        private int hi_sum;
        private int hi_max;
        private int nextN;
        private int testN;

        /// <summary>
        /// Indexed by Dimension, each entry is the smallest prime not below its index (entry 0 is
        /// 1), and it serves as the base.
        /// </summary>
        private static int[] primes = {
													1,	  2,	3,	  5,	5,
													7,	  7,	11,	  11,	11,
													11,	  13,	13,	  17,	17,
													17,	  17,	19,	  19,	23,
													23,	  23,	23,	  29,	29,
													29,	  29,	29,	  29,	31,
													31,	  37,	37,	  37,	37,
													37,	  37,	41,	  41,	41
													};

        public FaureSequence(GeneralVector sequence, int capacity) : base(sequence, capacity)
        {
            Reset();
        }

        public FaureSequence(int dimension, int capacity, bool returnNewInstance) : base(dimension, capacity, returnNewInstance) 
        {
            Reset();
        }

        protected override void Initialize()
        {
            smallestPrime = primes[Dimension];
            
			nextN = testN = smallestPrime * smallestPrime * smallestPrime * smallestPrime;
            // The first testN indices are skipped, so the digit table must cover Capacity + testN
            // indices.
            capacity = Capacity + testN;

            int thecapacity = capacity;
            hi_max = 0;

            // Counts base-p digits beyond the first: with p = 3 and capacity 181, the values 181,
            // 60, 20, 6, 2 give hi_max = 4, and 181 has five base-3 digits.
            while (smallestPrime < thecapacity)
            {
                hi_max++;
                thecapacity /= smallestPrime;
            }

			hi_sum = hi_max;
			
			// Starting at p^4−1, which has four digits (indices 0 to 3), matches hi_sum = 3 below.
			nextN = testN - 1;

			// Discard more values.
            hi_sum = 3;

            /*
              Set up coef[i][j] that hold, respectively, 

                    i! / j!(i-j)!    (mod prime)

              Use the calculation scheme

                    i! / j!(i-j)!  =  (i-1)! / j!(i-1-j)!   +   (i-1)! / (j-1)!(i-j)!

             */
            coefficients = new int[(hi_max + 1) * (hi_max + 1)];
			// Row-major table where entry i*(hi_max+1)+j holds C(i,j) mod p; rows are filled in
			// increasing order so row i−1 is complete before row i.
			coefficients[0] = 1;
			int i;
			for (int j = 1; j <= hi_max; j++)
            {
                coefficients[j * (hi_max + 1)] = 1;
                coefficients[j * (hi_max + 1) + j] = 1;
            }

            for (int j = 1; j <= hi_max; j++)
            {
                for (i = (j + 1); i <= hi_max; i++)
                {
                    coefficients[i*(hi_max+1)+j] = (coefficients[(i-1)*(hi_max+1) + j] + coefficients[(i-1)*(hi_max+1) + j - 1])
						% smallestPrime;
                }
            }

            /*  Initialize temporaries used in Faure sequence calculation engine  */
            yTemp = new int[hi_max + 1];

        }

        protected override void CreateNextVector()
        {
            int k, j, j1;
            double r = 1.0 / smallestPrime;
            double zTemp;
			double z;
			int test = testN;
			int n   = nextN;

            /*  Calculate  x(1)  [always done]  */

			for (k = hi_sum; k >= 0; k--)
            {
                // Peels digits from the most significant down: with p = 3 and n = 80, test goes
                // 27, 9, 3, 1 and every digit is 2.
                test /= smallestPrime;
				int modtest = n % test;
                yTemp[k] = (n - modtest)/ test;
                n = modtest;
            }

            // Horner's scheme yields the sum of yTemp[k]·r^(k+1); for n = 80 in base 3 this is
            // 80/81.
            z = yTemp[hi_sum];

            for (k = hi_sum - 1; k >= 0; k--)
            {
                z = yTemp[k] + r * z;
            }

			Sequence[0] = z * r;

            /*  Calculate  x(j) for j = 2 to dimension */

            for (j1 = 1; j1 < Dimension; j1++)
            {
                Sequence[j1] = 0.0;
                z = r;
                for (k = 0; k <= hi_sum; k++)
                {
                    int zp = 0;

                    // Works in place: yTemp[k] is overwritten only after this sum reads it, and
                    // the higher digits still hold their old values.
                    for (j = k; j <= hi_sum; j++)
                    {
                        zp += coefficients[j*(hi_max+1) + k] * yTemp[j];
                    }
                    yTemp[k] = zp % smallestPrime;

                    Sequence[j1] += yTemp[k] * z;
                    z *= r;
                }
            }

            // Internalize the number of generated components.
            nextN++;

            // When the index reaches p^(hi_sum+1) it gains a digit, so the divisor and the digit
            // count grow together.
            if (nextN == testN)
            {
                testN *= smallestPrime;
                hi_sum += 1;
            }
        }
    }
}
