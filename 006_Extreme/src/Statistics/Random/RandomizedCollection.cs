using System;
using System.Collections;

namespace Extreme.Statistics.Random
{
  /// <summary>
  /// Represents a collection that returns its elements in random order.
  /// </summary>
  public class RandomizedCollection : IEnumerable
  {
    IEnumerable list;
    System.Random random;

    /// <summary>
    /// Initializes a new instance of the <see cref="RandomizedCollection"/> class
    /// containing the elements in the given list in random order.
    /// </summary>
    /// <param name="list">
    /// The list of elements that are assumed to be ordered already.
    /// </param>
    /// <param name="random">
    /// The random number generator used to generate the numbers 
    /// used to shuffle the elements.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// One of the parameters is <c>null</c> (<c>Nothing</c> in Visual Basic)
    /// </exception>
    public RandomizedCollection(IEnumerable list, System.Random random)
    {
      if (list == null) ThrowException.ArgumentNull("list");
      if (random == null) ThrowException.ArgumentNull("random");
      this.list = list;
      this.random = random;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RandomizedCollection"/> class.
    /// </summary>
    /// <param name="list">
    /// The list of elements that are assumed to be ordered already.
    /// </param>
    public RandomizedCollection(IEnumerable list)
      : this(list, new System.Random())
    {
    }

    #region IEnumerable Members

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A <see cref="RandomEnumerator"/> that can be used to iterate over the collection.
    /// </returns>
    /// <seealso cref="RandomEnumerator"/>
    public IEnumerator GetEnumerator()
    {
      // An IList goes to the IList constructor overload; anything else goes through the
      // IEnumerable overload. Each call to GetEnumerator shuffles a fresh copy.
      IList ilist = list as IList;
      if (ilist == null)
      {
        return new RandomEnumerator(list, random);
      }
      else
      {
        return new RandomEnumerator(ilist, random);
      }
    }
    #endregion
  }

  /// <summary>
  /// An enumerator that returns the elements of a container in random order.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The <see cref="RandomizedCollection.GetEnumerator"/> method of a <see cref="RandomizedCollection"/> object
  /// returns a <see cref="RandomEnumerator"/>.
  /// </para>
  /// <para>
  /// Because of the random ordering chosen when the enumerator is constructed, the
  /// enumerator does not register itself the collection it iterates over. It will
  /// not throw an <see cref="InvalidOperationException"/> even if the collection changes
  /// after construction of the enumerator. 
  /// </para>
  /// </remarks>
  public class RandomEnumerator : IEnumerator
  {
    System.Random random;
    ArrayList list;
    int index;
    int maxIndex;

    /// <summary>
    /// Initializes a new instance of the <see cref="RandomEnumerator"/> class.
    /// </summary>
    /// <param name="list">
    /// The list of the elements over which to iterate.
    /// </param>
    /// <param name="random">
    /// A <see cref="System.Random"/> instance that generates random numbers.
    /// </param>
    /// <remarks>
    /// <para>
    /// This constructor creates a copy of the given list. The elements of the
    /// list will be returned in random order.
    /// </para>
    /// </remarks>
    /// <exception cref="ArgumentNullException">
    /// One of the parameters is <c>null</c> (<c>Nothing</c> in Visual Basic).
    /// </exception>
    public RandomEnumerator(IList list, System.Random random)
    {
      if (list == null) ThrowException.ArgumentNull("list");
      if (random == null) ThrowException.ArgumentNull("random");
      // The enumerator copies the list into its own ArrayList, so later changes to the source
      // collection are not seen.
      this.list = new ArrayList(list);
      maxIndex = this.list.Count;
      this.random = random;
      Reset();
    }

    /// <summary>
    /// Initializes a new <see cref="RandomEnumerator"/> over 
    /// the given list.
    /// </summary>
    /// <param name="list">
    /// The list of the elements over which to iterate.
    /// </param>
    /// <remarks>
    /// <para>
    /// This overload uses a default random generator system. The seed 
    /// is dependent on the current system date and time.
    /// </para>
    /// <para>
    /// This constructor creates a copy of the given list. The elements of the
    /// list will be returned in random order.
    /// </para>
    /// </remarks>
    /// <exception cref="ArgumentNullException">
    /// <c>list</c> is <c>null</c> (<c>Nothing</c> in Visual Basic).
    /// </exception>
    public RandomEnumerator(IList list)
      : this(list, new System.Random())
    {

    }

