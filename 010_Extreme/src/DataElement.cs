/*
 * Wraps one flat array of a single primitive element type, read from a MAT-file and optionally
 * named. The raw array is exposed as is through Data and ToArray. Through ILinearArrayData it is
 * widened to doubles by switching on T's type code. ToMatrix builds on that conversion to produce
 * a one-row matrix.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.IO;

namespace Extreme
{
	partial class DataElement<T> : MatFileDataElement, ILinearArrayData
	{
		/// <summary>
		/// The values in file order. The same array is handed out by Data and ToArray.
		/// </summary>
		private T[] data;

		internal DataElement(string name, T[] data)
			: base(name)
		{
			this.data = data;
		}

		/// <summary>
		/// Creates an unnamed element, as the reader does for the sub-elements it decodes.
		/// </summary>
		internal DataElement(T[] data)
			: base(string.Empty)
		{
			this.data = data;
		}

		public override Type ElementType
		{
			get
			{
				return typeof(T);
			}
		}

		public T[] Data
		{
			get { return data; }
		}

		double[] ILinearArrayData.Data()
		{
			double[] result;
			// Dispatch on T's type code. Any type not listed, such as char from the text elements,
			// reaches the default branch and throws NotSupportedException.
			switch (Type.GetTypeCode(typeof(T)))
			{
				// T is already double, so no per-element widening loop is needed.
				case TypeCode.Double:
					result = (double[])Convert.ChangeType(data, typeof(double[]));
					break;
				case TypeCode.Byte:
					result = ToDoubles((byte[])Convert.ChangeType(data, typeof(byte[])));
					break;
				case TypeCode.SByte:
					result = ToDoubles((sbyte[])Convert.ChangeType(data, typeof(sbyte[])));
					break;
				case TypeCode.Int16:
					result = ToDoubles((short[])Convert.ChangeType(data, typeof(short[])));
					break;
				case TypeCode.UInt16:
					result = ToDoubles((ushort[])Convert.ChangeType(data, typeof(ushort[])));
					break;
				case TypeCode.Int32:
					result = ToDoubles((int[])Convert.ChangeType(data, typeof(int[])));
					break;
				case TypeCode.UInt32:
					result = ToDoubles((uint[])Convert.ChangeType(data, typeof(uint[])));
					break;
				case TypeCode.Int64:
					result = ToDoubles((long[])Convert.ChangeType(data, typeof(long[])));
					break;
				case TypeCode.UInt64:
					result = ToDoubles((ulong[])Convert.ChangeType(data, typeof(ulong[])));
					break;
				case TypeCode.Single:
					result = ToDoubles((float[])Convert.ChangeType(data, typeof(float[])));
					break;
				default:
					throw new NotSupportedException();
			}
			return result;
		}

		double[] ToDoubles(byte[] array)
		{
			var result = new double[array.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = array[i];
			return result;
		}

		double[] ToDoubles(sbyte[] array)
		{
			var result = new double[array.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = array[i];
			return result;
		}

		double[] ToDoubles(ushort[] array)
		{
			var result = new double[array.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = array[i];
			return result;
		}

		double[] ToDoubles(short[] array)
		{
			var result = new double[array.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = array[i];
			return result;
		}

		double[] ToDoubles(uint[] array)
		{
			var result = new double[array.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = array[i];
			return result;
		}

		double[] ToDoubles(int[] array)
		{
			var result = new double[array.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = array[i];
			return result;
		}

		double[] ToDoubles(ulong[] array)
		{
			var result = new double[array.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = array[i];
			return result;
		}

		double[] ToDoubles(long[] array)
		{
			var result = new double[array.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = array[i];
			return result;
		}

		double[] ToDoubles(float[] array)
		{
			var result = new double[array.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = array[i];
			return result;
		}

		public override Matrix<double> ToMatrix()
		{
			// Goes through the explicit interface implementation, so it throws for the same
			// element types that Data rejects.
			var ddata = ((ILinearArrayData)this).Data();
			if (ddata == null)
				throw new NotSupportedException();

			// The values become a single row of data.Length columns. For example, three values {1,
			// 2, 3} give a 1×3 matrix.
			return Matrix.Create(1, data.Length, ddata, MatrixElementOrder.ColumnMajor, true, ArrayMutability.MutableValues);
		}

		public override Array ToArray()
		{
			// Returns the stored array itself rather than a copy, so changes to it show through
			// Data as well.
			return data;
		}
	}
}
