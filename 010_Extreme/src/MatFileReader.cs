using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.IO;

namespace Extreme
{
    /// <summary>
    /// Lets you read a file in MAT format.
    /// </summary>
    internal class MatFileReader : IDisposable
    {
        #region Private fields

        // The base stream
        private readonly BinaryReader FileReader;

        // The text describing the file
        private string Text;

        // The subsystem data offset
        private uint subsystemDataOffset;

        // The second half of the subsystem data offset
        private uint downSysDataOff;

        // The file version
        private ushort version;

        // The endian indicator
        private ushort endian;

        // set to true for Big-Endian files;
        private bool IsFileSwapped;

        // The file contents
        Dictionary<string, MatFileDataElement> FileContents;
        #endregion

        #region Constructors

        ///<summary>
        /// Initializes an instance of MatFile for the specified BinaryReader.
        ///</summary>
        ///<param name="binaryReader">A BinaryReader, preferably for a file stream, from which to read the file contents.</param>
        public MatFileReader(BinaryReader binaryReader)
        {
            FileReader = binaryReader;
        }

        ///<summary>
        /// Initializes an instance of MatFile for the file with the specified path.
        ///</summary>
        ///<param name="filePath">The path to the file.</param>
        public MatFileReader(string filePath)
        {
            FileReader = new BinaryReader(File.OpenRead(filePath));
        }

        #endregion

        #region Data element retrieval

        /// <summary>
        /// Gets a dictionary of all data elements (name/value).
        /// </summary>
        public Dictionary<string, MatFileDataElement> DataElements
        {
            get
            {
                Initialize(true);
                return FileContents;
            }
        }

        /// <summary>
        /// Gets the specified data element.
        /// </summary>
        /// <param name="name">The name of the element to retrieve.</param>
        /// <returns>A <see cref="MatFileDataElement" />.</returns>
        public MatFileDataElement GetDataElement(string name)
        {
            // Looked up among the elements the file holds; null when none has the name.
            MatFileDataElement element;
            var elements = DataElements;
            return elements != null && elements.TryGetValue(name, out element) ? element : null;
        }

        /// <summary>
        /// Gets a dictionary containing the data elements with the specified names.
        /// </summary>
        /// <param name="names">The names of the data elements.</param>
        /// <returns>A dictionary containing the named data elements.</returns>
        public Dictionary<string, MatFileDataElement> GetDataElements(params string[] names)
        {
            // The named elements the file holds; names it does not hold are left out.
            var result = new Dictionary<string, MatFileDataElement>();
            foreach (string name in names)
            {
                var element = GetDataElement(name);
                if (element != null) result[name] = element;
            }
            return result;
        }

        void Initialize(bool skippedPart)
        {
            if (FileContents != null)
                return;

            ReadHeader();
            MatFileDataElement element;
            while (ReadElement(skippedPart, out element))
            {
                if (FileContents == null)
                    FileContents = new Dictionary<string, MatFileDataElement>();
                FileContents.Add(element.Name, element);
            }
        }

        #endregion

        #region Block reading of elements

        bool ReadElement(bool skip, out MatFileDataElement element)
        {
            var stream = FileReader.BaseStream;
            do
                element = ReadElement(skip);
            while (element == null && stream.CanSeek && stream.Position < stream.Length);
            return element != null;
        }
        #endregion

        #region Reading binary data and converting to typed values

        private byte Uint8(byte[] array, int ofs)
        {
            return array[ofs];
        }

        private sbyte Int8(byte[] array, int ofs)
        {
            return (sbyte)array[ofs];
        }

        private ushort Uint16(byte[] array, int ofs)
        {
            if (IsFileSwapped)
                System.Array.Reverse(array, ofs, 2);
            return BitConverter.ToUInt16(array, ofs);
        }

        private short Int16(byte[] array, int ofs)
        {
            if (IsFileSwapped)
                System.Array.Reverse(array, ofs, 2);
            return BitConverter.ToInt16(array, ofs);
        }

        private uint Uint32(byte[] array, int ofs)
        {
            if (IsFileSwapped)
                System.Array.Reverse(array, ofs, 4);
            return BitConverter.ToUInt32(array, ofs);
        }

        private int Int32(byte[] array, int ofs)
        {
            if (IsFileSwapped)
                System.Array.Reverse(array, ofs, 4);
            return BitConverter.ToInt32(array, ofs);
        }

        private ulong Uint64(byte[] array, int ofs)
        {
            if (IsFileSwapped)
                System.Array.Reverse(array, ofs, 8);
            return BitConverter.ToUInt64(array, ofs);
        }

