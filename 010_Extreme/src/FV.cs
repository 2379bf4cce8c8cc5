using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
	/// <summary>
	/// Represents a subvector of a source vector.
	/// </summary>
	internal sealed class FV<A> : Vector<A>
	{
		/// <summary>
		/// The source vector. A write that needs detaching replaces it with a writable clone, so it
		/// is not always the vector passed in.
		/// </summary>
		Vector<A> other;
		/// <summary>
		/// View element i maps to source element start + i * stride. For example, start 2 and
		/// stride 3 put element 4 at source index 14.
		/// </summary>
		int start, stride;

		/// <summary>
		/// Initializes a new instance of the <see cref="FV{A}"/> class.
		/// </summary>
		/// <param name="other">The source vector for this subvector.</param>
		/// <param name="slice">A slice that defines the subvector.</param>
		/// <param name="accessType">Specifies the access intent of the view.</param>
		internal FV(Vector<A> other, Slice slice, Intent accessType)
			: base(slice.Length, other.Attributes.GetViewInheritedAttributes(accessType))
		{
			this.other = other;
			start = slice.Start;
			stride = slice.Stride;
			// The base constructor has already derived this view's attributes from the source's
			// attributes, before the source is switched to copy-on-write below.
			if (accessType == Intent.WritableView)
			{
				// A writable view requires a source whose values may change.
				CC.Assert(other.Attributes, ArrayMutability.MutableValues);
				other.Attributes = other.Attributes.GetCopyOnWriteCopy();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FV{A}"/> class.
		/// </summary>
		/// <param name="other">The source vector for this subvector.</param>
		/// <param name="start">The start index in the source vector.</param>
		/// <param name="length">The length of the subvector.</param>
		/// <param name="stride">The distance between source vector elements referenced by the subvector.</param>
		/// <param name="accessType">Specifies the access intent of the view.</param>
		internal FV(Vector<A> other, int start, int length, int stride, Intent accessType)
			: this(other, new Slice(start, length, stride), accessType)
		{
		}

		/// <summary>
		/// Determines whether the array element at the specified index can be modified.
		/// </summary>
		/// <param name="index">The index of the element.</param>
		/// <returns>
		/// True if the element can be modified, false otherwise.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is outside the bounds of the vector.
		/// </exception>
		public override bool IsElementWritable(int index)
		{
			// A read-only view answers false before the index is checked, so an out-of-range index
			// throws only on a writable view.
			if (IsReadOnly)
				return false;
			if (index < 0 || index >= Length)
				throw new ArgumentOutOfRangeException("index");
			// The view is writable only where the mapped source element is.
			return other.IsElementWritable(start + index * stride);
		}

		/// <summary>
		/// Ensures that the values in the vector can be modified and all parent
		/// arrays are cloned if required.
		/// </summary>
		/// <returns>
		/// True if the vector is completely writable, false if it is
		/// read-only.
		/// </returns>
		public override bool TryEnsureWritable()
		{
			if (Attributes.IsReadOnly)
				return false;
			// Detaches from the source when this view is copy-on-write or the source cannot be
			// made writable.
			if (Attributes.CopyOnWrite || !other.TryEnsureWritable())
			{
				// The whole source is cloned, so start and stride stay valid against the copy.
				other = other.Clone(CloningMethod.AllElementsWritable);
				// Cleared so that later calls do not clone again.
				Attributes = Attributes.WithCopyOnWrite(false);
			}
			// Returns false only for a read-only view; every other path ends writable.
			return true;
		}

		public override bool TryEnsureWritable(int startIndex, int endIndex)
		{
			if (Attributes.IsReadOnly)
				return false;
			int first = start + startIndex * stride, last = start + endIndex * stride;
			if (Attributes.CopyOnWrite || !other.TryEnsureWritable(Math.Min(first, last), Math.Max(first, last)))
			{
				other = other.Clone(CloningMethod.AllElementsWritable);
				Attributes = Attributes.WithCopyOnWrite(false);
			}
			return true;
		}

		public override bool TryEnsureWritable(int index)
		{
			if (Attributes.IsReadOnly)
				return false;
			if (Attributes.CopyOnWrite || !other.TryEnsureWritable(start + index * stride))
			{
				other = other.Clone(CloningMethod.AllElementsWritable);
				Attributes = Attributes.WithCopyOnWrite(false);
			}
			return true;
		}

		/// <summary>
		/// Returns the element at the specified index.
		/// </summary>
		/// <param name="index">The index of the element to retrieve.</param>
		/// <returns>
		/// The value of the element at the specified index.
		/// </returns>
		public override A GetValue(int index)
		{
			return other[start + index * stride];
		}

		/// <summary>
		/// Stores a value back into the specified array element.
		/// </summary>
		/// <param name="value">The value to store.</param>
		/// <param name="index">The zero-based index of the element where the value is to be stored.</param>
		/// <exception cref="ComponentReadOnlyException">
		/// The vector is read-only.
		/// </exception>
		public override void SetValue(A value, int index)
		{
			if (Attributes.IsReadOnly)
				throw new ComponentReadOnlyException();
			// Writes land in the source at the mapped position.
			other[start + index * stride] = value;
		}

		/// <summary>
		/// Converts the array to a compact array in place.
		/// </summary>
		public override void CloneData()
		{
			// ToArray reads through the current start and stride, so it must run before they are
			// reset to describe the compact copy.
			other = ArrayMath.AsVector(ToArray(), ArrayMutability.MutableStructure);
			start = 0;
			stride = 1;
		}
	}
}
