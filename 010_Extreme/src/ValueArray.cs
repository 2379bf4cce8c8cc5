using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.IO;

namespace Extreme
{
	partial class ValueArray<T> : MatFileDataElement
	{
		MatFileReader.ArrayFlags flags;
		int[] dimensions;
		MatFileDataElement realPart;
		MatFileDataElement imaginaryPart;

		public ValueArray(MatFileReader.ArrayFlags flags, int[] dimensions, string name, MatFileDataElement realPart, MatFileDataElement imaginaryPart)
			: base(name)
		{
			this.flags = flags;
			this.dimensions = dimensions;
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
				return typeof(T);
			}
		}

		/// <summary>
		/// Creates an instance of <see cref="Matrix" /> from this data
		/// element if this element represents a matrix.
		/// </summary>
		/// <origm name="ToMatrix" />
		public override Matrix<double> ToMatrix()
		{
			return Matrix.Create(dimensions[0], dimensions[1],
				 (realPart as ILinearArrayData).Data(),
				 MatrixElementOrder.ColumnMajor,
				 true, ArrayMutability.MutableValues);
		}
	}
}
