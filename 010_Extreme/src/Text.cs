using System;
using System.Linq;
using System.Text;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.IO;

namespace Extreme
{
	class Text : MatFileDataElement
	{
		string[] values;

		public Text(int count, int count2, string s)
			: base(string.Empty)
		{
			values = new string[count];
			var builder = new StringBuilder(count2 + 1);
			for (int i = 0; i < count; i++)
			{
				builder.Length = 0;
				for (int j = 0; j < count2; j++)
				{
					builder.Append(s[i * count2 + j]);
				}
				values[i] = builder.ToString();
			}
		}

		public override string ToString()
		{
			return string.Join(Environment.NewLine, values);
		}

		/// <summary>
		/// Gets the <see cref="Type"></see> of an element in this MAT-file data element.
		/// </summary>
		public override Type ElementType
		{
			get
			{
				return typeof(string);
			}
		}

		public override Array ToArray()
		{
			return values;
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
