/*
 * Finds the smallest integer not below n that has no prime factors other than 2, 3 and 5; for
 * example 7 yields 8 and 11 yields 12.
 */
namespace Extreme.Mathematics.Calculus.Integration
{
    internal static class PEB
    {
        public static int O(int n)
        {
            while (true) {
                var m = n;
                while (m % 2 == 0)
                    m /= 2;
                while (m % 3 == 0)
                    m /= 3;
                while (m % 5 == 0)
                    m /= 5;
                if (m <= 1)
                    break;
                n++;
            }
            return n;
        }
    }
}
