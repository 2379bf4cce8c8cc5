using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.IO;

namespace Extreme
{
	class Struct : MatFileDataElement
	{
		MatFileReader.ArrayFlags flags;
		int[] dimensions;
		Dictionary<string, MatFileDataElement> fields;

		public Struct(MatFileReader.ArrayFlags flags, int[] dimensions, string name, Dictionary<string, MatFileDataElement> fields) : base(name)
		{
			this.flags = flags;
			this.dimensions = dimensions;
			this.fields = fields;
		}

		public override Dictionary<string, MatFileDataElement> Fields
		{
			get { return fields; }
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
	}
}
