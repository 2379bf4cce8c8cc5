/*
 * Lists four states a variable can hold: free, at either bound, or fixed.
 */
namespace Extreme.Mathematics.Optimization
{
    enum ActiveSetStatus
    {
        Free,
        AtUpperBound,
        AtLowerBound,
        Fixed

    }
}
