using Extreme.Mathematics;

namespace Extreme.Statistics.Tests
{
    public abstract partial class OneSampleTest<T>
    {
        /// <summary>A two-tailed test of <paramref name="sample"/> at the 0.05 level.</summary>
        protected OneSampleTest(Vector<T> sample)
            : this(sample, HypothesisType.TwoTailed, 0.05, null)
        {
        }
    }
}
