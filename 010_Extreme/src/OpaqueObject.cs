using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.IO;

namespace Extreme
{
	class OpaqueObject : MatFileDataElement
	{
		MatFileReader.ArrayFlags flags;
		ValueArray<uint> data;
		string className;

		public OpaqueObject(MatFileReader.ArrayFlags flags, string name, string className, ValueArray<uint> data)
			: base(name)
		{
			this.flags = flags;
			this.className = className;
			this.data = data;
		}

		public override Array ToArray()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Creates an instance of <see cref="Matrix" /> from this data
		/// element if this element represents a matrix.
		/// </summary>
		/// <origm name="ToMatrix" />
		public override Matrix<double> ToMatrix()
		{
			throw new NotSupportedException();
		}

		public override Matrix<Complex<double>> ToComplexMatrix()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the <see cref="Type"></see> of an element in this MAT-file data element.
		/// </summary>
		public override Type ElementType
		{
			get
			{
				return typeof(object);
			}
		}
	}
}
