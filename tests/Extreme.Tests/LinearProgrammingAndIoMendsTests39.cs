using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.IO;
using Xunit;
using Index = Extreme.DataAnalysis.Index;

namespace Extreme.Tests
{
    public class LinearProgrammingAndIoMendsTests39
    {
        // A level 5 MAT-file built in little- or big-endian byte order.
        sealed class MatFile
        {
            readonly bool bigEndian;
            readonly List<byte> bytes = new List<byte>();
            public MatFile(bool bigEndian)
            {
                this.bigEndian = bigEndian;
                var header = new byte[128];
                Encoding.ASCII.GetBytes("MATLAB 5.0 MAT-file, test").CopyTo(header, 0);
                Ordered(BitConverter.GetBytes((short)0x0100)).CopyTo(header, 124);
                Ordered(BitConverter.GetBytes((short)0x4D49)).CopyTo(header, 126);
                bytes.AddRange(header);
            }
            byte[] Ordered(byte[] value) { return bigEndian ? value.Reverse().ToArray() : value; }
            byte[] Element(int type, byte[] data)
            {
                var result = new List<byte>(Ordered(BitConverter.GetBytes(type)));
                result.AddRange(Ordered(BitConverter.GetBytes(data.Length)));
                result.AddRange(data);
                while (result.Count % 8 != 0) result.Add(0);
                return result.ToArray();
            }
            public byte[] Doubles(params double[] values) { return Element(9, values.SelectMany(v => Ordered(BitConverter.GetBytes(v))).ToArray()); }
            public byte[] Chars(string text) { return Element(4, text.SelectMany(ch => Ordered(BitConverter.GetBytes((ushort)ch))).ToArray()); }
            public MatFile Array(int arrayClass, int[] dimensions, string name, params byte[][] parts)
            {
                var body = new List<byte>();
                body.AddRange(Element(6, Ordered(BitConverter.GetBytes(arrayClass)).Concat(new byte[4]).ToArray()));
                body.AddRange(Element(5, dimensions.SelectMany(d => Ordered(BitConverter.GetBytes(d))).ToArray()));
                body.AddRange(Element(1, Encoding.ASCII.GetBytes(name)));
                foreach (var part in parts) body.AddRange(part);
                bytes.AddRange(Element(14, body.ToArray()));
                return this;
            }
            public Dictionary<string, MatFileDataElement> Read()
            {
                Type readerType = typeof(MatFileDataElement).Assembly.GetType("Extreme.MatFileReader", true);
                using (var reader = (IDisposable)Activator.CreateInstance(readerType, new BinaryReader(new MemoryStream(bytes.ToArray()))))
                    return (Dictionary<string, MatFileDataElement>)readerType.GetProperty("DataElements").GetValue(reader);
            }
        }

        [Fact]
        public void MatFileReader_ReadsRowStringAndVariablesAfterCellArray()
        {
            var file = new MatFile(false);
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
            var file = new MatFile(true);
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
