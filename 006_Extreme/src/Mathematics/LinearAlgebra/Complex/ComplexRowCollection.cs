/*
 * Exposes the rows of a ComplexMatrix as a fixed-size collection of ComplexVector. Enumeration,
 * indexing and CopyTo all delegate to the matrix's GetRowEnumerator and GetRow, and Count is the
 * matrix's row count. Add, Clear, Remove and Contains throw NotSupportedException, so the number
 * of rows can never change through this collection, but the indexer setter can still write values
 * into an existing row. Being a struct that holds only the matrix reference, every copy works on
 * the same matrix.
 */
namespace Extreme.Mathematics.LinearAlgebra.Complex {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Diagnostics;

	[DebuggerTypeProxy(typeof(ComplexRowCollection.RowCollectionProxy))]
	[DebuggerDisplay("RowCollection, count={Count}")]
	public struct ComplexRowCollection :
		ICollection<ComplexVector> {
		private ComplexMatrix matrix;

		internal ComplexRowCollection(ComplexMatrix matrix) {
			this.matrix = matrix;
		}

		#region IEnumerable<ComplexVector> Members

		public IEnumerator<ComplexVector> GetEnumerator() {
			return matrix.GetRowEnumerator();
		}

		#region ICollection<ComplexVector> Members

		void ICollection<ComplexVector>.Add(ComplexVector item) {
			throw new NotSupportedException();
		}

		void ICollection<ComplexVector>.Clear() {
			throw new NotSupportedException();
		}

		bool ICollection<ComplexVector>.Contains(ComplexVector item) {
			throw new NotSupportedException();
		}

		void ICollection<ComplexVector>.CopyTo(ComplexVector[] array, int arrayIndex) {
			// Fills matrix.rowCount slots starting at arrayIndex. An array that is too short
			// throws from the array indexer partway through, leaving the earlier slots already
			// filled.
			for (int i = 0; i < matrix.rowCount; i++) {
				array[arrayIndex + i] = matrix.GetRow(i);
			}
		}

		bool ICollection<ComplexVector>.IsReadOnly {
			get { return true; }
		}

		bool ICollection<ComplexVector>.Remove(ComplexVector item) {
			throw new NotSupportedException();
		}

		#endregion

		#endregion

		public int Count {
			get { return matrix.rowCount; }
		}

		public ComplexVector this[int index] {
			get {
				if (index < 0 || index >= matrix.rowCount) {
					ThrowException.ArgumentOutOfRange("index");
				}
				return matrix.GetRow(index);
			}
			set {
				if (index < 0 || index >= matrix.rowCount) {
					ThrowException.ArgumentOutOfRange("index");
				}
				if (value == null) {
					ThrowException.ArgumentNull("value");
				}
				// Copies value's components into the row returned by GetRow instead of storing
				// value itself, so later changes to value are not seen through this collection.
				value.CopyTo(matrix.GetRow(index));
			}
		}

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}

		#endregion
		/// <summary>
		/// Debugger view that turns the rows into an array through CopyTo, so that RootHidden lists
		/// each row as a top-level item.
		/// </summary>
		class RowCollectionProxy {
			ComplexRowCollection rows;

			public RowCollectionProxy(ComplexRowCollection rows) {
				this.rows = rows;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
			public ComplexVector[] Rows {
				get {
					ComplexVector[] temp = new ComplexVector[rows.Count];
					((ICollection<ComplexVector>)rows).CopyTo(temp, 0);
					return temp;
				}
			}
		}
	}
}