        private long Int64(byte[] array, int ofs)
        {
            if (IsFileSwapped)
                System.Array.Reverse(array, ofs, 8);
            return BitConverter.ToInt64(array, ofs);
        }

        private float Float(byte[] array, int ofs)
        {
            if (IsFileSwapped)
                System.Array.Reverse(array, ofs, 4);
            return BitConverter.ToSingle(array, ofs);
        }

        private double Double(byte[] array, int ofs)
        {
            if (IsFileSwapped)
                System.Array.Reverse(array, ofs, 8);
            return BitConverter.ToDouble(array, ofs);
        }

		private T[] ReadSpan<T>(byte[] data, int ofs, int count, int elementSize, Func<byte[], int, T> read)
		{
			var result = new T[count];
			for (int i = 0; i < result.Length; i++)
				result[i] = read(data, ofs + i * elementSize);
			return result;
		}

		#endregion

		#region Type codes

        /// <summary>
        /// Contains the array classes we may encounter in a MATLAB data file.
        /// </summary>
        internal enum MatlabArrayClass
        {
            MxCellClass = 1,
            MxStructClass,
            MxObjectClass,
            MxCharClass,
            MxSparseClass,
            MxDoubleClass,
            MxSingleClass,
            MxInt8Class,
            MxUint8Class,
            MxInt16Class,
            MxUint16Class,
            MxInt32Class,
            MxUint32Class,
            MxInt64Class,
            MxUint64Class,
            MxFunctionClass,
            MxOpaqueClass = 17,
            MxObjectClassFromHandle
        }

        /// <summary>
        /// Contains the data types of the data elements in a MATLAB data file.
        /// </summary>
        private enum DataType : uint
        {
            miINT8 = 1,
            miUINT8 = 2,
            miINT16 = 3,
            miUINT16 = 4,
            miINT32 = 5,
            miUINT32 = 6,
            miSINGLE = 7,
            miDOUBLE = 9,
            miINT64 = 12,
            miUINT64 = 13,
            miMATRIX = 14,
            miCOMPRESSED = 15,
            miUTF8 = 16,
            miUTF16 = 17,
            miUTF32 = 18
        }

		#endregion

		#region Header reading

		private void ReadHeader()
		{
			// Read the description and determine
			// whether we may have Big or Little Endian data
			var hdr = FileReader.ReadBytes(128);
			Text = Encoding.ASCII.GetString(hdr, 0, 116);
			endian = BitConverter.ToUInt16(hdr, 126);
			IsFileSwapped = hdr[126] == (byte)'M' && hdr[127] == (byte)'I';

			// The subsystem data offset
			subsystemDataOffset = Uint32(hdr, 116);

			// second half of the subsystem data offset
			downSysDataOff = Uint32(hdr, 120);
			version = Uint16(hdr, 124);
		}
		#endregion

		#region Reading a data element

		/// <summary>
		/// Reads the next data element from the file.
		/// </summary>
		/// <param name="blockReadOfElements">Not used.</param>
		public MatFileDataElement ReadElement(bool blockReadOfElements)
		{
			// Try to read the first data element, which is always a 64-bit block
			var bytes = FileReader.ReadBytes(8);
			if (bytes.Length == 0)
				return null;

			// Process the tag
			// The tags can be in 2 forms - for short data (ie less than 4 bytes) we have a
			// packed format
			var rawTag = (DataType)Uint32(bytes, 0);
			int subOfs = 0;
			int dataSize = 0;

			if ((rawTag & (DataType)0xffff0000) != 0)
			{
				// Short data element format: storage size in the higher 2 bytes, type in the lower
				// 2 bytes
				dataSize = Uint16(bytes, 0);
				rawTag = (DataType)Uint16(bytes, 2);
				subOfs = 4;
			}

			// Normal form - offset to data stored in the tag, but we still need to
			// process the first 4 bytes, that we already read
			else
			{
				dataSize = Int32(bytes, 4);
				var stream = FileReader.BaseStream;
				if (dataSize < 0 || (stream.CanSeek && dataSize > stream.Length - stream.Position))
					throw new InvalidDataException();
				bytes = FileReader.ReadBytes(dataSize);
			}

			// Now do the actual processing
			return ReadElement(true, bytes, subOfs, rawTag, dataSize);
		}

