using System;
using System.Collections;

namespace Extreme.Statistics
{
	/// <summary>
	/// Represents a collection of <see cref="AnovaRow" /> objects.
	/// </summary>
	public sealed class AnovaRowCollection: IEnumerable
	{
	  /// <summary>
	  /// Slots start null and are filled by internal code; the collection never resizes.
	  /// </summary>
	  internal AnovaRow[] rows;
		internal AnovaRowCollection(int rowCount) {
			this.rows = new AnovaRow[rowCount];
		}

		/// <summary>
		/// Gets the row at the specified index.
		/// </summary>
		public AnovaRow this[int index] {
			get {
				// No explicit check; an out-of-range index throws IndexOutOfRangeException from
				// the array.
				return this.rows[index];
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through the rows in the collection.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator() {
			return this.rows.GetEnumerator();
		}

		/// <summary>
		/// Gets the number of rows in the collection.
		/// </summary>
		public int Count {
			get {
				return this.rows.Length;
			}
		}
		
		/// <summary>
		/// Returns an array containing the rows in the collection.
		/// </summary>
		/// <returns>An array containing the rows in the collection.</returns>
		public AnovaRow[] ToArray()
		{
			// Shallow copy: the array is new, but the rows are the same objects.
			return (AnovaRow[])rows.Clone();
		}
		
		/// <summary>
		/// Copies the rows to a one-dimensional array.
		/// </summary>
		/// <param name="array">Destination array.</param>
		/// <param name="startIndex">Starting index in the target array.</param>
		public void CopyTo(AnovaRow[] array, int startIndex) {
			if (array == null)
			{
				ThrowException.ArgumentNull("array");
			}
			if (startIndex < 0)
			{
				ThrowException.ArgumentOutOfRange("startIndex");
			}
			// Example: 3 rows with startIndex 2 need an array of at least 5 elements.
			if (startIndex + Count > array.Length)
			{
      	throw new ArgumentException(Resources.GetString("cpyNoSpace"));
			}
      System.Array.Copy(rows, 0, array, startIndex, rows.Length);
		}
	}
}
