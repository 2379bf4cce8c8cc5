/*
 * Wraps one value as a sequence that yields exactly that value once. An implicit conversion lets a
 * bare value be passed where this wrapper is expected.
 */
namespace Extreme {
  using System.Collections;
  using System.Collections.Generic;

  /// <summary>
  /// Provides an enumerable wrapper around a single element.
  /// </summary>
  internal struct LeftListElement<A> : IEnumerable<A>, IEnumerable {
    private readonly A leftElement;

    public LeftListElement(A left) {
      leftElement = left;
    }

    public static implicit operator LeftListElement<A>(A first) {
      return new LeftListElement<A>(first);
    }

    #region IEnumerable<A> Members

    public IEnumerator<A> GetEnumerator() {
      A current;

      current = this.leftElement;
      yield return current;
    }

    /// <summary>
    /// Non-generic callers get the same single-item iterator.
    /// </summary>
    IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    #endregion
  }
}
