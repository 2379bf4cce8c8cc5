using System;
using System.Collections;
using System.Collections.Generic;


namespace Extreme.Mathematics.Algorithms
{
    /// <summary>
    /// Represents a collection of convergence tests that can be used to determine
    /// whether a numeric iterative algorithm has converged to a solution.
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(ConvergenceTestCollectionProxy))]
    [System.Diagnostics.DebuggerDisplay("Count={Count}")]
    public sealed class ConvergenceTestCollection : ConvergenceTest, ICollection<ConvergenceTest>, ICollection
    {

        /// <summary>
        /// Defaults to All when the parameterless constructor is used, since that is the enum's
        /// zero value only if All is declared first; the params constructor sets Any explicitly.
        /// </summary>
        private ConvergenceTestQuantifier quantifier;
        /// <summary>
        /// Tests are evaluated in list order, which decides which test's status and error are
        /// reported.
        /// </summary>
        private List<ConvergenceTest> list = new List<ConvergenceTest>(4);


        #region Constructors

        /// <summary>
        /// Creates a new collection instance.
        /// </summary>
        public ConvergenceTestCollection()
        {
        }

        /// <summary>
        /// Creates a new instance containing the specified tests.
        /// </summary>
        /// <param name="tests">The convergence tests to be contained in the
        /// collection object.</param>
        /// <param name="quantifier">The logical quantifier is applied to the input
        /// tests when evaluating convergence.</param>
        public ConvergenceTestCollection(ConvergenceTestQuantifier quantifier, params ConvergenceTest[] tests)
        {
            if (tests == null) ThrowException.ArgumentNull("tests");
            this.quantifier = quantifier;
            // AddRange keeps duplicates and null entries from the array, unlike Add, which skips
            // an item already present.
            list.AddRange(tests);
        }

        /// <summary>
        /// Creates a new instance containing the specified tests.
        /// </summary>
        /// <param name="tests">The convergence tests to be contained in the collection
        /// object.</param>
        public ConvergenceTestCollection(params ConvergenceTest[] tests)
            : this(ConvergenceTestQuantifier.Any, tests)
        {
        }

        #endregion

        #region Collection member implementations

        /// <summary>
        /// Adds a specified <see cref="ConvergenceTest"/> object to the collection.
        /// </summary>
        /// <param name="item">The object to be added to the collection.</param>
        public void Add(ConvergenceTest item)
        {
            // Adding a test that is already in the collection does nothing, so each test is
            // evaluated at most once per check.
            if (!list.Contains(item)) list.Add(item);
        }

        /// <summary>
        /// Returns the number of <see cref="ConvergenceTest"/> objects contained in the collection.
        /// </summary>
        public int Count
        {
            get { return list.Count; }
        }


        /// <summary>
        /// Gets or sets the logical quantifier used in determining convergence.
        /// </summary>
        public ConvergenceTestQuantifier Quantifier
        {
            get { return quantifier; }
            set { quantifier = value; }
        }

        /// <summary>
        /// Returns an enumerator used for iterating through the <see cref="ConvergenceTest"/>
        /// objects contained the collection.
        /// </summary>
        /// <returns>An enumerator instance.</returns>
        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        /// <summary>
        /// Tests the current state of the iterative algorithm for convergence by evaluating
        /// the member test objects per the requested logical quantifier.
        /// </summary>
        /// <returns>An <see cref="AlgorithmStatus"/> value that indicates the state of
        /// the algorithm.</returns>
        protected override AlgorithmStatus TestConvergenceCore()
        {
            if (!Active) return AlgorithmStatus.Busy;

            // NaN marks that no member error has been recorded yet; it stays NaN if no active test
            // is evaluated.
            error = Double.NaN;

            switch (quantifier)
            {
                // All converges only when every active test converges; the first active test that
                // does not converge decides the status and error.
                case ConvergenceTestQuantifier.All:
                    foreach (ConvergenceTest test in list)
                    {
                        if (test.Active)
                        {
                            AlgorithmStatus result = test.TestConvergence();
                            if (result != AlgorithmStatus.Converged)
                            {
                                error = test.Error;
                                return result;
                            }
                            else if (Double.IsNaN(error))
                            {
                                // On success the reported error is that of the first active test,
                                // not the largest or the last.
                                error = test.Error;
                            }
                        }
                    }
                    // With no active members, or an empty list, All reports Converged.
                    return AlgorithmStatus.Converged;

                // Any returns as soon as one active test converges; otherwise it reports the first
                // non-Busy status found, or Busy if every active test is Busy or the list is
                // empty.
                case ConvergenceTestQuantifier.Any:
                    bool first = true;
                    AlgorithmStatus ret = AlgorithmStatus.Busy;
                    foreach (ConvergenceTest test in list)
                    {
                        if (test.Active)
                        {
                            AlgorithmStatus result = test.TestConvergence();
                            if (result == AlgorithmStatus.Converged)
                            {
                                error = test.Error;
                                return result;
                            }
                            else if (first && result != AlgorithmStatus.Busy)
                            {
                                ret = result;
                                error = test.Error;
                                first = false;
                            }
                        }
                    }
                    return ret;

                // An unrecognised quantifier value never converges.
                default:
                    return AlgorithmStatus.Busy;

            }
        }

        #region ICollection Members

        /// <summary>
        /// No bounds or null checks here; an array too small fails inside Array.SetValue.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < list.Count; i++)
            {
                array.SetValue(list[i], index + i);
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            // The inner list serves as the lock object, so locking on it and on SyncRoot is the
            // same lock.
            get { return list; }
        }

        #endregion

        #endregion

        #region ICollection<ConvergenceTest> Members

        /// <summary>
        /// Copies the <see cref="ConvergenceTest"/> instances contained in the collection
        /// to the specified array.
        /// </summary>
        /// <param name="array">The one-dimensional array to which the contents of the
        /// collection should be copied.</param>
        /// <param name="arrayIndex">The zero-based offset in the destination array at which
        /// the copied values will start.</param>
        public void CopyTo(ConvergenceTest[] array, int arrayIndex)
        {
            if (array == null) ThrowException.ArgumentNull("array");
            // An index equal to the array length is rejected even when the collection is empty.
            if (arrayIndex < 0 || arrayIndex >= array.Length)
                ThrowException.ArgumentOutOfRange("arrayIndex");
            if (arrayIndex + list.Count > array.Length)
                throw new System.ArgumentException();
            for (int i = 0; i < list.Count; i++)
            {
                array[arrayIndex + i] = list[i];
            }
        }

        /// <summary>
        /// Removes all items from the collection object.
        /// </summary>
        public void Clear()
        {
            list.Clear();
        }

        /// <summary>
        /// Returns a value indicating whether the collection contains a specified
        /// <see cref="ConvergenceTest"/> object.
        /// </summary>
        /// <param name="item">The object to locate in the collection.</param>
        /// <returns>True if the object is found in the collection; otherwise false.</returns>
        public bool Contains(ConvergenceTest item)
        {
            return list.Contains(item);
        }

        /// <summary>
        /// Returns false.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the specified <see cref="ConvergenceTest"/> instance from the collection.
        /// </summary>
        /// <param name="item">The convergence test object to be removed.</param>
        /// <returns>True if the object was removed from the collection; otherwise false.</returns>
        public bool Remove(ConvergenceTest item)
        {
            // The Contains check is redundant with List.Remove's return value but gives the same
            // result.
            if (Contains(item))
            {
                list.Remove(item);
                return true;
            }
            else
            {
                return false;
            }
        }

        IEnumerator<ConvergenceTest> IEnumerable<ConvergenceTest>.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region Proxy for debugging purposes

        /// <summary>
        /// Shown in the debugger in place of the collection, exposing the quantifier and the member
        /// tests flattened at root level.
        /// </summary>
        private class ConvergenceTestCollectionProxy
        {
            private ConvergenceTestCollection collection;

            public ConvergenceTestCollectionProxy(ConvergenceTestCollection collection)
            {
                this.collection = collection;
            }

            public bool Active
            {
                get { return collection.Active; }
            }

            public ConvergenceTestQuantifier Quantifier
            {
                get { return collection.quantifier; }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.RootHidden)]
            public List<ConvergenceTest> Items
            {
                get { return collection.list; }
            }

        }

        #endregion


    }
}
