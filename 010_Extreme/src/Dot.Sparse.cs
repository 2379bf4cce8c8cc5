/*
 * Computes the dot product of two vectors whose stored entries are parallel index and value
 * arrays, read over the range from V to Z of each. O compares the two entry counts: when one is
 * more than twelve times the other, it hands off to V with the shorter vector first, and otherwise
 * it walks both index lists together.
 */
namespace Extreme
{
    internal static class ZU<A>
    {
        public static A O(GW<A> a, GW<A> b)
        {
            HW<A> aVector = a.QD();
            HW<A> bVector = b.QD();

            int aIndex = aVector.V, aStop = aVector.Z;
            int bIndex = bVector.V, bStop = bVector.Z;

            int aIx = aStop - aIndex, bIx = bStop - bIndex;

            // For example, 2 against 30 entries gives 24 < 30 and goes to V, but 3 against 30
            // gives 36, so the walk is used.
            if (12 * aIx < bIx)
            {
                return ZU<A>.V(a, b);
            }
            else if (12 * bIx < aIx)
            {
                return ZU<A>.V(b, a);
            }

            // Reached only when neither count is over twelve times the other, so an empty vector
            // gets here only if both are empty. A lone empty one was already sent to V, where its
            // loop never runs and Zero is returned.
            if (aIx == 0 || bIx == 0)
            {
                return Mathematics.Operations<A>.Zero;
            }

            int[] aIndices = aVector.O;
            A[] aValues = aVector.O;
            int[] bIndices = bVector.O;
            A[] bValues = bVector.O;
            int i1 = aIndices[aIndex], i2 = bIndices[bIndex];

            // Initialize sum and return value:
            A sum = Mathematics.Operations<A>.Zero;
            // Both index lists must ascend for this walk: each inner loop moves the cursor with
            // the smaller index until the two match or a list runs out.
            while (true)
            {
                // Increment ptr1 while i1 < i2
                while (i1 <= i2)
                {
                    // Matching indices add their product, and both cursors advance.
                    if (i1 == i2)
                    {
                        sum = Mathematics.Operations<A>.Add(sum,
                            Mathematics.Operations<A>.Multiply(aValues[aIndex++], bValues[bIndex++]));

                        if (aIndex == aStop || bIndex == bStop)
                        {
                            return sum;
                        }

                        i1 = aIndices[aIndex];
                        i2 = bIndices[bIndex];
                        break;
                    }

                    aIndex++;
                    if (aIndex == aStop)
                    {
                        return sum;
                    }

                    i1 = aIndices[aIndex];
                }

                // Increment ptr2 while i2 < i1
                while (i2 < i1)
                {
                    bIndex++;
                    if (bIndex == bStop)
                    {
                        return sum;
                    }

                    i2 = bIndices[bIndex];
                }
            }
        }

        /// <summary>
        /// For each entry of a, calls BC.O on b's remaining range and multiplies only when it
        /// returns true. bIndex is replaced through the out value either way, so later calls start
        /// from there.
        /// </summary>
        private static A V(GW<A> a, GW<A> b)
        {
            HW<A> aVector = a.QD();
            HW<A> bVector = b.QD();

            A sum = Mathematics.Operations<A>.Zero;

            int aIndex = aVector.V, aStop = aVector.Z;
            int bIndex = bVector.V, bStop = bVector.Z;

            int[] aIndices = aVector.O;
            A[] aValues = aVector.O;
            int[] bIndices = bVector.O;
            A[] bValues = bVector.O;

            for (int i = aVector.V; i < aStop; i++)
            {
                if (bIndex == bStop)
                {
                    break;
                }

                int index = aIndices[i];
                if (BC.O(bIndices, bIndex, bStop - bIndex, index, out bIndex))
                {
                    // bIndex is advanced after the multiply so the same b entry is not searched
                    // again for a's next index.
                    sum = Mathematics.Operations<A>.Add(sum,
                        Mathematics.Operations<A>.Multiply(aValues[i], bValues[bIndex++]));
                }
            }

            return sum;
        }
    }
}
