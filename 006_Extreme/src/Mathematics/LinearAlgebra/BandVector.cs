using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// Only components startIndex through endIndex - 1 are stored, at data[offset + stride * k].
	/// Every other component reads as zero and cannot be written.
	/// </summary>
	[Serializable]
	public sealed class BandVector : Vector, ICloneable, IEnumerable, ISerializable, IDoubleStorage
	{
		internal int offset;
		internal double[] data;
		internal int startIndex;
		/// <summary>
		/// endIndex is exclusive, one past the last stored component. EndIndex adds it back as an
		/// inclusive value by subtracting 1.
		/// </summary>
		internal int endIndex;
		protected internal override void ToStringInternal(global::System.Text.StringBuilder sb, string format, global::System.IFormatProvider provider)
		{
			if (format == null) format = "F14";
			if (provider==null) provider = global::System.Globalization.NumberFormatInfo.CurrentInfo;
			sb.Append('[');
			
			string zero = (0.0).ToString(format, provider);
			
			int i = 0;
			for (; i < startIndex; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(zero);
			}
			int index = offset;
			for (int end = endIndex; i < end; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(data[index].ToString(format, provider));
				index += stride;
			}
			for (; i < length; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(zero);
			}
			
			sb.Append(']');
		}


		internal int stride = 1;
		internal BandVector(int length, int startIndex, int endIndex, double[] components, int offset, int stride, bool reuseComponentArray)
			: base(length)
		{
			this.endIndex++;
			data = components;
			this.offset = offset;
			this.stride = stride;
			this.startIndex = startIndex;
			// The endIndex parameter is inclusive and is stored as exclusive. For example, a start
			// of 2 and an end of 4 stores three components.
			this.endIndex = endIndex+1;
			
			// Checking the last index for positive stride.
			if (stride > 0 && offset + stride * (this.endIndex - this.startIndex - 1) >= components.Length)
				ThrowException.ArgumentOutOfRange("length");

			// Checking the last index for negative stride.
			if (stride < 0 && offset + stride * (this.endIndex - this.startIndex - 1) < 0)
				ThrowException.ArgumentOutOfRange("length");

			// When the array is not reused, CloneData compacts the stored range into a new array
			// with an offset of 0 and a stride of 1.
			if (!reuseComponentArray)
				CloneData();
		}

		// Serialization constructor
		private BandVector(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			this.startIndex = info.GetInt32("startIndex");
			this.endIndex = info.GetInt32("endIndex");
			data = (double[])info.GetValue("data", typeof(double[]));
			// Only the compacted stored range is serialized, so a deserialized vector always has
			// an offset of 0 and a stride of 1.
			stride = 1;
		}

		/// <summary>
		/// Initializes a new instance of the class with zeros between the start and end index.
		/// </summary>
		/// <param name="length">Vector length</param>
		/// <param name="startIndex">First nonzero element</param>
		/// <param name="endIndex">Last nonzero element</param>
		public BandVector(int length, int startIndex, int endIndex)
			: base(length)
		{
			if (length < 0)
				ThrowException.ArgumentOutOfRange("length");
			if (startIndex < 0 || startIndex >= length)
				ThrowException.ArgumentOutOfRange("startIndex");
			if (endIndex < 0 || endIndex >= length)
				ThrowException.ArgumentOutOfRange("endIndex");

			this.startIndex = startIndex;
			this.endIndex = 1 + endIndex;

			// Only the stored range is allocated. For example, a start of 2 and an end of 4
			// allocates 3 doubles.
			data = new double[this.endIndex - startIndex];
		}

		/// <summary>
		/// Initializes a new instance of the class with zeros between the start and end index.
		/// </summary>
		/// <param name="length">Vector length</param>
		/// <param name="startIndex">First nonzero element</param>
		/// <param name="endIndex">Last nonzero element</param>
		/// <param name="components">Components</param>
		public BandVector(int length, int startIndex, int endIndex, double[] components)
			: this(length, startIndex, endIndex, components, 0, 1, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the class with zeros between the start and end index.
		/// </summary>
		/// <param name="length">Vector length</param>
		/// <param name="startIndex">First nonzero element</param>
		/// <param name="endIndex">Last nonzero element</param>
		/// <param name="components">Components</param>
		/// <param name="reuseComponentArray">true to use the array given as components, in the new object.
		/// false to make a copy of it.</param>
		public BandVector(int length, int startIndex, int endIndex, double[] components, bool reuseComponentArray)
			: this(length, startIndex, endIndex, components, 0, 1, reuseComponentArray)
		{
		}

		/// <summary>
		/// Gets a value representing the sum of all elements.
		/// </summary>
		public override double GetSum()
		{
			double result = 0.0;
			int index = offset;
			for (int i = startIndex; i < endIndex; i++)
			{
				result += data[index];
				index += stride;
			}
			return result;
		}

		/// <summary>
		/// Gets all components, including zeros, as a double array.
		/// </summary>
		public override double[] GetComponents()
		{
			double[] array = new double[length];
			if (stride == 1)
			{
				Array.Copy(data, offset, array, startIndex, endIndex - startIndex);
			}
			else
			{
				int index = offset;
				for (int i = startIndex; i < endIndex; i++)
				{
					array[i] = data[index];
					index += stride;
				}
			}
			return array;
		}

		/// <summary>
		/// Determines whether the specified component can be modified.
		/// </summary>
		/// <param name="index">Zero-based index.</param>
		public override bool IsComponentWritable(int index)
		{
			return (index >= startIndex && index < endIndex);
		}

		/// <summary>
		/// Gets the index of the first nonzero element.
		/// </summary>
		public int StartIndex
		{
			get
			{
				return startIndex;
			}
		}

		/// <summary>
		/// Gets the index of the last nonzero element.
		/// </summary>
		public int EndIndex
		{
			get
			{
				return endIndex - 1;
			}
		}

		/// <summary>
		/// Gets the value of the vector at the specified zero-based index.
		/// </summary>
		public override double GetValue(int index)
		{
			// Any index outside [startIndex, endIndex) reads as an implicit zero.
			if (index > endIndex)
				return 0.0;
			if (index < startIndex || index >= endIndex)
				return 0.0;
			return data[offset + stride * (index - startIndex)];
		}

		/// <summary>
		/// Sets the value of element at the specified zero-based index.
		/// </summary>
		/// <exception cref="ComponentReadOnlyException">Thrown when the entire content of the Vector
		/// is read-only thus making it impossible to set any of its elements.</exception>
		public override void SetValue(double value, int index)
		{
			// Only components in the stored range can be written; writes to the implicit zeros
			// throw.
			if (index < startIndex)
				throw new ComponentReadOnlyException();
			if (index >= endIndex)
				throw new ComponentReadOnlyException();
			data[offset + stride * (index - startIndex)] = value;
		}

		/// <summary>
		/// Copies the values in a subvector defined through stride to an independent storage scheme
		/// using an array in which the elements are adjacent.
		/// </summary>
		/// <remarks>
		/// This method will not copy the zero elements of the vector represented by subsequent
		/// calls to GetValue() and BandVector[]. This means that this method has an effect
		/// different from the ToGeneralVector() and Exact Clone() methods, that use indices
		/// and values represented by GetValue() and BandVector[] methods.
		/// </remarks>
		public override void CloneData()
		{
			// Only the stored components are copied, and the padding zeros are not materialized.
			// After this the vector owns its data.
			double[] store = new double[endIndex - startIndex];
			int index = offset;
			for (int i = 0; i < store.Length; i++)
			{
				store[i] = data[index];
				index += stride;
			}
			offset = 0;
			stride = 1;
			data = store;
		}

		/// <summary>
		/// Gets the matrix data as a general vector.
		/// </summary>
		public override GeneralVector ToGeneralVector()
		{
			GeneralVector result = new GeneralVector(length);
			int index = offset;
			for (int i = startIndex; i < endIndex; i++)
			{
				result.data[i] = data[index];
				index += stride;
			}
			return result;
		}

		/// <summary>
		/// Copies the components of the vector to the given vector.
		/// </summary>
		public override Vector CopyTo(Vector vector, int index)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (index < 0)
				ThrowException.ArgumentOutOfRange("index");
			if (index + length > vector.length)
				throw NotLongEnough("vector");

			GeneralVector unbandedVector = vector as GeneralVector;
			if (null != unbandedVector)
				return CopyTo(unbandedVector, index);

			BandVector bandVector = vector as BandVector;
			if (null != bandVector)
				return CopyTo(bandVector, index);

			return base.CopyTo(vector, index);
		}

		private Vector CopyTo(GeneralVector g, int startIndex)
		{
			int i = 0;
			int index = g.offset + g.stride * startIndex;

			// The target is a full vector, so its leading and trailing parts are explicitly set to
			// zero around the copied band.
			for (; i < this.startIndex; i++)
			{
				g.data[index] = 0.0;
				index += g.stride;
			}

			Kernel.Level1.Dcopy(endIndex - this.startIndex, data, this.StorageOffset, this.stride, g.data, index, g.stride);
			index += g.stride * (endIndex - this.startIndex);
			i += endIndex - this.startIndex;

			for (; i < length; i++)
			{
				g.data[index] = 0.0;
				index += g.stride;
			}

			return g;
		}

		private Vector CopyTo(BandVector b, int index)
		{
			// Check to see if the componets would be copied to readonly areas
			if (startIndex < b.startIndex - index)
				throw new ComponentReadOnlyException();
			if (endIndex > b.endIndex - index)
				throw new ComponentReadOnlyException();

			int i;
			int j = b.offset + b.stride * Math.Max(0, index - b.startIndex);
			for (i = Math.Max(b.startIndex, index); i < startIndex + index; i++)
			{
				b.data[j] = 0.0;
				j += b.stride;
			}

			Kernel.Level1.Dcopy(endIndex - startIndex, data, this.offset, this.stride, b.data, j, b.stride);
			j += b.stride * (endIndex - startIndex);

			for (i = index + endIndex; i < Math.Min(b.endIndex, index + length); i++)
			{
				b.data[j] = 0.0;
				j += b.stride;
			}

			return b;
		}

		/// <summary>
		/// Copies the components of the vector to an array.
		/// </summary>
		/// <param name="array"></param>
		public override void CopyTo(double[] array)
		{
			if (array == null)
				ThrowException.ArgumentNull("array");
			if (length > array.Length)
				throw NotLongEnough("array");

			int i;
			for (i = 0; i < startIndex; i++)
			{
				array[i] = 0.0;
			}
			Kernel.Level1.Dcopy(endIndex - startIndex, data, this.offset, this.stride, array, startIndex, 1);
			i += endIndex - startIndex;
			// Every position after the band up to the vector's length is zeroed; elements of a
			// longer array past that are left unchanged.
			for (; i < length; i++)
			{
				array[i] = 0.0;
			}
		}

		/// <summary>
		/// Sets the values of the vector's element to the given value.
		/// </summary>
		public override Vector SetValue(double value)
		{
			if (stride == 1)
			{
				for (int i = offset; i < offset + (endIndex - startIndex); i++)
				{
					data[i] = value;
				}
			}
			else
			{
				int index = offset;
				for (int i = 0; i < endIndex-startIndex; i++)
				{
					data[index] = value;
					index += stride;
				}
			}
			return this;
		}

		/// <summary>
		/// Replaces the vector by the linear combination of the vector and
		/// another vector. 
		/// </summary>
		/// <param name="factor">Factor to be multiplied with the other vector.</param>
		/// <param name="vector">Vector to be added.</param>
		public override Vector Add(double factor, Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (this.Length != vector.Length)
				ThrowException.LengthMismatch("vector");

			BandVector b = vector as BandVector;
			if (null != b)
			{
				// Adding b only touches b's band, so that band must lie inside this one. The Daxpy
				// target offset shifts by the difference of the start indices.
				if (startIndex > b.startIndex || endIndex < b.endIndex)
					throw new ComponentReadOnlyException();
				if (factor != 0.0)
					Kernel.Level1.Daxpy(b.endIndex - b.startIndex, factor, b.data, b.offset, b.stride, this.data, this.offset + this.stride * (b.startIndex - this.startIndex), this.stride);
				return this;
			}
			return base.Add(factor, vector);
		}

		/// <summary>
		/// Multiplies the vector by a scalar.
		/// </summary>
		public override Vector Multiply(double factor)
		{
			if (factor == 1.0)
				return this;
			if (length > 0)
				Kernel.Level1.Dscal(endIndex - startIndex, factor, data, offset, stride);
			return this;
		}

		/// <summary>
		/// Computes the dot product of the vector with another vector.
		/// </summary>
		public override double DotProduct(Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (length != vector.length)
				ThrowException.LengthMismatch("vector");

			double result;
			BandVector b = vector as BandVector;
			if (null != b)
			{
				// Find intersection
				int start = Math.Max(startIndex, b.startIndex);
				// The dot product only uses the overlap of the two stored ranges, because the
				// product is zero outside it.
				int end = Math.Min(endIndex, b.endIndex);

				if (start >= end)
					result = 0.0; // No intersection - don't compute dot product
				else
					result = Kernel.Level1.Ddot(end - start, b.data, b.offset + b.stride * (start - b.startIndex), b.stride, data, offset + stride * (start - startIndex), stride);
				return result;
			}
			else
			{
				result = 0.0;
				int j = offset;
				for (int i = startIndex; i < endIndex; i++)
				{
					result += data[j] * vector[i];
					j += stride;
				}
				return result;
			}
		}

		/// <summary>
		/// Computes the norm of the vector.
		/// </summary>
		/// <param name="order">The order of the norm.</param>
		protected override double NormInternal(int order)
		{
			double a = 0.0;
			double result;
			if (order == 2)
			{
				result = Kernel.Level1.Dnrm2(endIndex - startIndex, data, this.offset, this.stride);
				// The variable a is still zero at this point, so the 2-norm is always the plain
				// Dnrm2 result over the stored range.
				if (a > 0) return Math.Sqrt(1 + result * result);
				else return result;
			}

			int index = this.offset;
			for (int i = 0; i < endIndex - startIndex; i++)
			{
				a += ElementaryFunctions.Pow(Math.Abs(data[index]), order);
				index += stride;
			}
			return Math.Pow(a, 1.0 / order);
		}

		/// <summary>
		/// Computes the norm of the vector.
		/// </summary>
		/// <param name="order">The order of the norm.</param>
		protected override double NormInternal(double order)
		{
			double a = 0.0;
			double result;
			if (order == 2.0)
			{
				result = Kernel.Level1.Dnrm2(endIndex - startIndex, data, this.offset, this.stride);
				if (a > 0) return Math.Sqrt(1 + result * result);
				else return result;
			}

			int index = this.offset;
			for (int i = 0; i < endIndex - startIndex; i++)
			{
				a += Math.Pow(Math.Abs(data[index]), order);
				index += stride;
			}
			return Math.Pow(a, 1.0 / order);
		}

		/// <summary>
		/// Gets the one norm of the matrix.
		/// </summary>
		public override double OneNorm()
		{
			int j = this.offset;
			double result = 0.0;
			for (int i = 0; i < endIndex - startIndex; i++)
			{
				result += Math.Abs(data[j]);
				j += stride;
			}
			return result;
		}

		/// <summary>
		/// Gets the largest real value in the vector.
		/// </summary>
		public override double Max()
		{
			if (endIndex == startIndex)
				return 0.0;

			double result;
			int index;
			int i = this.offset;
			// When leading zeros exist, the comparison starts from 0.0, because a padded zero is a
			// real component of the vector.
			if (startIndex > 0)
			{
				result = 0.0;
				index = 0;
			}
			else
			{
				result = data[this.offset];
				index = 1;
				i += stride;
			}

			for (; index < endIndex - startIndex; index++)
			{
				if (data[i] > result)
					result = data[i];
				i += stride;
			}

			// If result is negative, this implies that the stored elements are all negative. 
			// In such cases, if we are zero-padding some elements, the padded elements are actually
			// the maximar.
			if (result < 0.0 && endIndex < length)
				return 0;	// Zero was padded

			return result;
		}

		/// <summary>
		/// Gets the absolute maximum value in the vector.
		/// </summary>
		public override double AbsoluteMax()
		{
			if (endIndex == startIndex)
				return 0.0;

			double result;
			int i = this.offset;
			int index;
			if (startIndex > 0)
			{
				result = 0.0;
				index = 0;
			}
			else
			{
				result = Math.Abs(data[this.offset]);
				index = 1;
				i += stride;
			}

			for (; index < endIndex - startIndex; index++)
			{
				if (Math.Abs(data[i]) > result)
					result = Math.Abs(data[i]);
				i += stride;
			}

			if (result < 0.0 && endIndex < length)
				return 0;	// Zero was padded

			return result;
		}

		/// <summary>
		/// Gets the smallest real value in the vector.
		/// </summary>
		public override double Min()
		{
			if (endIndex == startIndex)
				return 0.0;

			double result;
			int index;
			int i = this.offset;
			if (startIndex > 0)
			{
				result = 0.0;
				index = 0;
			}
			else
			{
				result = data[this.offset];
				index = 1;
				i += stride;
			}

			for (; index < endIndex - startIndex; index++)
			{
				if (data[i] < result)
					result = data[i];
				i += stride;
			}

			// If result is positive, this implies that the stored elements are all positive. 
			// In such cases, if we are zero-padding some elements, the padded elements are actually
			// the minimum.
			if (result > 0.0 && endIndex < length)
				return 0;	// Zero was padded

			return result;
		}

		/// <summary>
		/// Gets the absolute minimum value in the vector.
		/// </summary>
		public override double AbsoluteMin()
		{
			if (endIndex == startIndex)
				return 0.0;

			double result;
			int i = this.offset;
			int index = 0;
			// Leading padding means a zero component exists, and no absolute value can be below
			// zero.
			if (startIndex > 0)
				return 0.0;	// Zero has the minimum absolute value

			result = Math.Abs(data[this.offset]);
			index = 1;
			i += stride;

			for (; index < endIndex - startIndex; index++)
			{
				if (Math.Abs(data[i]) < result)
					result = Math.Abs(data[i]);
				i += stride;
			}

			// If result is positive and we are zero-padding some elements, the padded elements
			// are actually the minimum.
			if (result > 0.0 && endIndex < length)
				return 0;	// Zero was padded

			return result;
		}

		/// <summary>
		/// Gets the zero-based index of the largest value in the vector.
		/// </summary>
		public override int MaxIndex()
		{
			if (endIndex == startIndex)
				return 0;

			int result = 0;
			double value;
			int i;
			int j = this.offset;
			// A start of result = 0 with value 0.0 means index 0, which is a padded zero.
			if (this.startIndex > 0)
			{
				value = 0.0;
				i = 0;
			}
			else
			{
				value = data[this.offset];
				i = 1;
				j += stride;
			}

			for (; i < endIndex - startIndex; i++)
			{
				if (data[j] > value)
				{
					value = data[j];
					result = startIndex + i;
				}
				j += stride;
			}


			// If largest is negative, and we padded with zeros, return the index of the padded zero.
			if (value < 0.0 && endIndex < length)
				return endIndex;	// Zero was padded

			return result;
		}

		/// <summary>
		/// Gets the zero-based index of the maximum value in absolute terms.
		/// </summary>
		public override int AbsoluteMaxIndex()
		{
			if (endIndex == startIndex)
				return 0;

			int result;
			// Idamax returns a 1-based position within the stored range. Subtracting 1 and adding
			// startIndex turns it into a vector index.
			result = Kernel.Level1.Idamax(endIndex - startIndex, data, offset, stride) - 1;
			
			return result + startIndex;
		}

		/// <summary>
		/// Gets the zero-based index of the smallest value in the vector.
		/// </summary>
		public override int MinIndex()
		{
			if (endIndex == startIndex)
				return 0;
			
			int result = 0;
			double value;
			int i;
			int j = this.offset;
			if (this.startIndex > 0)
			{
				value = 0.0;
				i = 0;
			}
			else
			{
				value = data[this.offset];
				i = 1;
				j += stride;
			}

			for (; i < endIndex - startIndex; i++)
			{
				if (data[j] < value)
				{
					value = data[j];
					result = startIndex + i;
				}
				j += stride;
			}

			// If smallest is positive, and we padded with zeros, return the index of the padded zero.
			if (value > 0.0 && endIndex < length)
				return endIndex;	// Zero was padded

			return result;

		}

		/// <summary>
		/// Gets the zero-based index of the minimum value in absolute terms.
		/// </summary>
		public override int AbsoluteMinIndex()
		{

			if (endIndex == startIndex)
				return 0;

			int result = 0;
			double value;
			int i;
			int j = this.offset;
			if (this.startIndex > 0)
				return 0;	// Zero has the minimum absolute value

			value = Math.Abs(data[this.offset]);
			i = 1;
			j += stride;

			for (; i < endIndex - startIndex; i++)
			{
				if (Math.Abs(data[j]) < value)
				{
					value = Math.Abs(data[j]);
					result = startIndex + i;
				}
				j += stride;
			}


			// If smallest is positive, and we padded with zeros, return the index of the padded zero.
			if (value > 0.0 && endIndex < length)
				return endIndex;	// Zero was padded

			return result;
		}

		public override Vector GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
		{
			if (startIndex < 0 || startIndex > length)
				ThrowException.ArgumentOutOfRange("startIndex");
			if (endIndex > length || endIndex < 0)
				ThrowException.ArgumentOutOfRange("endIndex");
			// The endIndex parameter here is inclusive, so a range from 3 to 5 has length 3.
			int subvectorLength = 1 + (endIndex - startIndex);
			Vector result;
			if (stride == 1)
			{
				if (startIndex < this.startIndex)
				{
					if (startIndex + subvectorLength <= this.startIndex)
					{
						result = new ConstantVector(subvectorLength, 0.0);
					}
					else
					{
						// The result shares this vector's storage. It starts at data offset, and
						// its band begins this.startIndex - startIndex into the subvector.
						result = new BandVector(subvectorLength, this.startIndex - startIndex, Math.Min(subvectorLength, this.endIndex - startIndex) - 1, data, offset, this.stride, true);
					}
				}
				else if (startIndex < this.endIndex)
				{
					// This is the storage position of subvector element 0 when it falls inside the
					// band.
					int tempOffset = this.offset + (startIndex - this.startIndex) * this.stride;
					if (startIndex + subvectorLength < this.endIndex)
					{
						result = new GeneralVector(subvectorLength, data, tempOffset, this.stride);
					}
					else
					{
						result = new BandVector(subvectorLength, 0, this.endIndex - startIndex - 1, data, tempOffset, this.stride, true);
					}
				}
				else
				{
					result = new ConstantVector(subvectorLength, 0.0);
				}

			}
			else
			{
				result =  base.GetSubvector(startIndex, endIndex, stride, intent);
			}
			
			switch (intent)
			{
				case Intent.Copy:
					// Views share the parent's array, so only Intent.Copy detaches them. The
					// read-only and writable intents return the shared view.
					result.CloneData();
					break;
				case Intent.ReadOnly:
					// No code needed.
					break;
				case Intent.Writable:
					// No code needed.
					break;
				default:
					ThrowException.ArgumentOutOfRange("intent");
					break;
			}
			return result;
		}

		/// <summary>
		/// Replaces each element of the vector with the value of a function evaluated at that element.
		/// </summary>
		/// <param name="function">A function object representing a real function of one real variable.</param>
		public override Vector Apply(RealFunction function)
		{
			if (function == null)
				ThrowException.ArgumentNull("function");

			// The walk stops on equality with to, which is one stride past the last stored
			// element. This works for both positive and negative strides.
			int to = offset + (stride * (endIndex - startIndex));
			int index = offset;

			while (index != to)
			{
				data[index] = function(data[index]);
				index += stride;
			}
			return this;
		}

		/// <summary>
		/// Swaps the content of two vectors.
		/// </summary>
		/// <remarks>
		/// This method is more efficient than memberwise copying when both vectors have been
		/// obtained through the GetSubvector() method.
		/// </remarks>
		public static void Swap(BandVector vector1, BandVector vector2)
		{

			if (vector1 == null)
				ThrowException.ArgumentNull("vector1");
			if (vector2 == null)
				ThrowException.ArgumentNull("vector2");
			if (vector2.length != vector1.length)
				ThrowException.LengthMismatch("vector1", "vector2");
			
			// Both vectors must have identical bands, because Dswap exchanges only the stored
			// ranges.
			if (vector1.startIndex != vector2.startIndex ||
				vector1.endIndex != vector2.endIndex)
				throw new ComponentReadOnlyException();

			Kernel.Level1.Dswap(vector1.endIndex - vector1.startIndex, vector1.data, vector1.offset, vector1.stride, vector2.data, vector2.offset, vector2.stride);
		}

		/// <summary>
		/// Determines whether the specified Object is equal to the current BandVector.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		public override Vector Clone(CloningMethod method)
		{
			switch (method)
			{
				case CloningMethod.Exact:
					BandVector c = new BandVector(length, startIndex, endIndex - 1);
					Kernel.Level1.Dcopy(endIndex-startIndex, data, offset, stride, c.data, 0, 1);
					return c;
				case CloningMethod.NonzeroComponentsWritable:
					int start = this.startIndex;
					int end = this.endIndex;
					c = new BandVector(length, start, end - 1);
					// Since start equals this.startIndex, this copies the stored range to the
					// start of the new array.
					Kernel.Level1.Dcopy(end - this.startIndex, data, offset, stride, c.data, this.startIndex - start, 1);
					return c;
				case CloningMethod.AllComponentsWritable:
					return this.ToGeneralVector();
				default:
					ThrowException.ArgumentOutOfRange("method");
					return null;
			}
		}

		/// <summary>
		/// Returns an enumerator over the components of the vector.
		/// </summary>
		public override IEnumerator<double> GetEnumerator()
		{
			return new BandVectorEnumerator(this);
		}

		/// <summary>
		/// Gets the array that holds the stored components.
		/// </summary>
		public double[] StorageArray
		{
			get
			{
				return data;
			}
		}

		/// <summary>
		/// Gets the position of the first stored component in the storage array.
		/// </summary>
		public int StorageOffset
		{
			get
			{
				return offset;
			}
		}

		/// <summary>
		/// Gets the distance between successive stored components in the storage array.
		/// </summary>
		public int StorageIncrement
		{
			get
			{
				return stride;
			}
		}

		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the vector.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				ThrowException.ArgumentNull("info");
			base.GetObjectData(info, context);
			info.AddValue("startIndex", startIndex);
			info.AddValue("endIndex", endIndex);
			double[] store = new double[endIndex - startIndex];
			// The indexer is used so the serialized data is compacted, whatever the offset and
			// stride are.
			for (int i = startIndex; i < endIndex; i++)
				store[i - startIndex] = this[i];
			info.AddValue("data", store, store.GetType());
		}


		/// <summary>
		/// Enumerator over the components of a <see cref="BandVector"/>.
		/// </summary>
		public struct BandVectorEnumerator : IEnumerator<double>
		{
			BandVector v;
			int index;
			/// <summary>
			/// Initializes an enumerator for the given <see cref="BandVector"/>.
			/// </summary>
			public BandVectorEnumerator(BandVector vector)
			{
				v = vector;
				index = -1;

				// The offset begins one stride before the first stored element, because MoveNext
				// advances it before the first stored read.
				currentOffset = v.offset - v.stride;
			}

			/// <summary>
			/// Resets the enumerator object.
			/// </summary>
			public void Reset()
			{
				index = -1;
				currentOffset = v.offset - v.stride;
			}

			int currentOffset;
			/// <summary>
			/// Moves to the next enumeration member.
			/// </summary>
			/// <returns>true if there are further enumeration members possible (no revers iteration supported).</returns>
			public bool MoveNext()
			{
				index++;
				if (index == v.length)
					return false;
				// The storage position only advances inside the band. Indices in the padding leave
				// it where it is, and Current returns zero for them.
				if (index >= v.startIndex && index < v.endIndex)
				{
					currentOffset += v.stride;
				}
				return true;
			}

			/// <summary>
			/// Disposes the enumerator object.
			/// </summary>
			public void Dispose()
			{
			}	

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}

			/// <summary>
			/// Gets the current component. Throws an exception, if the enumeration has already finished.
			/// </summary>
			public double Current
			{
				get
				{
					if (index < 0)
						throw Messages.EnumNotStartedException();
					if (index < v.startIndex)
						return 0.0;
					if (index >= v.endIndex)
					{
						if (index >= v.length) throw Messages.EnumFinishedException();
						else return 0.0;
					}
					return v.data[currentOffset];
				}
				set
				{
					if (index < v.startIndex)
						throw new ComponentReadOnlyException();
					if (index >= v.endIndex)
						throw new ComponentReadOnlyException();
					v.data[currentOffset] = value;
				}
			}
		}

	}
}
