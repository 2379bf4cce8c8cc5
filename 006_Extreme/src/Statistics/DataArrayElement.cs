using System;

namespace Extreme.Statistics
{
	/// <summary>
	/// Represents a single element of a <see cref="DataArrayBase"/> object.
	/// </summary>
	public class DataArrayElement : IEquatable<DataArrayElement>
	{
		/// <summary>
		/// The parent instance.
		/// </summary>
		DataArrayBase data;
		/// <summary>
		/// The index of the value in the data array.
		/// </summary>
		int index;

		/// <summary>
		/// Initializes a new instance of the DataArrayElement class.
		/// </summary>
		/// <param name="parent">The parent instance.</param>
		/// <param name="index">The index of the element within the parent
		/// instance.</param>
		/// <remarks>
		/// No checking for index out of bounds is done here.
		/// </remarks>
		protected DataArrayElement(DataArrayBase parent, int index)
		{
			data = parent;
			this.index = index;
		}

		/// <summary>
		/// Gets the index of the value in the dataset.
		/// </summary>
		/// <value>A non-negative integer value representing the index
		/// of the value in the parent object.</value>
		protected int Index
		{
			get
			{
				return index;
			}
		}

		/// <summary>
		/// Gets the parent instance.
		/// </summary>
		/// <value>The parent instance.</value>
		protected DataArrayBase Parent
		{
			get
			{
				return data;
			}
		}

		/// <summary>
		/// Gets the value represented by this instance.
		/// </summary>
		/// <value>The value.</value>
		public double Value
		{
			get
			{
				// An element without a parent, such as HistogramBin.Empty, has a value of 0
				// instead of throwing an exception.
				if (data == null)
				{
					return 0;
				}
				else
				{
					return data.values[index];
				}
			}
		}

		/// <summary>
		/// Indicates whether two elements are equal.
		/// </summary>
		/// <param name="element1">The first instance.</param>
		/// <param name="element2">The second instance.</param>
		/// <returns>
		/// <c>true</c> if the elements are the same; otherwise, <c>false</c>.
		/// </returns>
		public static bool operator ==(DataArrayElement element1, DataArrayElement element2)
		{
			if (ReferenceEquals(element1, null))
			{
				return ReferenceEquals(element2, null);
			}
			if (ReferenceEquals(element2, null))
			{
				return false;
			}

			// Equality is by identity: two elements are equal when they refer to the same parent
			// and the same position. The values stored there are not compared.
			return (element1.index == element2.index && element1.data == element2.data);
		}

		/// <summary>
		/// Indicates whether two elements are unequal.
		/// </summary>
		/// <param name="element1">The first instance.</param>
		/// <param name="element2">The second instance.</param>
		/// <returns>
		/// <c>true</c> if the elements are different; otherwise, <c>false</c>.
		/// </returns>
		public static bool operator !=(DataArrayElement element1, DataArrayElement element2)
		{
			return !(element1 == element2);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			if (data == null)
			{
				return index;
			}
			// This hash code is consistent with Equals, which compares the parent and the index.
			return data.GetHashCode() ^ index;
		}

		/// <summary>
		/// Indicates whether this instance is equal to another object.
		/// </summary>
		/// <param name="obj">An object.</param>
		/// <returns>
		/// <c>true</c> if the parameter refers to the same element;
		/// otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			DataArrayElement other = obj as DataArrayElement;
			return Equals(other);
		}

		/// <summary>
		/// Indicates whether this instance is equal to another instance.
		/// </summary>
		/// <param name="other">A <see cref="DataArrayElement"/> instance.</param>
		/// <returns>
		/// <c>true</c> if the parameter refers to the same element;
		/// otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(DataArrayElement other)
		{
			// This comparison calls the overloaded == operator, which checks for null references
			// first, so it cannot recurse.
			if (other == null)
			{
				return false;
			}

			if (other.data != data)
			{
				return false;
			}

			if (other.index != index)
			{
				return false;
			}

			return true;
		}
	}
}