		/// <summary>
		/// Reads the next data element from a buffer using previously established
		/// file settings, and advances the offset past the element.
		/// </summary>
		public MatFileDataElement ReadElement(bool skipped, byte[] bytes, ref int subOfs)
		{
			if (subOfs >= bytes.Length)
				return null;

			// Process the tag
			// The tags can be in 2 forms - for short data (ie less than 4 bytes) we have a
			// packed format
			uint rawTag = Uint32(bytes, subOfs);
			int dataSize = 0;
			int tagIndex = subOfs;

			if ((rawTag & 0xffff0000) != 0)
			{
				// Short data element format: storage size in the higher 2 bytes, type in the lower
				// 2 bytes
				rawTag = Uint16(bytes, subOfs);
				dataSize = Uint16(bytes, subOfs + 2);
				tagIndex += 4;
				subOfs = subOfs + 8;
			}

			// Normal form - the data follows the 8-byte tag and is padded to 8 bytes
			else
			{
				dataSize = Int32(bytes, subOfs + 4);
				tagIndex += 8;
				subOfs = tagIndex + dataSize + (8 - (dataSize & 7) & 7);
			}

			// Now do the actual processing
			return ReadElement(skipped, bytes, tagIndex, (DataType)rawTag, dataSize);
		}

		/// <summary>
		/// Reads a byte array containing a compressed portion of the file into a byte array
		/// containing deflated data.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="ofs"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		/// <remarks>
		/// The routine based on the fact that the first 2 bytes in the data array are actually
		/// header information and must be discarded.
		/// </remarks>
		private byte[] ReadDeflatedBuffer(byte[] data, int ofs, int count)
		{
			if (count < 2)
				throw new InvalidDataException();

			// The size of the deflated portion is not known in advance, so it is
			// collected in a stream that grows only as data is actually produced.
			using (var ds = new DeflateStream(new MemoryStream(data, ofs + 2, count - 2), CompressionMode.Decompress, false))
			using (var uncompressed = new MemoryStream())
			{
				ds.CopyTo(uncompressed);
				return uncompressed.ToArray();
			}
		}

		/// <summary>
		/// Reads the data of a data element with the specified type.
		/// </summary>
		private MatFileDataElement ReadElement(bool skipped, byte[] bytes, int subOfs, DataType uc, int dataSize)
		{
			if (subOfs < 0 || dataSize < 0 || subOfs > bytes.Length || dataSize > bytes.Length - subOfs)
				throw new InvalidDataException();

			switch (uc)
			{
				case DataType.miINT8:
					return new DataElement<sbyte>(ReadSpan(bytes, subOfs, dataSize, 1, Int8));

				case DataType.miUINT8:
					return new DataElement<byte>(ReadSpan(bytes, subOfs, dataSize, 1, Uint8));

				case DataType.miINT16:
					return new DataElement<short>(ReadSpan(bytes, subOfs, dataSize / 2, 2, Int16));

				case DataType.miUINT16:
					return new DataElement<ushort>(ReadSpan(bytes, subOfs, dataSize / 2, 2, Uint16));

				case DataType.miINT32:
					return new DataElement<int>(ReadSpan(bytes, subOfs, dataSize / 4, 4, Int32));

				case DataType.miUINT32:
					return new DataElement<uint>(ReadSpan(bytes, subOfs, dataSize / 4, 4, Uint32));

				case DataType.miINT64:
					return new DataElement<long>(ReadSpan(bytes, subOfs, dataSize / 8, 8, Int64));

				case DataType.miUINT64:
					return new DataElement<ulong>(ReadSpan(bytes, subOfs, dataSize / 8, 8, Uint64));

				case DataType.miSINGLE:
					return new DataElement<float>(ReadSpan(bytes, subOfs, dataSize / 4, 4, Float));

				case DataType.miDOUBLE:
					return new DataElement<double>(ReadSpan(bytes, subOfs, dataSize / 8, 8, Double));

				case DataType.miMATRIX:
					return ReadMatrix(skipped, bytes, subOfs, dataSize);

				case DataType.miCOMPRESSED:
					var data = ReadDeflatedBuffer(bytes, subOfs, dataSize);
					int ofs = 0;
					return ReadElement(skipped, data, ref ofs);

				case DataType.miUTF8:
					return new DataElement<char>(Encoding.UTF8.GetChars(bytes, subOfs, dataSize));

				case DataType.miUTF16:
					return new DataElement<char>(Encoding.Unicode.GetChars(bytes, subOfs, dataSize));

				case DataType.miUTF32:
					return new DataElement<char>(Encoding.UTF32.GetChars(bytes, subOfs, dataSize));
			}
			return null;
		}

