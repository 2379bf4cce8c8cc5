using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Extreme.Mathematics.LinearAlgebra.IO;

namespace Extreme.Tests
{
    // A level 5 MAT-file built in little- or big-endian byte order, and the library's reader over it.
    internal sealed class MatFileBytes
    {
        readonly bool bigEndian;
        readonly List<byte> bytes = new List<byte>();
        public MatFileBytes(bool bigEndian = false)
        {
            this.bigEndian = bigEndian;
            var header = new byte[128];
            Encoding.ASCII.GetBytes("MATLAB 5.0 MAT-file, test").CopyTo(header, 0);
            Ordered(BitConverter.GetBytes((short)0x0100)).CopyTo(header, 124);
            Ordered(BitConverter.GetBytes((short)0x4D49)).CopyTo(header, 126);
            bytes.AddRange(header);
        }
        byte[] Ordered(byte[] value) { return bigEndian ? value.Reverse().ToArray() : value; }
        // An element: its tag (type, byte count) and its data padded to 8 bytes.
        public byte[] Element(int type, byte[] data)
        {
            var result = new List<byte>(Ordered(BitConverter.GetBytes(type)));
            result.AddRange(Ordered(BitConverter.GetBytes(data.Length)));
            result.AddRange(data);
            while (result.Count % 8 != 0) result.Add(0);
            return result.ToArray();
        }
        public byte[] Doubles(params double[] values) { return Element(9, values.SelectMany(v => Ordered(BitConverter.GetBytes(v))).ToArray()); }
        public byte[] Int32s(params int[] values) { return Element(5, values.SelectMany(v => Ordered(BitConverter.GetBytes(v))).ToArray()); }
        public byte[] Chars(string text) { return Element(4, text.SelectMany(ch => Ordered(BitConverter.GetBytes((ushort)ch))).ToArray()); }
        // Appends an array element; flags holds the array class and the complex, global and logical bits.
        public MatFileBytes Array(int flags, int[] dimensions, string name, params byte[][] parts)
        {
            var body = new List<byte>();
            body.AddRange(Element(6, Ordered(BitConverter.GetBytes(flags)).Concat(new byte[4]).ToArray()));
            body.AddRange(Element(5, dimensions.SelectMany(d => Ordered(BitConverter.GetBytes(d))).ToArray()));
            body.AddRange(Element(1, Encoding.ASCII.GetBytes(name)));
            foreach (var part in parts) body.AddRange(part);
            bytes.AddRange(Element(14, body.ToArray()));
            return this;
        }
        // Extreme.MatFileReader is internal, so it is created by reflection.
        public IDisposable OpenReader()
        {
            Type readerType = typeof(MatFileDataElement).Assembly.GetType("Extreme.MatFileReader", true);
            return (IDisposable)Activator.CreateInstance(readerType, new BinaryReader(new MemoryStream(bytes.ToArray())));
        }
        public static Dictionary<string, MatFileDataElement> DataElements(IDisposable reader)
        {
            return (Dictionary<string, MatFileDataElement>)reader.GetType().GetProperty("DataElements").GetValue(reader);
        }
        public Dictionary<string, MatFileDataElement> Read()
        {
            using (var reader = OpenReader())
                return DataElements(reader);
        }
    }
}
