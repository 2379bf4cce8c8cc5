/*
 * Bundles an element count with a mean and three further values, M2, M3 and M4, all of the generic
 * type A and all set together by the constructor.
 */
namespace Extreme
{
    using System;
    
    internal struct MeanAndVariance<A>
    {
        public Int32 Count;
        public A Mean;
        public A M2;
        public A M3;
        public A M4;

        public MeanAndVariance(Int32 count, A mean, A m2, A m3, A m4)
        {
            Count = count;
            Mean = mean;
            M2 = m2;
            M3 = m3;
            M4 = m4;
        }
    }
}