		#endregion

		#region Reading Array Flags, Dimesions Array and Name

		internal struct ArrayFlags
		{
			const uint LogicalMask = 0x200;
			const uint GlobalMask = 0x400;
			const uint ComplexMask = 0x800;

			// The raw tag data
			private uint rawTag;

			// The second word of the array flags.
			private int maxNonzeros;

			/// <summary>
			/// Initializes a new instance of <see cref="ArrayFlags" />
			/// from the raw flag data.
			/// </summary>
			/// <param name="rawTags"></param>
			public ArrayFlags(uint[] rawTags)
			{
				this.rawTag = rawTags[0];
				maxNonzeros = (int)rawTags[1];
			}

			/// <summary>
			/// Gets a value indicating whether the array is logical.
			/// </summary>
			public bool IsLogical
			{
				get { return (this.rawTag & LogicalMask) != 0; }
			}

			/// <summary>
			/// Gets a value indicating whether the array is complex.
			/// </summary>
			public bool IsComplex
			{
				get { return (this.rawTag & ComplexMask ) != 0; }
			}

			/// <summary>
			/// Gets a value indicating whether the array is a global array.
			/// </summary>
			public bool IsGlobal
			{
				get { return (this.rawTag & GlobalMask) != 0; }
			}

			/// <summary>
			/// Gets the second word of the array flags.
			/// </summary>
			public int MaxNonzeros
			{
				get { return maxNonzeros; }
			}

			/// <summary>
			/// Gets the class type for this array.
			/// </summary>
			public MatlabArrayClass Class
			{
				get { return (MatlabArrayClass)(int)(this.rawTag & 0xff); }
			}
		}

		private ArrayFlags ReadArrayFlags(byte[] bytes, ref int subOfs)
		{
			// Subelement data type must be miUINT32 x2.
			var flagData = (DataElement<uint>)ReadElement(false, bytes, ref subOfs);
			return new ArrayFlags(flagData.Data);
		}

		MatFileDataElement ReadMatrix(bool skippedPart, byte[] bytes, int subOfs, int dataSize)
		{
			if (subOfs >= bytes.Length)
				return null;

			var arrayFlags = ReadArrayFlags(bytes, ref subOfs);

			int[] dimensions = null;

			if (arrayFlags.Class != MatlabArrayClass.MxOpaqueClass)
			{
				// Subelement data type must be INT32 x ndim
				var dim = ReadElement(false, bytes, ref subOfs);
				dimensions = ((DataElement<int>)dim).Data;
			}

			var msgArrayName = ReadElementName(bytes, ref subOfs);

			switch (arrayFlags.Class)
			{
				case MatlabArrayClass.MxStructClass:
					return ReadStruct(arrayFlags, dimensions, msgArrayName, bytes, subOfs, dataSize);

				case MatlabArrayClass.MxSparseClass:
					return ReadSparseArray(arrayFlags, dimensions, msgArrayName, bytes, subOfs, dataSize);

				case MatlabArrayClass.MxCellClass:
				case MatlabArrayClass.MxObjectClass:
					return null;

				case MatlabArrayClass.MxOpaqueClass:
					return ReadOpaqueObject(arrayFlags, msgArrayName, bytes, subOfs, dataSize);

				default:
					if (skippedPart && msgArrayName.Length == 0)
						return ReadGlobalStream(arrayFlags, bytes, subOfs, dataSize);

					return ReadSinglePartArray(arrayFlags, dimensions,
						 msgArrayName, bytes, subOfs, dataSize);
			}
		}

		#endregion

		#region Reading specific data types

		private Text ReadText(byte[] data, int rows, int columns, Encoding e)
		{
			throw new NotSupportedException();
		}

		private string ReadElementName(byte[] bytes, ref int subOfs)
		{
			var nameArray = ((DataElement<sbyte>)ReadElement(false, bytes, ref subOfs)).Data;
			return Encoding.ASCII.GetString(Array.ConvertAll(nameArray, delegate(sbyte input) { return (byte)input; }));
		}

		/// <summary>
		/// Reads the field names of a struct, each stored in a block of fixed length.
		/// </summary>
		private string[] ReadFieldNames(byte[] data, int count, ref int ofs)
		{
			var bytes = ((DataElement<sbyte>)ReadElement(false, data, ref ofs)).Data;
			if (count <= 0)
				throw new InvalidDataException();
			var n = bytes.Length / count;
			var names = new string[n];

			var s = new StringBuilder(Math.Min(count, bytes.Length));
			for (int i = 0; i < n; i++)
			{
				s.Length = 0;
				var q = i * count;
				for (int j = 0; j < count; j++)
				{
					var b = bytes[q + j];
					if (b == 0)
						break;
					s.Append((char)b);
				}
				names[i] = s.ToString();
			}
			return names;
		}

