namespace Extreme
{
    internal partial class DiscreteIndex
    {
        // The key of the first element: element i has key offset + i.
        private long offset;
    }
}
