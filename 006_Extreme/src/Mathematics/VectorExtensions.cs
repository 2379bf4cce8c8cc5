#region Using Directives
using Extreme.Mathematics.LinearAlgebra;
#endregion

namespace Extreme.Mathematics
{
	/// <summary>
	/// Extensions for <b>Vector</b>.
	/// </summary>
	public static class VectorExtensions
	{
		/// <summary>
		/// Calculates the 2-Norm of this vector.
		/// </summary>
		/// <typeparam name="T">The number type.</typeparam>
		/// <param name="vector">The vector.</param>
		/// <returns>The 2-Norm.</returns>
		public static T TwoNorm<T>(this Vector<T> vector)
		{
			return vector.Norm(2);
		}

		/// <summary>
		/// Calculates the 2-Norm of this vector.
		/// </summary>
		/// <typeparam name="T">The number type.</typeparam>
		/// <param name="vector">The vector.</param>
		/// <returns>The 2-Norm.</returns>
		public static T TwoNorm<T>(this Vector<Complex<T>> vector)
		{
			// The 2-norm of a complex vector is real, so only the real part of the complex result
			// is returned.
			return vector.Norm(2).Re;
		}

		/// <summary>
		/// Calculates the Infinity-Norm of this vector.
		/// </summary>
		/// <typeparam name="T">The number type.</typeparam>
		/// <param name="vector">The vector.</param>
		/// <returns>The Infinity-Norm.</returns>
		public static T InfinityNorm<T>(this Vector<T> vector)
		{
			// The infinity norm is the largest absolute element.
			return Vector.AbsoluteMax(vector);
		}

		/// <summary>
		/// Calculates the Infinity-Norm of this vector.
		/// </summary>
		/// <typeparam name="T">The number type.</typeparam>
		/// <param name="vector">The vector.</param>
		/// <returns>The Infinity-Norm.</returns>
		public static T InfinityNorm<T>(this Vector<Complex<T>> vector)
		{
			return Vector.AbsoluteMax(vector);
		}

		/// <summary>
		/// Calculates the 1-Norm of this vector.
		/// </summary>
		/// <typeparam name="T">The number type.</typeparam>
		/// <param name="vector">The vector.</param>
		/// <returns>The 1-Norm.</returns>
		public static T OneNorm<T>(this Vector<T> vector)
		{
			return vector.Norm(1);
		}

		/// <summary>
		/// Calculates the 1-Norm of this vector.
		/// </summary>
		/// <typeparam name="T">The number type.</typeparam>
		/// <param name="vector">The vector.</param>
		/// <returns>The 1-Norm.</returns>
		public static T OneNorm<T>(this Vector<Complex<T>> vector)
		{
			// The 1-norm of a complex vector is real, so only the real part is kept.
			return vector.Norm(1).Re;
		}	 
	}
}