		/// <summary>
		/// This is for MatlabArrayClass.MxOpaqueClass. It reads the class name and the data of the object.
		/// </summary>
		private MatFileDataElement ReadOpaqueObject(ArrayFlags arrayFlags, string msgArrayName, byte[] data, int ofs, int dataSize)
		{
			var typeSystem = ReadElement(false, data, ref ofs);
			var className = ReadElementName(data, ref ofs);
			var objectData = (ValueArray<uint>)ReadElement(false, data, ref ofs);
			return new OpaqueObject(arrayFlags, msgArrayName, className, objectData);
		}

		MatFileDataElement ReadGlobalStream(ArrayFlags arrayFlags, byte[] bytes, int subOfs, int dataSize)
		{
			subOfs += 16;
			var fields = new Dictionary<string, MatFileDataElement>();
			while (true)
			{
				var element = ReadElement(true, bytes, ref subOfs);
				if (element == null)
					break;
				fields.Add(element.Name, element);
			}

			return new Struct(arrayFlags, new int[0], "__blob__", fields);
		}

		/// <summary>
		/// This is for MatlabArrayClass.MxStructClass, we need field names so we do something diferent
		/// </summary>
		private MatFileDataElement ReadStruct(ArrayFlags arrayFlags, int[] dimensions, string msgArrayName, byte[] data, int ofs, int dataSize)
		{
			int length = ((DataElement<int>)ReadElement(false, data, ref ofs)).Data[0];

			var fieldNames = ReadFieldNames(data, length, ref ofs);
			var fieldCount = fieldNames.Length;
			var fields = new Dictionary<string, MatFileDataElement>(fieldCount);
			for (int i = 0; i < fieldCount; i++)
				fields.Add(fieldNames[i], ReadElement(false, data, ref ofs));
			return new Struct(arrayFlags, dimensions, msgArrayName, fields);
		}

		private MatFileDataElement ReadSparseArray(ArrayFlags arrayFlags, int[] dimensions, string msgArrayName, byte[] bytes, int subOfs, int dataSize)
		{
			var ir = ReadElement(false, bytes, ref subOfs);
			var jc = ReadElement(false, bytes, ref subOfs);
			var re = ReadElement(false, bytes, ref subOfs);

			MatFileDataElement im = null;

			if (arrayFlags.IsComplex)
				im = ReadElement(false, bytes, ref subOfs);

			return new SparseArray(arrayFlags, dimensions, msgArrayName, ir, jc, re, im);
		}

		/// <summary>
		/// This is for reading in single values or arrays where there are no sub arrays like a struct. The data is read in real/imagenary parts
		/// and then pass off to an object to store the result.
		/// </summary>
		private MatFileDataElement ReadSinglePartArray(ArrayFlags arrayFlags, int[] dimensions, string msgArrayName, byte[] bytes, int subOfs, int dataSize)
		{
			var re = ReadElement(false, bytes, ref subOfs);
			MatFileDataElement im = null;
			if (arrayFlags.IsComplex)
			{
				// Read the imaginary data tag
				im = ReadElement(false, bytes, ref subOfs);
			}

			switch (arrayFlags.Class)
			{
				case MatlabArrayClass.MxCharClass:
					return new ValueArray<char>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxDoubleClass:
					return new ValueArray<double>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxSingleClass:
					return new ValueArray<float>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxInt8Class:
					return new ValueArray<sbyte>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxUint8Class:
					return new ValueArray<byte>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxInt16Class:
					return new ValueArray<short>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxUint16Class:
					return new ValueArray<ushort>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxInt32Class:
					return new ValueArray<int>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxUint32Class:
					return new ValueArray<uint>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxInt64Class:
					return new ValueArray<long>(arrayFlags, dimensions, msgArrayName, re, im);

				case MatlabArrayClass.MxUint64Class:
					return new ValueArray<ulong>(arrayFlags, dimensions, msgArrayName, re, im);

				default:
					return null;
			}
		}

		#endregion

		#region Cleanup

		public void Reset()
		{
		}

		public void Dispose()
		{
			if (FileReader != null)
				FileReader.Dispose();
		}

		#endregion
	}
}
