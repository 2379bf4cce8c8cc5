/*
 * Struct holding an int array; struct copies share one array.
 */
namespace Extreme
{
    internal struct IndexPermutation
    {
        public int[] Indexes;
    }
}
