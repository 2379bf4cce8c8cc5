using System.Globalization;
using System.IO;
using System.Text;
using Extreme.DataAnalysis.Models;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.IO;
using Extreme.Statistics.Random;
using Xunit;
using Index = Extreme.DataAnalysis.Index;

namespace Extreme.Tests
{
    // Log-logistic density and mean, fixed-width reading, Mersenne Twister restart, model term order.
    public class StatisticsTests
    {
        static Stream Text(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        [Fact]
        public void LogLogistic_DensityIsZeroBelowLocation_AndMeanIsInfiniteForShapeOne()
        {
            Assert.Equal(0.0, new LogLogisticDistribution(1, 2, 2.5).ProbabilityDensityFunction(0.5));
            Assert.Equal(double.PositiveInfinity, new LogLogisticDistribution(2, 1).Mean);
        }

        [Fact]
        public void FixedWidthDataFileReader_ReadsWithItsFormatProvider_AndReadsLinesShorterThanABreak()
        {
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            var df = new FixedWidthDataFileReader(Text("idval\n 11,5\n 2-3\n"), 1, new[] { 2 }, NumberStyles.Float, comma).ReadDataFrame();
            Assert.Equal(new[] { 1.5, -3 }, df.GetColumn<double>("val").ToArray());

            var shortLine = new FixedWidthDataFileReader(Text("idnamval\n 1abc1.5\n22de\n"), 1, new[] { 2, 5 },
                NumberStyles.Float, CultureInfo.InvariantCulture).ReadDataFrame();
            Assert.Equal(new[] { "abc", "de" }, shortLine.GetColumn<string>("nam").ToArray());
        }

        [Fact]
        public void MersenneTwister_RestartAfterAOneElementSeedArray_RepeatsTheSequence()
        {
            var random = new MersenneTwister(new[] { 5 });
            var first = new[] { random.Next(), random.Next(), random.Next() };
            random.Restart();
            Assert.Equal(first, new[] { random.Next(), random.Next(), random.Next() });
        }

        [Fact]
        public void ModelTerm_CategoricalInteractionComesAfterAPlainCategoricalTerm_BothWays()
        {
            var levels = Index.Create(new[] { "x", "y" });
            var a = ModelTerm.Categorical("A", levels);
            var ab = ModelTerm.Interaction(a, ModelTerm.Categorical("B", levels));
            Assert.Equal(-1, a.CompareTo(ab));
            Assert.Equal(1, ab.CompareTo(a));
        }
    }
}
