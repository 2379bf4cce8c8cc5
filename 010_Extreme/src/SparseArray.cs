using System;
using System.IO;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.IO;

namespace Extreme
{
	partial class SparseArray : MatFileDataElement
	{
		MatFileReader.ArrayFlags flags;
		int[] dimensions;
		MatFileDataElement ir;
		MatFileDataElement jc;
		MatFileDataElement realPart;
		MatFileDataElement imaginaryPart;

		public SparseArray(MatFileReader.ArrayFlags flags, int[] dimensions, string name, MatFileDataElement ir, MatFileDataElement jc, MatFileDataElement realPart, MatFileDataElement imaginaryPart)
			: base(name)
		{
			this.flags = flags;
			this.dimensions = dimensions;
			this.ir = ir;
			this.jc = jc;
			this.realPart = realPart;
			this.imaginaryPart = imaginaryPart;
		}

		/// <summary>
		/// Gets the <see cref="Type"></see> of an element in this MAT-file data element.
		/// </summary>
		public override Type ElementType
		{
			get
			{
				return typeof(double);
			}
		}

		/// <summary>
		/// Creates an instance of <see cref="Matrix" /> from this data
		/// element if this element represents a matrix.
		/// </summary>
		/// <origm name="ToMatrix" />
		public override Matrix<double> ToMatrix()
		{
			int[] rows = (int[])ir.ToArray();
			int[] columnIndex = (int[])jc.ToArray();
			double[] data = (realPart as ILinearArrayData).Data();

			int nnz = columnIndex[columnIndex.Length - 1];
			if (nnz < 0 || nnz > data.Length || nnz > rows.Length)
				throw new InvalidDataException();
			var matrix = Matrix.CreateSparse<double>(dimensions[0], dimensions[1], nnz);

			for (int i = 0; i < columnIndex.Length - 1; i++)
			{
				for (int j = columnIndex[i]; j < columnIndex[i + 1]; j++)
				{
					matrix.InsertEntry(data[j], rows[j], i);
				}
			}

			return matrix;
		}
	}

}
