using System;
using Extreme.Mathematics.LinearAlgebra.Complex;

namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// Represents a vector in which each element has the same value.
	/// </summary>
	[Serializable]
	public sealed class ConstantVector : Vector
	{
		/// <summary>
		/// The single value returned for every index; the vector holds no element array.
		/// </summary>
		double value;

		/// <summary>
		/// Initializes a new instance of <see cref="ConstantVector"/>.
		/// </summary>
		/// <param name="length">
		/// The number of elements of the vector.
		/// </param>
		/// <param name="value">
		/// The value for the vector's elements.
		/// </param>
		public ConstantVector(int length, double value)
			: base(length)
		{
			this.value = value;
		}

		/// <summary>
		/// Gets an array of double precision floating point numbers that represent
		/// the vector's elements.
		/// </summary>
		/// <returns>
		/// An array of double precision floating point numbers, in which each
		/// element corresponds to a vector's element.
		/// </returns>
		public override double[] GetComponents()
		{
			double[] result = new double[length];
			for (int i = 0; i < length; i++)
				result[i] = value;
			return result;
		}

		/// <summary>
		/// Determines whether an element can be written to.
		/// </summary>
		/// <param name="index"></param>
		/// <returns>
		/// Always <c>false</c>.
		/// </returns>
		public override bool IsComponentWritable(int index)
		{
			return false;
		}

		/// <summary>
		/// Gets the vector's norm for a positive integer norm.
		/// </summary>
		/// <param name="order"></param>
		/// <returns></returns>
		protected override double NormInternal(int order)
		{
			// A zero vector has norm zero for every order, including order 0, which otherwise
			// counts the entries.
			if (value == 0)
				return 0;
			switch (order)
			{
				case 0:
					return length;
				case 1:
					return Math.Abs(value) * length;
				case 2:
					return Math.Abs(value) * Math.Sqrt(length);
				default:
					// Every entry has the same absolute value, so the p-norm reduces to |value|
					// times length to the 1/p power. Example: value 2, length 8, order 3 gives 4.
					return Math.Abs(value) * Math.Pow(length, 1d / order);
			}
		}

		/// <summary>
		/// Gets the value of a vector element.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public override double GetValue(int index)
		{
			return value;
		}

		/// <summary>
		/// (Unsupported.) Sets the value of a vector element.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="index"></param>
		public override void SetValue(double value, int index)
		{
			throw new ComponentReadOnlyException();
		}

		/// <summary>
		/// Creates a copy of the current instance.
		/// </summary>
		/// <param name="method">
		/// A <see cref="CloningMethod"/> value that determines the cloning method to be
		/// used.
		/// </param>
		/// <returns>
		/// A <see cref="Vector"/> object that is a copy of the current instance.
		/// </returns>
		public override Vector Clone(CloningMethod method)
		{
			switch (method)
			{
				case CloningMethod.Exact:
					return new ConstantVector(length, value);
				case CloningMethod.NonzeroComponentsWritable:
					// A zero constant has no nonzero entries to write, so a constant copy is
					// enough; otherwise a dense copy is needed.
					if (value == 0D)
						return new ConstantVector(length, 0D);
					else
						return this.ToGeneralVector();
				case CloningMethod.AllComponentsWritable:
					return this.ToGeneralVector();
				default:
					ThrowException.ArgumentOutOfRange("method");
					return null;
			}
		}

		/// <summary>
		/// Gets the scalar product of the current instance with another vector.
		/// </summary>
		/// <param name="vector">
		/// A <see cref="Vector"/> object that represents the vector that is to be
		/// multiplied by the current instance.</param>
		/// <returns>
		/// A double float value that is the dot product of the two vectors.
		/// </returns>
		public override double DotProduct(Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (length != vector.length)
				ThrowException.LengthMismatch("vector");
			// Every product is zero, so the other vector is not read.
			if (value == 0)
				return 0;
			double sum = 0;
			for (int i = 0; i < vector.Length; i++)
				sum += vector[i];
			// The constant factors out of the sum: the dot product is value times the sum of the
			// other vector's entries.
			return value * sum;
		}

		/// <summary>
		/// Does nothing, because there is no data array to clone.
		/// </summary>
		public override void CloneData()
		{
		}
	}
}
