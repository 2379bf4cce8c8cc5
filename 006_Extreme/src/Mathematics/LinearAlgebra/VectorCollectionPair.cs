/*
 * Pairs up two non-generic enumerable collections so they can be walked in lockstep, yielding a
 * VectorPair that holds the current element of each, cast to Vector. VectorCollectionPair obtains
 * the two enumerators once, in its constructor. Every enumerator it hands out wraps those same two
 * objects, so they share one position. Enumeration ends as soon as either source runs out.
 */
using System.Collections.Generic;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Read-only holder for one element taken from each of the two collections at the same step.
    /// </summary>
    internal struct VectorPair
    {
        private Vector vector1;

        public Vector Vector1
        {
            get
            {
                return this.vector1;
            }
        }

        private Vector vector2;

        public Vector Vector2
        {
            get
            {
                return this.vector2;
            }
        }

        internal VectorPair(Vector vector1, Vector vector2)
        {
            this.vector1 = vector1;
            this.vector2 = vector2;
        }
    }

    internal struct VectorCollectionPair : System.Collections.IEnumerable
    {
        System.Collections.IEnumerator enumerator1;
        System.Collections.IEnumerator enumerator2;

        /// <summary>
        /// Both collections must be non-null, because GetEnumerator is called on each here rather
        /// than when enumeration starts.
        /// </summary>
        public VectorCollectionPair(System.Collections.IEnumerable collection1, System.Collections.IEnumerable collection2)
        {
            this.enumerator1 = collection1.GetEnumerator();
            this.enumerator2 = collection2.GetEnumerator();
        }

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return new VectorCollectionPairEnumerator(this.enumerator1, this.enumerator2);
        }

        #endregion


        public struct VectorCollectionPairEnumerator : System.Collections.IEnumerator
        {
            System.Collections.IEnumerator enumerator1;
            System.Collections.IEnumerator enumerator2;
            internal VectorCollectionPairEnumerator(System.Collections.IEnumerator enumerator1,
                System.Collections.IEnumerator enumerator2)
            {
                this.enumerator1 = enumerator1;
                this.enumerator2 = enumerator2;
            }

            #region IEnumerator Members

            public void Reset()
            {
                this.enumerator1.Reset();
                this.enumerator2.Reset();
            }

            public bool MoveNext()
            {
                // The first source is advanced first, and the second is not touched once the first
                // is exhausted; with lengths 3 and 5, three pairs come out.
                if (!this.enumerator1.MoveNext())
                {
                    return false;
                }
                return this.enumerator2.MoveNext();
            }

            object System.Collections.IEnumerator.Current
            {
                get { return this.Current; }
            }

            public VectorPair Current
            {
                get
                {
                    // An element that is not a Vector throws InvalidCastException here, on access,
                    // rather than during MoveNext.
                    return new VectorPair((Vector)this.enumerator1.Current,
                        (Vector)this.enumerator2.Current);
                }
            }

            #endregion
        }
    }
}