    /// <summary>
    /// Initializes a new <see cref="RandomEnumerator"/> over 
    /// the given list with a specific seed value.
    /// </summary>
    /// <param name="list">
    /// The list of the elements over which to iterate.
    /// </param>
    /// <param name="seed">
    /// The seed to use for the random number generator.
    /// </param>
    /// <remarks>
    /// <para>
    /// By specifying explicitly the seed used for the random number generator,
    /// you can guarantee that the iteration always
    /// returns the same sequence of values.
    /// </para>
    /// <para>
    /// This constructor creates a copy of the given list. The elements of the
    /// list will be returned in random order.
    /// </para>
    /// </remarks>
    /// <exception cref="ArgumentNullException">
    /// <c>list</c> is <c>null</c> (<c>Nothing</c> in Visual Basic).
    /// </exception>
    public RandomEnumerator(IList list, int seed)
      : this(list, new System.Random(seed))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RandomEnumerator"/> class.
    /// </summary>
    /// <param name="list">
    /// The list of the elements over which to iterate.
    /// </param>
    /// <param name="random">
    /// A <see cref="System.Random"/> instance that generates random numbers.
    /// </param>
    /// <remarks>
    /// <para>
    /// This constructor creates a copy of the given list. The elements of the
    /// list will be returned in random order.
    /// </para>
    /// </remarks>
    /// <exception cref="ArgumentNullException">
    /// One of the parameters is <c>null</c> (<c>Nothing</c> in Visual Basic).
    /// </exception>
    public RandomEnumerator(IEnumerable list, System.Random random)
    {
      if (list == null) ThrowException.ArgumentNull("list");
      if (random == null) ThrowException.ArgumentNull("random");
      // An ICollection is copied in one step; other sequences are enumerated item by item, with
      // maxIndex counting the items.
      ICollection collection = list as ICollection;
      if (collection != null)
      {
        this.list = new ArrayList(collection);
        maxIndex = this.list.Count;
      }
      else
      {
        this.list = new ArrayList(10);
        foreach (object item in list)
        {
          this.list.Add(item);
          maxIndex++;
        }
      }
      this.random = random;
      Reset();
    }

    /// <summary>
    /// Initializes a new <see cref="RandomEnumerator"/> over 
    /// the given list.
    /// </summary>
    /// <param name="list">
    /// The list of the elements over which to iterate.
    /// </param>
    /// <remarks>
    /// <para>
    /// This overload uses a default random generator system. The seed 
    /// is dependent on the current system date and time.
    /// </para>
    /// <para>
    /// This constructor creates a copy of the given list. The elements of the
    /// list will be returned in random order.
    /// </para>
    /// </remarks>
    /// <exception cref="ArgumentNullException">
    /// <c>list</c> is <c>null</c> (<c>Nothing</c> in Visual Basic).
    /// </exception>
    public RandomEnumerator(IEnumerable list)
      : this(list, new System.Random())
    {

    }

    /// <summary>
    /// Initializes a new <see cref="RandomEnumerator"/> over 
    /// the given list with a specific seed value.
    /// </summary>
    /// <param name="list">
    /// The list of the elements over which to iterate.
    /// </param>
    /// <param name="seed">
    /// The seed to use for the random number generator.
    /// </param>
    /// <remarks>
    /// <para>
    /// By specifying explicitly the seed used for the random number generator,
    /// you can guarantee that the iteration always
    /// returns the same sequence of values.
    /// </para>
    /// <para>
    /// This constructor creates a copy of the given list. The elements of the
    /// list will be returned in random order.
    /// </para>
    /// </remarks>
    /// <exception cref="ArgumentNullException">
    /// <c>list</c> is <c>null</c> (<c>Nothing</c> in Visual Basic).
    /// </exception>
    public RandomEnumerator(IEnumerable list, int seed)
      : this(list, new System.Random(seed))
    {
    }

    /// <summary>
    /// Resets the <see cref="RandomEnumerator"/> to its initial state, using a new
    /// random sampling of the collection.
    /// </summary>
    public void Reset()
    {
      // Each Reset reshuffles the copy, so the order changes on every reset, even when the seed is
      // fixed.
      Shuffler.Shuffle(list, random);
      index = -1;
    }
    #region IEnumerator Members
    /// <summary>
    /// Gets the current element in the collection.
    /// </summary>
    /// <value>
    /// The current element in the collection.
    /// </value>
    /// <exception cref="InvalidOperationException">
    /// The enumerator has not been started, or is already past the end of the collection.
    /// </exception>
    public object Current
    {
      get
      {
        try
        {
          // The out-of-range exception from ArrayList is translated. An index below zero means
          // MoveNext has not been called yet; an index past the end means enumeration is finished.
          return list[index];
        }
        catch (ArgumentOutOfRangeException)
        {
          if (index < 0)
          {
            throw Messages.EnumNotStartedException();
          }
          else
          {
            throw Messages.EnumFinishedException();
          }
        }
      }
    }

    /// <summary>
    /// Advances the enumerator to the next element of the <see cref="RandomEnumerator"/>.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the enumerator was successfully advanced to the next element;
    /// <c>false</c> if the enumerator has passed the end of the collection.
    /// </returns>
    public bool MoveNext()
    {
      index++;
      // index keeps increasing past the end, so Current keeps reporting the enumeration as
      // finished.
      return (index < maxIndex);
    }
    #endregion
  }
}
