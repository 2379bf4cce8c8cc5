using System;
using System.Collections;
using System.Collections.Generic;

namespace Extreme.Statistics.Random
{
  /// <summary>
  /// Provides functionality for shuffling an array.
  /// </summary>
  public static class Shuffler
  {
    /// <summary>
    /// Shuffles an array.
    /// </summary>
    /// <param name="list">The list to shuffle.</param>
    /// <param name="random">The random number generator to use.</param>
    public static void Shuffle(IList list, System.Random random)
    {
      if (object.ReferenceEquals(list, null))
      {
        throw new ArgumentNullException("list");
      }

      if (object.ReferenceEquals(random, null))
      {
        throw new ArgumentNullException("random");
      }

      // Fisher–Yates shuffle: Next(i, n) returns a value in [i, n), so element i is swapped with
      // itself or a later element, never an earlier one. Each permutation is then equally likely
      // if the generator is uniform. An empty or single-element list leaves the loop with nothing
      // to change.
      int n = list.Count;
      for (int i = 0; i < n; i++)
      {
        int j = random.Next(i, n);

        object temp = list[j];
        list[j] = list[i];
        list[i] = temp;
      }
    }

    /// <summary>
    /// Shuffles an array.
    /// </summary>
    /// <param name="list">The list to shuffle.</param>
    public static void Shuffle(IList list)
    {
      if (object.ReferenceEquals(list, null))
      {
        throw new ArgumentNullException("list");
      }

      // A new unseeded generator is created on every call, so two calls made close together may
      // produce the same permutation.
      Shuffler.Shuffle(list, new System.Random());
    }

    /// <summary>
    /// Shuffles an array.
    /// </summary>
    /// <typeparam name="T">The element type of the list.</typeparam>
    /// <param name="list">The list to shuffle.</param>
    /// <param name="random">The random number generator to use.</param>
    public static void Shuffle<T>(IList<T> list, System.Random random)
    {
      if (object.ReferenceEquals(list, null))
      {
        throw new ArgumentNullException("list");
      }

      if (object.ReferenceEquals(random, null))
      {
        throw new ArgumentNullException("random");
      }

      // Same swap-forward loop as the non-generic overload; j never falls below i, so positions
      // before i are final once passed.
      int n = list.Count;
      for (int i = 0; i < n; i++)
      {
        int j = random.Next(i, n);

        T temp = list[j];
        list[j] = list[i];
        list[i] = temp;
      }
    }

    /// <summary>
    /// Shuffles an array.
    /// </summary>
    /// <typeparam name="T">The element type of the list.</typeparam>
    /// <param name="list">The list to shuffle.</param>
    public static void Shuffle<T>(IList<T> list)
    {
      if (object.ReferenceEquals(list, null))
      {
        throw new ArgumentNullException("list");
      }

      // As with the non-generic overload, the fresh generator makes the result not reproducible;
      // pass a seeded Random when repeatability matters.
      Shuffler.Shuffle<T>(list, new System.Random());
    }
  }
}
