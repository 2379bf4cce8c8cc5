using System.Globalization;
using System.IO;
using System.Text;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Xunit;
using Index = Extreme.DataAnalysis.Index;

namespace Extreme.Tests
{
    public class DataFrameLayerTests
    {
        static Stream Text(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        [Fact]
        public void ReadCsv_TypesEachColumnFromItsValues()
        {
            var df = DataFrame.ReadCsv(Text("id,name,score\n1,a,1.5\n2,\"b, \"\"q\"\"\",2.25\n3,c,-4\n"), culture: CultureInfo.InvariantCulture);

            Assert.Equal(new[] { "id", "name", "score" }, df.ColumnIndex.ToArray());
            Assert.Equal(new long[] { 0, 1, 2 }, df.RowIndex.ToArray());
            Assert.Equal(typeof(int), df["id"].ElementType);
            Assert.Equal(new[] { 1, 2, 3 }, df.GetColumn<int>("id").ToArray());
            Assert.Equal(new[] { "a", "b, \"q\"", "c" }, df.GetColumn<string>("name").ToArray());
            Assert.Equal(new[] { 1.5, 2.25, -4.0 }, df.GetColumn<double>("score").ToArray());
        }

        [Fact]
        public void ReadCsv_EmptyOrUnparsableFieldsAreMissing()
        {
            var df = DataFrame.ReadCsv(Text("n;s\n1;u\n;\n3;w\n"), culture: CultureInfo.InvariantCulture, delimiters: new[] { ';' });

            Vector<int> n = df.GetColumn<int>("n");
            Assert.Equal(new[] { false, true, false }, new[] { n.IsMissing(0), n.IsMissing(1), n.IsMissing(2) });
            Assert.Equal(3, n[2]);
            Assert.Equal(typeof(string), df["s"].ElementType);
            Assert.Equal(new[] { false, true, false }, new[] { df["s"].IsMissing(0), df["s"].IsMissing(1), df["s"].IsMissing(2) });
        }

        [Fact]
        public void ReadCsv_TooFewFieldsIsAnError()
        {
            Assert.Throws<System.FormatException>(() => DataFrame.ReadCsv(Text("a,b\n1,2\n3\n"), culture: CultureInfo.InvariantCulture));
        }

        [Fact]
        public void FixedWidthDataFileReader_CutsEachLineAtTheColumnBreaks()
        {
            var reader = new Extreme.Statistics.IO.FixedWidthDataFileReader(Text("idnamval\n 1abc1.5\n22de  -3\n"), 1, new[] { 2, 5 },
                NumberStyles.Float, CultureInfo.InvariantCulture);

            var df = reader.ReadDataFrame();

            Assert.Equal(new[] { "id", "nam", "val" }, df.ColumnIndex.ToArray());
            Assert.Equal(new[] { 1, 22 }, df.GetColumn<int>("id").ToArray());
            Assert.Equal(new[] { "abc", "de " }, df.GetColumn<string>("nam").ToArray());
            Assert.Equal(new[] { 1.5, -3 }, df.GetColumn<double>("val").ToArray());
        }

        static DataFrame<long, string> Frame(string[] keys, string column, double[] values)
        {
            return DataFrame.FromColumns(new IVector[] { Vector.Create(keys), Vector.Create(values) }, Index.Default(keys.Length),
                Index.Create(new[] { "k", column }));
        }

        [Fact]
        public void JoinOnKeys_Inner_PairsTheRowsWithEqualKeys()
        {
            var left = Frame(new[] { "a", "b", "c", "b" }, "x", new[] { 1.0, 2, 3, 4 });
            var right = Frame(new[] { "d", "c", "b" }, "y", new[] { 40.0, 30, 20 });

            var joined = left.JoinOnKeys(right, "k", JoinType.Inner);

            Assert.Equal(new[] { "k", "x", "y" }, joined.ColumnIndex.ToArray());
            Assert.Equal(new[] { "b", "b", "c" }, joined.GetColumn<string>("k").ToArray());
            Assert.Equal(new[] { 2.0, 4, 3 }, joined.GetColumn<double>("x").ToArray());
            Assert.Equal(new[] { 20.0, 20, 30 }, joined.GetColumn<double>("y").ToArray());
        }

        [Fact]
        public void JoinOnKeys_Outer_KeepsUnmatchedRowsWithMissingValues()
        {
            var left = Frame(new[] { "a", "b", "c" }, "x", new[] { 1.0, 2, 3 });
            var right = Frame(new[] { "b", "c", "d" }, "y", new[] { 20.0, 30, 40 });

            var joined = left.JoinOnKeys(right, "k", JoinType.Outer);

            Assert.Equal(new[] { "a", "b", "c", "d" }, joined.GetColumn<string>("k").ToArray());
            var x = joined.GetColumn<double>("x");
            var y = joined.GetColumn<double>("y");
            Assert.Equal(new[] { 1.0, 2, 3 }, new[] { x[0], x[1], x[2] });
            Assert.True(x.IsMissing(3));
            Assert.True(y.IsMissing(0));
            Assert.Equal(new[] { 20.0, 30, 40 }, new[] { y[1], y[2], y[3] });
        }

        [Fact]
        public void Join_OnRowKeys_RenamesColumnsBothSidesHold()
        {
            var left = DataFrame.FromColumns(new IVector[] { Vector.Create(1.0, 2, 3) }, Index.Create(new[] { 10, 20, 30 }), Index.Create(new[] { "v" }));
            var right = DataFrame.FromColumns(new IVector[] { Vector.Create(5.0, 7) }, Index.Create(new[] { 30, 10 }), Index.Create(new[] { "v" }));

            var joined = left.Join(right, JoinType.Left, k => k + "_l", k => k + "_r");

            Assert.Equal(new[] { 10, 20, 30 }, joined.RowIndex.ToArray());
            Assert.Equal(new[] { "v_l", "v_r" }, joined.ColumnIndex.ToArray());
            var r = joined.GetColumn<double>("v_r");
            Assert.Equal(7.0, r[0]);
            Assert.True(r.IsMissing(1));
            Assert.Equal(5.0, r[2]);
        }

        [Fact]
        public void OuterJoinOfUnsortedIndexes_GivesEachSidesPositions()
        {
            IIndex left = Index.Create(new[] { "c", "a", "b" });
            IIndex contained = left.JoinWith(Index.Create(new[] { "a", "b" }), JoinType.Outer, out int[] l, out int[] r);
            Assert.Equal(3, contained.Length);
            Assert.Equal(new[] { 0, 1, 2 }, l);
            Assert.Equal(new[] { -1, 0, 1 }, r);

            IIndex union = left.JoinWith(Index.Create(new[] { "d", "a" }), JoinType.Outer, out l, out r);
            Assert.Equal(new object[] { "c", "a", "b", "d" }, new[] { union[0], union[1], union[2], union[3] });
            Assert.Equal(new[] { 0, 1, 2, -1 }, l);
            Assert.Equal(new[] { -1, 1, -1, 0 }, r);
        }

        [Fact]
        public void WriteCsv_WritesKeysValuesAndQuotesFieldsWithCommas()
        {
            var df = DataFrame.FromColumns(new IVector[] { Vector.Create(1.5, double.NaN), Vector.Create("x", "a,b") },
                Index.Create(new[] { "r1", "r2" }), Index.Create(new[] { "v", "s" }));
            var stream = new MemoryStream();

            df.WriteCsv(stream, culture: CultureInfo.InvariantCulture);

            string text = Encoding.UTF8.GetString(stream.ToArray()).Replace("\r\n", "\n");
            Assert.Equal("key,v,s\nr1,1.5,x\nr2,,\"a,b\"\n", text);
        }

        [Fact]
        public void Mean_OverMovingWindows_AccumulatesAndLeavesMissingValuesOut()
        {
            var values = Vector.Create(1.0, double.NaN, 3, 5, 7);

            var means = values.AggregateBy(Grouping.Window(5, 2), Aggregators.Mean);

            Assert.Equal(new[] { 1.0, 3, 4, 6, 7 }, means.ToArray());
        }

        [Fact]
        public void Mean_ByGroupAndOfIntegers_GoesThroughTheAccumulator()
        {
            var values = Vector.Create(1.0, double.NaN, 3, 4);
            var byKey = values.AggregateBy(Grouping.ByValue(new[] { "a", "b", "a", "b" }), Aggregators.Mean);
            Assert.Equal(new[] { 2.0, 4 }, byKey.ToArray());

            Assert.Equal(2.5, Aggregators.Mean.Aggregate(Vector.Create(1, 2, 3, 4)));
            Assert.True(double.IsNaN(Aggregators.Mean.Aggregate(Vector.Create(double.NaN))));
        }

        [Fact]
        public void MultivariateNormal_DistributionFunctionOfFourCorrelatedVariables()
        {
            // Equicorrelated with correlation 1/2, the probability that all n variables are below their mean is 1/(n+1).
            var covariance = Matrix.Create<double>(4, 4, (i, j) => i == j ? 1.0 : 0.5);
            var distribution = new Extreme.Statistics.Distributions.MultivariateNormalDistribution(Vector.Create<double>(4), covariance);

            Assert.Equal(0.2, distribution.DistributionFunction(Vector.Create<double>(4)), 4);
        }

        [Fact]
        public void MultivariateNormal_DistributionFunctionStandardizesEveryVariable()
        {
            // The first two variables correlated (variances 4 and 1), the others independent: the probability
            // factors into a bivariate one and normal ones, in the integrated (4) and the sampled (5) dimensions.
            Matrix<double> Covariance(int n) => Matrix.Create<double>(n, n, (i, j) => i == j ? (i == 0 ? 4.0 : 1.0) : i + j == 1 ? 1.0 : 0.0);
            var pair = new Extreme.Statistics.Distributions.MultivariateNormalDistribution(Vector.Create(1.0, 0.5), Covariance(2));
            double p = pair.DistributionFunction(Vector.Create(1.5, 0.3))
                * Extreme.Statistics.Distributions.NormalDistribution.DistributionFunction(-0.2, 0, 1)
                * Extreme.Statistics.Distributions.NormalDistribution.DistributionFunction(0.4, 0, 1);

            var four = new Extreme.Statistics.Distributions.MultivariateNormalDistribution(Vector.Create(1.0, 0.5, 0, 0), Covariance(4));
            Assert.Equal(p, four.DistributionFunction(Vector.Create(1.5, 0.3, -0.2, 0.4)), 5);
            var five = new Extreme.Statistics.Distributions.MultivariateNormalDistribution(Vector.Create(1.0, 0.5, 0, 0, 0), Covariance(5));
            Assert.Equal(p / 2, five.DistributionFunction(Vector.Create(1.5, 0.3, -0.2, 0.4, 0)), 3);
        }
    }
}
