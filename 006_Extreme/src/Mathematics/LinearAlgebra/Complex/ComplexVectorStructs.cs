/*
 * Walks two sequences of complex vectors side by side. ComplexVectorCollectionPair takes one
 * enumerator from each collection when constructed, and its enumerator advances both together and
 * pairs their current items as a ComplexVectorPair.
 */
using System.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Complex {
    internal struct ComplexVectorPair {
        private ComplexVector vector1;
        private ComplexVector vector2;

        public ComplexVector Vector1 {
            get { return this.vector1; }
        }

        public ComplexVector Vector2 {
            get { return this.vector2; }
        }

        internal ComplexVectorPair(ComplexVector vector1, ComplexVector vector2) {
            this.vector1 = vector1;
            this.vector2 = vector2;
        }
    }

    internal struct ComplexVectorCollectionPair: IEnumerable {
        private IEnumerator enumerator1;
        private IEnumerator enumerator2;

        /// <summary>
        /// Each enumerator returned by GetEnumerator shares these two enumerators, so progress made
        /// through one is seen by the next.
        /// </summary>
        public ComplexVectorCollectionPair(IEnumerable collection1, IEnumerable collection2) {
            this.enumerator1 = collection1.GetEnumerator();
            this.enumerator2 = collection2.GetEnumerator();
        }

        public struct ComplexVectorCollectionPairEnumerator : IEnumerator {
            private IEnumerator enumerator1;
            private IEnumerator enumerator2;

            internal ComplexVectorCollectionPairEnumerator(IEnumerator enumerator1, IEnumerator enumerator2) {
                this.enumerator1 = enumerator1;
                this.enumerator2 = enumerator2;
            }

            public void Reset() {
                this.enumerator1.Reset();
                this.enumerator2.Reset();
            }

            /// <summary>
            /// Stops at the shorter sequence. With lengths 3 and 2, the third call advances the
            /// first enumerator to its third item, and then the second returns false, so two pairs
            /// are yielded.
            /// </summary>
            public bool MoveNext() {
                if (!enumerator1.MoveNext()) {
                    return false;
                }
                return enumerator2.MoveNext();
            }

            object IEnumerator.Current {
                get { return Current; }
            }

            public ComplexVectorPair Current {
                get {
                    // The casts throw InvalidCastException if either current item is not a
                    // ComplexVector.
                    return new ComplexVectorPair((ComplexVector)enumerator1.Current, (ComplexVector)enumerator2.Current);
                }
            }
        }

        public IEnumerator GetEnumerator() {
            return new ComplexVectorCollectionPairEnumerator(enumerator1, enumerator2);
        }
    }
}
