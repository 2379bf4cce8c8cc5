using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Extreme.Mathematics.LinearAlgebra
{
  /// <summary>
  /// Represents a collection of rows in a <see cref="Matrix"/>.
  /// </summary>
  /// <remarks>
  /// The rows in the collection are not independent data structures, 
  /// but reflect the entries in the underlying matrix. They are, in
  /// most cases, vectors that internally reference the elements of the
  /// matrix, and therefore take up very little additional memory.
  /// </remarks>
  [DebuggerTypeProxyAttribute(typeof(RowCollection.RowCollectionProxy))]
  [DebuggerDisplay("RowCollection, count={Count}")]
  public struct RowCollection : ICollection<Vector>
  {
    Matrix matrix;
    internal RowCollection(Matrix matrix)
    {
      this.matrix = matrix;
    }

    #region ICollection<Vector> Members
    /// <summary>
    /// Gets the number of rows in the matrix.
    /// </summary>
    /// <value>The number of rows in the matrix.</value>
    public int Count
    {
      get { return matrix.rowCount; }
    }

    /// <summary>
    /// Gets or sets a vector that references a row of the matrix.
    /// </summary>
    /// <param name="index">The index of the row to get or set.
    /// </param>
    /// <returns>The vector that represents the row.</returns>
    /// <value>The vector representing the existing row in the matrix.</value>
    /// <exception cref="ArgumentOutOfRangeException"><c>index</c> is a negative number 
    /// or beyond the last row in the matrix.</exception>
    /// <exception cref="ArgumentNullException">
    /// For a set operation: <c>value</c> is <b>null</b>
    /// (<b>Nothing</b> in Visual Basic).
    /// </exception>
    public Vector this[int index]
    {
      get
      {
        if (index < 0 || index >= matrix.rowCount)
        {
          ThrowException.ArgumentOutOfRange("index");
        }
        return matrix.GetRow(index);
      }
      set
      {
        if (index < 0 || index >= matrix.rowCount)
        {
          ThrowException.ArgumentOutOfRange("index");
        }
        if (value == null)
        {
          ThrowException.ArgumentNull("value");
        }
        // Setting a row copies the values into the matrix row; the vector passed in is not stored.
        value.CopyTo(matrix.GetRow(index));
      }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A <see cref="MatrixEnumerator"/> that can be used to iterate through the collection.
    /// </returns>
    /// <seealso cref="MatrixEnumerator"/>
    public IEnumerator<Vector> GetEnumerator()
    {
      return matrix.GetRowEnumerator();
    }

    void ICollection<Vector>.Add(Vector item)
    {
      throw new NotSupportedException();
    }

    void ICollection<Vector>.Clear()
    {
      throw new NotSupportedException();
    }

    bool ICollection<Vector>.Contains(Vector item)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Copies row vectors that reference the matrix, not independent copies. Array bounds are
    /// checked only by the array indexer.
    /// </summary>
    void ICollection<Vector>.CopyTo(Vector[] array, int arrayIndex)
    {
      for (int i = 0; i < matrix.rowCount; i++)
      {
        array[arrayIndex + i] = matrix.GetRow(i);
      }
    }

    /// <summary>
    /// The collection reports itself read-only because rows cannot be added or removed, even though
    /// rows can still be overwritten through the indexer.
    /// </summary>
    bool ICollection<Vector>.IsReadOnly
    {
      get { return true; }
    }

    bool ICollection<Vector>.Remove(Vector item)
    {
      throw new NotSupportedException();
    }

    #endregion

    #region IEnumerable<Vector> Members
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
    #endregion
    class RowCollectionProxy
    {
      RowCollection rows;

      public RowCollectionProxy(RowCollection rows)
      {
        this.rows = rows;
      }

      [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
      public Vector[] Rows
      {
        get
        {
          Vector[] array = new Vector[rows.Count];
          ((ICollection<Vector>)rows).CopyTo(array, 0);
          return array;
        }
      }
    }
  }

}
