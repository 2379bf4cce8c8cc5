using System;
using System.Collections;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Provides a wrapper around another collection enabling enumeration
    /// in a random order.
    /// </summary>
    public class RandomizedCollection : IEnumerable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomizedCollection"/> class
        /// with the specified collection and random number generator.
        /// </summary>
        /// <param name="list">The collection to randomize.</param>
        /// <param name="random">The random number generator.</param>
        public RandomizedCollection(IEnumerable list, System.Random random)
        {
            if (ReferenceEquals(list, null))
                throw new ArgumentNullException("list");
            // Both null checks run before storing so the collection never holds a partial state.
            if (random == null)
                throw new ArgumentNullException("random");
            m_List = list;
            m_Random = random;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomizedCollection"/> class
        /// with the specified collection.
        /// </summary>
        /// <param name="list">The collection to randomize.</param>
        public RandomizedCollection(IEnumerable list)
            : this(list, new System.Random())
        {
        }
        #endregion

        #region Public members

        /// <summary>
        /// Returns an enumeration of the collection in random order.
        /// </summary>
        /// <remarks>
        /// <note>Reenumerating the collection gives a different sequence of random values.</note>
        /// </remarks>
        public IEnumerator GetEnumerator()
        {
            // Lists are enumerated through their index count; other sequences are cached by full
            // enumeration.
            IList list = m_List as IList;
            if (ReferenceEquals(list, null))
                return new RandomEnumerator(m_List, m_Random);
            else
                return new RandomEnumerator(list, m_Random);
        }
        #endregion

        #region Private members
        private IEnumerable m_List;
        private System.Random m_Random;
        #endregion
    }
}
