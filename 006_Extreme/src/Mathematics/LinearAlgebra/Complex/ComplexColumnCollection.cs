using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
	/// <summary>
	/// Represents the collection of columns of a <see cref="ComplexMatrix"/>.
	/// </summary>
	[DebuggerTypeProxy( typeof( ComplexColumnCollection.ColumnCollectionProxy ) )]
	[DebuggerDisplay( "RowCollection, count={Count}" )]
	public struct ComplexColumnCollection : ICollection<ComplexVector>
	{
		/// <summary>
		/// The collection holds only a reference to the matrix, so every read and write goes
		/// straight to the matrix's own columns.
		/// </summary>
		ComplexMatrix matrix;

		/// <summary>
		/// Only code in this assembly can create a collection; it is always bound to an existing
		/// matrix.
		/// </summary>
		internal ComplexColumnCollection( ComplexMatrix matrix )
		{
			this.matrix = matrix;
		}

		/// <summary>
		/// Gets the number of columns in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return matrix.columnCount;
			}
		}

		/// <summary>
		/// Gets or sets the column at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the column.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is less than zero or greater than or equal to the number of columns.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// The value being set is <see langword="null"/>.
		/// </exception>
		public ComplexVector this[int index]
		{
			get
			{
				if ( index < 0 || index >= matrix.columnCount )
				{
					ThrowException.ArgumentOutOfRange( "index" );
				}
				// The returned vector comes from GetColumn, so writing to it changes the matrix.
				return matrix.GetColumn( index );
			}
			set
			{
				if ( index < 0 || index >= matrix.columnCount )
				{
					ThrowException.ArgumentOutOfRange( "index" );
				}
				if ( value == null )
				{
					ThrowException.ArgumentNull( "value" );
				}
				// Setting copies the values into the existing column; the matrix never keeps a
				// reference to the vector passed in.
				value.CopyTo( matrix.GetColumn( index ) );
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through the columns.
		/// </summary>
		/// <returns>An enumerator over the columns of the matrix.</returns>
		public IEnumerator<ComplexVector> GetEnumerator()
		{
			return matrix.GetColumnEnumerator();
		}

		void ICollection<ComplexVector>.Add( ComplexVector item )
		{
			throw new NotSupportedException();
		}

		void ICollection<ComplexVector>.Clear()
		{
			throw new NotSupportedException();
		}

		bool ICollection<ComplexVector>.Contains( ComplexVector item )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// No bounds check is made here; the array must have room for Count items starting at
		/// arrayIndex, or the array indexer throws partway through.
		/// </summary>
		void ICollection<ComplexVector>.CopyTo( ComplexVector[] array, int arrayIndex )
		{
			for ( int i = 0; i < matrix.columnCount; i++ )
			{
				array[arrayIndex + i] = matrix.GetColumn( i );
			}
		}

		/// <summary>
		/// Reported as read-only because the number of columns is fixed, even though single columns
		/// can be overwritten through the indexer.
		/// </summary>
		bool ICollection<ComplexVector>.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		bool ICollection<ComplexVector>.Remove( ComplexVector item )
		{
			throw new NotSupportedException();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gives the debugger a flat array of columns in place of the struct's one field.
		/// </summary>
		class ColumnCollectionProxy
		{
			ComplexColumnCollection columns;

			public ColumnCollectionProxy( ComplexColumnCollection columns )
			{
				this.columns = columns;
			}

			[DebuggerBrowsable( DebuggerBrowsableState.RootHidden )]
			public ComplexVector[] Columns
			{
				get
				{
					ComplexVector[] columnArray = new ComplexVector[columns.Count];
					( (ICollection<ComplexVector>)columns ).CopyTo( columnArray, 0 );
					return columnArray;
				}
			}
		}
	}
}
