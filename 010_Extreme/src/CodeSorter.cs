/*
 * Orders row indices stably by small integer codes using a counting sort, returning the
 * permutation and, through offsets, where each code's block starts. The one-key overload counts
 * the codes, turns the counts into exclusive prefix sums, then places each row at its code's next
 * free slot. The two-key overload folds a pair of codes into one combined code and follows the
 * same steps. If the combined range would not fit in an int, it sorts on the first key alone and
 * reports keyCount 1.
 */
namespace Extreme
{
    internal static class CodeSorter
    {
        /// <summary>
        /// Equals int.MaxValue, the same bound that the two-key overload compares the product of
        /// the index lengths against.
        /// </summary>
        internal const int MaxCombinedLength = 0x7fffffff;

        public static int[] SortByCode(int levelCount, int[] codes, out int[] offsets)
        {
            // Codes must lie in 0..levelCount-1. The extra slot ends up holding the row total, so
            // offsets[c]..offsets[c+1] brackets code c. Example: codes {1,0,1} with levelCount 2
            // give counts {1,2,0}, offsets {0,1,3} and order {1,0,2}.
            offsets = new int[levelCount + 1];
            for (int i = 0; i < codes.Length; i++)
            {
                offsets[codes[i]]++;
            }
            int total = 0;
            for (int j = 0; j < offsets.Length; j++)
            {
                int next = total + offsets[j];
                offsets[j] = total;
                total = next;
            }
            offsets[offsets.Length - 1] = total;
            int[] positions = (int[])offsets.Clone();
            int[] order = new int[codes.Length];
            for (int k = 0; k < codes.Length; k++)
            {
                // Rows are scanned in input order and each slot is advanced after use, so rows
                // with equal codes keep their original relative order.
                order[positions[codes[k]]++] = k;
            }
            return order;
        }

        public static int[] SortByCode(Extreme.DataAnalysis.IIndex first, int[] firstCodes, Extreme.DataAnalysis.IIndex second, int[] secondCodes, out int[] offsets, out int keyCount)
        {
            int firstLength = first.Length;
            int secondLength = second.Length;
            if ((firstLength * ((long)secondLength)) > 0x7fffffffL)
            {
                keyCount = 1;
                return SortByCode(first.Length, firstCodes, out offsets);
            }
            keyCount = 2;
            offsets = new int[(firstLength * secondLength) + 1];
            for (int j = 0; j < firstCodes.Length; j++)
            {
                // Row j gets the combined code firstCode*secondLength+secondCode. With
                // secondLength 3, the pair (2,1) lands in slot 7, so rows are ordered by first
                // code and then by second code.
                offsets[(firstCodes[j] * secondLength) + secondCodes[j]]++;
            }
            int total = 0;
            for (int k = 0; k < offsets.Length; k++)
            {
                int next = total + offsets[k];
                offsets[k] = total;
                total = next;
            }
            offsets[offsets.Length - 1] = total;
            int[] positions = (int[])offsets.Clone();
            int[] order = new int[firstCodes.Length];
            for (int m = 0; m < firstCodes.Length; m++)
            {
                order[positions[(firstCodes[m] * secondLength) + secondCodes[m]]++] = m;
            }
            return order;
        }
    }
}
