/*
 * Struct holding an int array; struct copies share that same array.
 */
namespace Extreme
{
    internal struct IndexGroup
    {
        public int[] Indexes;
    }
}
