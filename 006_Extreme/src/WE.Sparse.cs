namespace Extreme
{
    internal static partial class WE
    {
        /// <summary>The position of value among values[start .. start + count), by the name the sparse single-precision kernels use.</summary>
        internal static bool TryFindIndex(int[] values, int start, int count, int value, out int index)
        {
            return IndexTools.TryFindIndex(values, start, count, value, out index);
        }
    }
}
