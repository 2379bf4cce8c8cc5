using System;
using System.Collections.Generic;
using System.Collections;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Provides a random enumerator, which enables enumeration of
    /// another collection in random order.
    /// </summary>
    public class RandomEnumerator : IEnumerator
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomEnumerator"/> class.
        /// </summary>
        /// <param name="list">The collection to enumerate.</param>
        /// <param name="random">The random number generator to use.</param>
        public RandomEnumerator(IList list, System.Random random)
        {
            if (ReferenceEquals(list, null))
                throw new ArgumentNullException("list");
            if (ReferenceEquals(random, null))
                throw new ArgumentNullException("random");

            // The items are copied so shuffling never reorders the caller's list.
            m_cache = new List<object>(list.Count);
            foreach (object obj in list)
                m_cache.Add(obj);

            m_Count = m_cache.Count;
            m_Random = random;
            Reset();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomEnumerator"/> class.
        /// </summary>
        /// <param name="list">The collection to enumerate.</param>
        public RandomEnumerator(IList list)
            : this(list, new System.Random())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomEnumerator"/> class.
        /// </summary>
        /// <param name="list">The collection to enumerate.</param>
        /// <param name="seed">The seed of the random number generator.</param>
        public RandomEnumerator(IList list, int seed)
            : this(list, new System.Random(seed))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomEnumerator"/> class.
        /// </summary>
        /// <param name="list">The collection to enumerate.</param>
        /// <param name="random">The random number generator to use.</param>
        public RandomEnumerator(IEnumerable list, System.Random random)
        {
            if (ReferenceEquals(list, null))
                throw new ArgumentNullException("list");
            if (ReferenceEquals(random, null))
                throw new ArgumentNullException("random");

            ICollection coll = list as ICollection;

            if (!ReferenceEquals(coll, null))
            {
                m_cache = new List<object>(coll.Count);
                foreach (object obj in coll)
                    m_cache.Add(obj);
                m_Count = m_cache.Count;
            }
            else
            {
                // A plain sequence is counted as it is read since its size is unknown in advance.
                m_cache = new List<object>(10);
                foreach (object obj in list)
                {
                    m_cache.Add(obj);
                    ++m_Count;
                }
            }

            m_Random = random;
            Reset();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomEnumerator"/> class.
        /// </summary>
        /// <param name="list">The collection to enumerate.</param>
        public RandomEnumerator(IEnumerable list)
            : this(list, new System.Random())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomEnumerator"/> class.
        /// </summary>
        /// <param name="list">The collection to enumerate.</param>
        /// <param name="seed">The seed of the random number generator.</param>
        public RandomEnumerator(IEnumerable list, int seed)
            : this(list, new System.Random(seed))
        {
        }
        #endregion

        #region Public members

        /// <summary>
        /// Resets the enumerator, after it has enumerated the collection.
        /// </summary>
        public void Reset()
        {
            // Each reset reshuffles the cached copy, so a new enumeration gives a new order.
            Shuffler.Shuffle(m_cache, m_Random);
            m_Current = -1;
        }

        /// <summary>
        /// Gets the enumeration object at the current index.
        /// </summary>
        public object Current
        {
            get
            {
                // Index errors are turned into the standard enumerator states: before start or
                // after end.
                try
                {
                    return m_cache[m_Current];
                }
                catch (ArgumentOutOfRangeException)
                {
                    if (m_Current < 0)
                        throw new InvalidOperationException(Resources.CollectionEnumNotStartedException);
                    else
                        throw new InvalidOperationException(Resources.CollectionEnumEndedException);
                }
            }
        }

        /// <summary>
        /// Advances the enumerator to the next element in the collection.
        /// </summary>
        public bool MoveNext()
        {
            ++m_Current;
            // The index is never clamped, so calls past the end keep returning false.
            return m_Current < m_Count;
        }
        #endregion

        #region Private members
        private System.Random m_Random;
        private List<object> m_cache;
        private int m_Current;
        private int m_Count;
        #endregion
    }
}
