using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Extreme.Mathematics.Curves
{
  /// <summary>
  /// Represents a collection of the parameters of a curve.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("Count={Count}")]
  [DebuggerTypeProxy(typeof(DebugView))]
  public sealed class ParameterCollection : ICollection<double>, ICollection
  {
    /// <summary>
    /// Not serialized, so after deserialization owner is null and any write through the indexer or
    /// Elements throws NullReferenceException until an owner is set again.
    /// </summary>
    [NonSerialized]
    Curve owner;
    internal double[] parameters;

    internal ParameterCollection(Curve owner, int length)
    {
      this.owner = owner;
      parameters = new double[length];
    }

    /// <summary>
    /// The array is kept as given, not copied, so later writes to it by the caller change the
    /// parameters without raising any owner notifications.
    /// </summary>
    internal ParameterCollection(Curve owner, double[] data)
    {
      this.owner = owner;
      parameters = data;
    }

    /// <summary>
    /// Represents an empty collection of parameters.
    /// </summary>
    public static readonly ParameterCollection Empty = new ParameterCollection(null, 0);

    /// <summary>
    /// Gets the number of parameters in the collection.
    /// </summary>
    public int Count
    {
      get { return parameters.Length; }
    }

    bool ICollection.IsSynchronized
    {
      get { return parameters.IsSynchronized; }
    }

    object ICollection.SyncRoot
    {
      get { return parameters.SyncRoot; }
    }

    /// <summary>
    /// Gets an enumerator for the parameters in the collection.
    /// </summary>
    /// <returns>A <see cref="T:System.Collections.IEnumerator"/> value.</returns>
    public System.Collections.IEnumerator GetEnumerator()
    {
      return parameters.GetEnumerator();
    }

    internal double Elements(int index)
    {
      return parameters[index];
    }

    /// <summary>
    /// Unlike the indexer, this skips the range check; an invalid index still calls
    /// OnParameterChanging before the array access throws IndexOutOfRangeException.
    /// </summary>
    internal void Elements(double value, int index)
    {
      owner.OnParameterChanging(index, value);
      parameters[index] = value;
      owner.OnParameterChanged(index, value);
    }

    /// <summary>
    /// Gets or sets the parameter with the specified index.
    /// </summary>
    /// <param name="index">Zero-based index of the parameter.</param>
    /// <value>The parameter with the specified index.</value>
    /// <remarks>
    /// <para>Changing a parameter of a <see cref="Curve"/> causes the
    /// <see cref="Curve.ParameterChanged"/> and <see cref="Curve.ParameterChanging"/> events 
    /// to be fired.
    /// </para>
    /// </remarks>
    public double this[int index]
    {
      get
      {
        if (index < 0 || index >= parameters.Length)
          throw new ArgumentOutOfRangeException("index");
        return parameters[index];
      }
      set
      {
        if (index < 0 || index >= parameters.Length)
          throw new ArgumentOutOfRangeException("index");
        // Changing is raised before the store and Changed after it, so handlers see the old value
        // in Changing and the new one in Changed; if OnParameterChanging throws, the value stays
        // unchanged.
        owner.OnParameterChanging(index, value);
        parameters[index] = value;
        owner.OnParameterChanged(index, value);
      }
    }

    void ICollection.CopyTo(Array array, int index)
    {
      if (object.ReferenceEquals(array, null))
        throw new ArgumentNullException("array");
      if (index < 0)
        throw new ArgumentOutOfRangeException("index");
      // Example: with 3 parameters, index 2 needs array.Length of at least 5.
      if (index + parameters.Length > array.Length)
        throw new ArgumentException(Strings.cpyNoSpace);
      Array.Copy(parameters, 0, array, index, parameters.Length);
    }

    /// <summary>
    /// Copies the parameters in the collection to an existing <see cref="T:System.Double"/> array,
    /// beginning at the specified index.
    /// </summary>
    /// <param name="array">The target array.</param>
    /// <param name="index">The zero-based index in the target array at which copying begins.</param>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="array"/> is <b>null</b>.</para>
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <para><paramref name="index"/> is out of the range of valid elements for the array.</para>
    /// </exception>
    /// <exception cref="ArgumentException">
    /// <para>The number of elements in the collection is greater than the available space 
    /// of the <i>array</i> from the <i>index</i> to the end of the destination array.</para>
    /// </exception>
    /// <seealso cref="T:System.Array.CopyTo(Array,int)"/>
    public void CopyTo(double[] array, int index)
    {
      if (object.ReferenceEquals(array, null))
        throw new ArgumentNullException("array");
      if (index < 0)
        throw new ArgumentOutOfRangeException("index");
      if (index + parameters.Length > array.Length)
        throw new ArgumentException(Strings.cpyNoSpace);
      Array.Copy(parameters, 0, array, index, parameters.Length);
    }

    /// <summary>
    /// Copies the parameters into an array.
    /// </summary>
    /// <returns>An array of <see cref="T:System.Double"/> values.</returns>
    public double[] ToArray()
    {
      // Returns a copy, so changes to the result never reach the curve or raise notifications.
      double[] x = new double[parameters.Length];
      Array.Copy(parameters, x, parameters.Length);
      return x;
    }

    /// <summary>
    /// Returns a new column vector containing the parameters.
    /// </summary>
    /// <returns>A <see cref="Vector"/> value.</returns>
    public Vector ToVector()
    {
      // ToArray already returns a new array, so the vector can take it without a second copy.
      return Vector.Create(ToArray(), true);
    }

    void ICollection<double>.Add(double item)
    {
      throw new NotSupportedException();
    }

    void ICollection<double>.Clear()
    {
      throw new NotSupportedException();
    }

    bool ICollection<double>.Contains(double item)
    {
      // Uses Equals, so a NaN item matches a NaN parameter, unlike the == operator.
      return System.Array.IndexOf<double>(this.parameters, item) >= 0;
    }

    /// <summary>
    /// No argument checks here; Array.Copy itself throws for a null array, negative index or too
    /// little space.
    /// </summary>
    void ICollection<double>.CopyTo(double[] array, int arrayIndex)
    {
      Array.Copy(parameters, 0, array, arrayIndex, parameters.Length);
    }

    /// <summary>
    /// Reports writable because values can be set through the indexer, even though Add, Clear and
    /// Remove always throw since the count is fixed.
    /// </summary>
    bool ICollection<double>.IsReadOnly
    {
      get { return false; }
    }

    bool ICollection<double>.Remove(double item)
    {
      throw new NotSupportedException();
    }

    System.Collections.Generic.IEnumerator<double> System.Collections.Generic.IEnumerable<double>.GetEnumerator()
    {
      System.Collections.Generic.IEnumerable<double> x = parameters;
      return x.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return parameters.GetEnumerator();
    }

    internal class DebugView
    {
      private ParameterCollection collection;
      public DebugView(ParameterCollection collection)
      {
        this.collection = collection;
      }

      [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
      public double[] Items
      {
        // Exposes the live array; edits made in the debugger bypass owner notifications.
        get { return collection.parameters; }
      }
    }
  }
}
