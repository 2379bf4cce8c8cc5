namespace Extreme.Mathematics
{
    using System;

    /// <summary>
    /// Functions on integers.
    /// </summary>
    public static class IntegerMath
    {
        public static bool IsOdd(int n)
        {
            return (n & 1) != 0;
        }

        public static bool IsPrime(int n)
        {
            if (n < 2)
                return false;
            if (n < 4)
                return true;
            if ((n & 1) == 0 || n % 3 == 0)
                return false;
            for (int d = 5; (long)d * d <= n; d += 6)
                if (n % d == 0 || n % (d + 2) == 0)
                    return false;
            return true;
        }

        /// <summary>
        /// Returns the smallest prime greater than n.
        /// </summary>
        public static int NextPrime(int n)
        {
            if (n < 2)
                return 2;
            int candidate = n + 1;
            while (!IsPrime(candidate))
                candidate++;
            return candidate;
        }
    }
}
