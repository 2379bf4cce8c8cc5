using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Xunit;
using Index = Extreme.DataAnalysis.Index;

namespace Extreme.Tests
{
    public class MatFileCsvAndIndexTests
    {
        [Fact]
        public void MatFileReader_ReadsRowStringAndVariablesAfterCellArray()
        {
            var file = new MatFileBytes();
            file.Array(4, new[] { 1, 3 }, "t", file.Chars("abc"));
            file.Array(1, new[] { 0, 0 }, "c");
            file.Array(6, new[] { 1, 2 }, "d", file.Doubles(1.5, -2));

            var elements = file.Read();

            Assert.Equal(new[] { "d", "t" }, elements.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(-2.0, elements["d"].ToMatrix()[0, 1]);
        }

        [Fact]
        public void MatFileReader_ReadsBigEndianFile()
        {
            var file = new MatFileBytes(bigEndian: true);
            file.Array(6, new[] { 2, 1 }, "d", file.Doubles(1.5, -2));

            var elements = file.Read();

            Assert.Equal(1.5, elements["d"].ToMatrix()[0, 0]);
            Assert.Equal(-2.0, elements["d"].ToMatrix()[1, 0]);
        }

        [Fact]
        public void WriteCsv_QuotesFieldsHoldingTheSeparator()
        {
            var df = DataFrame.FromColumns(new IVector[] { Vector.Create("x", "a;b") },
                Index.Create(new[] { "r1", "r;2" }), Index.Create(new[] { "s" }));
            var stream = new MemoryStream();

            df.WriteCsv(stream, separator: ";", culture: CultureInfo.InvariantCulture);

            Assert.Equal("key;s\nr1;x\n\"r;2\";\"a;b\"\n", Encoding.UTF8.GetString(stream.ToArray()).Replace("\r\n", "\n"));
        }

        [Fact]
        public void IndexCreate_CheckingForMissingValues_LeavesThemOut()
        {
            Index<int> index = Index.Create(new[] { 4, int.MinValue, 2 }, true);

            Assert.Equal(2, index.Length);
            Assert.Equal(new[] { 4, 2 }, index.ToArray());
        }
    }
}
