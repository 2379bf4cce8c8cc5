using System;
using System.Globalization;
using System.IO;
using System.Text;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Xunit;
using Index = Extreme.DataAnalysis.Index;

namespace Extreme.Tests
{
    public class DataFrameTests
    {
        [Fact]
        public void IndexLooksUpKeys_AndNearestKeysOfASortedIndex()
        {
            Index<string> names = Index.Create(new[] { "a", "b", "c" });
            Assert.Equal(1, names.Lookup("b"));
            Assert.Equal(-1, names.Lookup("z"));

            Index<long> rows = Index.Default(3, 5);
            Assert.Equal(3, rows.Length);
            Assert.Equal(1, rows.Lookup(4L));

            Index<double> sorted = Index.Create(new[] { 1.0, 2.0, 4.0 });
            Assert.True(sorted.IsSorted);
            Assert.Equal(1, sorted.LookupNearest(3.0, Direction.Forward));
            Assert.Equal(2, sorted.LookupNearest(3.0, Direction.Backward));
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => sorted.LookupNearest(0.5, Direction.Forward));
        }

        [Fact]
        public void JoiningIndexes_GivesThePositionsOnEachSide()
        {
            IIndex left = Index.Create(new[] { "a", "b", "c" });
            IIndex right = Index.Create(new[] { "b", "c", "d" });

            IIndex inner = left.JoinWith(right, JoinType.Inner, out int[] l, out int[] r);
            Assert.Equal(new object[] { "b", "c" }, new[] { inner[0], inner[1] });
            Assert.Equal(new[] { 1, 2 }, l);
            Assert.Equal(new[] { 0, 1 }, r);

            IIndex outer = left.JoinWith(right, JoinType.Outer, out l, out r);
            Assert.Equal(4, outer.Length);
            Assert.Equal("d", outer[3]);
            Assert.Equal(new[] { 0, 1, 2, -1 }, l);
            Assert.Equal(new[] { -1, 0, 1, 2 }, r);
        }

        [Fact]
        public void CategoricalVector_GroupsValuesForAnAggregator()
        {
            var colors = (CategoricalVector<string>)Vector.Create("red", "blue", "red", "blue", "red").AsCategorical();
            Assert.Equal(new[] { "blue", "red" }, colors.CategoryIndex);
            Assert.Equal(new[] { 1, 0, 1, 0, 1 }, colors.LevelIndexes.ToArray());
            Assert.Equal("red", colors[2]);

            Aggregator<double, double> sum = (Func<Vector<double>, double>)(v => v.Sum());
            Vector<double> totals = sum.Aggregate(Vector.Create(1.0, 2.0, 3.0, 4.0, 5.0), colors);
            Assert.Equal(new[] { 6.0, 9.0 }, totals.ToArray());
            Assert.Equal("red", totals.Index[1]);
            Assert.Equal(new[] { 2.0, 3.0 }, colors.GetCounts().ToArray());
        }

        [Fact]
        public void ColumnIndexMappingKeepsRowAndColumnLookupIndexesApart()
        {
            Type type = typeof(Vector).Assembly.GetType("Extreme.MI`1", true).MakeGenericType(typeof(double));
            object empty = type.GetField("TheIndexMapping").GetValue(null);
            IIndex rows = Index.Create(new[] { "a", "b" }), columns = Index.Create(new[] { "x", "y" });
            object mapping = type.GetMethod("WithRowLookupIndex").Invoke(empty, new object[] { rows });
            mapping = type.GetMethod("WithColumnLookupIndex").Invoke(mapping, new object[] { columns });
            Assert.Same(rows, type.GetProperty("RowLookupIndex").GetValue(mapping));
            Assert.Same(columns, type.GetProperty("ColumnLookupIndex").GetValue(mapping));
            object unfrozen = type.GetMethod("AsUnfrozen").Invoke(mapping, null);
            Assert.Same(rows, type.GetProperty("RowLookupIndex").GetValue(unfrozen));
            Assert.Same(columns, type.GetProperty("ColumnLookupIndex").GetValue(unfrozen));
        }

        [Fact]
        public void VectorSortsAndFillsMissingValues()
        {
            var values = Vector.Create(3.0, double.NaN, 1.0, double.NaN, double.NaN);

            IVector forward = ((IVector)values).ReplaceMissingValues(Direction.Forward, 1);
            Assert.Equal(new[] { 3.0, 3.0, 1.0, 1.0, double.NaN }, forward.As<double>().ToArray());
            IVector backward = ((IVector)values).ReplaceMissingValues(Direction.Backward);
            Assert.Equal(new[] { 3.0, 1.0, 1.0, double.NaN, double.NaN }, backward.As<double>().ToArray());

            var order = Vector.Create(3.0, 1.0, 2.0).Sort(SortOrder.Ascending);
            var sorted = Vector.Create(3.0, 1.0, 2.0);
            sorted.Permute(order);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, sorted.ToArray());
        }

        [Fact]
        public void MatrixAsDataFrame_ReturnsKeyedColumns()
        {
            var m = Matrix.Create(2, 2, new double[] { 1, 2, 3, 4 }, MatrixElementOrder.ColumnMajor);
            IDataFrame frame = m;
            IVector column = frame.GetColumn(1L);
            Assert.Equal(new[] { 3.0, 4.0 }, column.As<double>().ToArray());
            Assert.Same(frame.RowIndex, column.Index);
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => frame.GetColumn(5L));
        }

        [Fact]
        public void WriteCsv_IntegerColumnsRoundTripUnchanged()
        {
            string text = "city,pop,area\nOslo,709037,454.5\n\"Bergen, NO\",291940,465.25\nTromso,77544,2521\n";
            var frame = DataFrame.ReadCsv(new MemoryStream(Encoding.UTF8.GetBytes(text)), culture: CultureInfo.InvariantCulture);
            var stream = new MemoryStream();
            frame.WriteCsv(stream, writeRowKeys: false, culture: CultureInfo.InvariantCulture);
            Assert.Equal(text, Encoding.UTF8.GetString(stream.ToArray()).Replace("\r\n", "\n"));
        }
    }
}
