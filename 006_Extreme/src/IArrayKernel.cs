/*
 * Fills an array with one value, or reduces it to one value.
 */
namespace Extreme
{
    internal interface IArrayKernel<A>
    {
        void Fill(A[] data, A value);
        A Reduce(A[] data);
    }
}
