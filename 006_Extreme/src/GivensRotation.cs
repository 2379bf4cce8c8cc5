using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.Optimization;
using M=Extreme.Mathematics;

namespace Extreme
{
	/// <summary>
	/// A Givens rotation
	/// </summary>
	internal class GivensRotation<T>
	{

		public GivensRotation(T a, T b)
		{
			sine = cosine = Operations<T>.Zero;

			LinearAlgebraOperations.CreateGivensRotation<T>(ref a, ref b, ref cosine, ref sine);
			// CreateGivensRotation is passed a by ref, so after the call a holds the resulting
			// length r rather than the input value.
			r = a;
		}

		/// <summary>
		/// Rotates the specified vectors using the cosine and sine defined by the current instance
		/// </summary>
		public void Rotate(M.LinearAlgebra.DenseVector<T> a, M.LinearAlgebra.DenseVector<T> b)
		{
			// Both vectors must have the same length because each element pair is rotated
			// together.
			if (a.Length != b.Length)
			{
				throw DF.BB("x", "y");
			}

			LinearAlgebraOperations.Rotate(a.Length, a.Storage, b.Storage, cosine, sine);
		}

		public void Rotate(int length, ArraySlice<T> a1, ArraySlice<T> a2)
		{
			LinearAlgebraOperations.Rotate(length, a1, a2, cosine, sine);
		}

		/// <summary>
		///  Applies the plane rotation given by the cosine-sine pair (c, s) when c and s are scalars.
		/// </summary>
		public void Apply(ref T a, ref T b)
		{
		   T temp = Operations<T>.Add(
				Operations<T>.Multiply(cosine, a),
				Operations<T>.Multiply(sine, b)
				);
			b = Operations<T>.Subtract(
				Operations<T>.Multiply(cosine, b),
				Operations<T>.Multiply(sine, a));
			// temp keeps the new first value because b is computed from the original a; assigning
			// a before b would rotate b with the already rotated a.
			a = temp;
		}

		public T R { get { return r; } } 
		private T cosine = Operations<T>.One;
		private T sine = Operations<T>.Zero;
		T r = Operations<T>.NaN;
	}
}
