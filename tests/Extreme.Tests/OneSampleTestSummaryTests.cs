using Extreme.Mathematics;
using Extreme.Statistics.Tests;
using Xunit;

namespace Extreme.Tests
{
    public class OneSampleTestSummaryTests
    {
        [Fact]
        public void OneSampleTest_Summarize_AddsTheObservationCountToTheBaseSummary()
        {
            // OneSampleTest.Summarize called itself instead of the base, so the stack overflowed.
            var test = new OneSampleTTest(Vector.Create(1.0, 2.0, 3.0, 4.0), 2.0);
            string summary = test.Summarize();
            Assert.StartsWith("Number of observations: 4", summary);
            Assert.Contains("Test statistic:", summary);
        }
    }
}
