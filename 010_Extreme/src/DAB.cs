using System;
using System.Collections.Generic;
using Extreme.Mathematics;

namespace Extreme
{
	/// <summary>
	/// Represents a fractional sequence composed of the base-b Van der Corput sequence.
	/// </summary>
	internal class DAB : IEnumerable<double>
	{
		#region Fields

		private const double Tolerance = 1e-15;
		private int length;
		private double inverseBasis;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance with the specified length and basis.
		/// </summary>
		/// <param name="length">The length of the sequence.</param>
		/// <param name="basis">The basis.</param>
		public DAB(int length, int basis)
		{
			if (length < 0)
				throw new ArgumentOutOfRangeException("length");
			// The basis must be prime.
			if (!IntegerMath.IsPrime(basis))
				throw new ArgumentOutOfRangeException("basis");

			inverseBasis = 1.0 / basis;
			this.length = length;
		}

		#endregion

		#region IEnumerable<double> Members

		public IEnumerator<double> GetEnumerator()
		{
			double tmp = 0.0;

			// A length of zero yields nothing. The first value yielded is 1/basis, never 0.
			for (int i = 0; i < length; i++)
			{
				double d = tmp + inverseBasis;

				// Adding 1/basis would carry past 1. The loop finds the digit position where the
				// carry stops. In base 2, 0.5 is followed by 0.25, and 0.75 by 0.125.
				if (d > 0.999999999999999)
				{
					double tmp2 = inverseBasis;
					double tmp3 = 1.0;
					while (1.0 - tmp - tmp2 < Tolerance)
					{
						tmp3 = tmp2;
						tmp2 *= inverseBasis;
					}
					tmp = tmp + tmp3 + tmp2 - 1.0;
				}
				else
				{
					tmp = d;
				}

				yield return tmp;
			}
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
