namespace Extreme {
    using System.Collections.Generic;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;

    internal class VectorPool<A> {
        /// <summary>
        /// One shared pool exists per element type A.
        /// </summary>
        private static readonly VectorPool<A> vectorPool = new VectorPool<A>();

        /// <summary>
        /// This sets only the list's initial capacity. ReturnAVector does not cap the list, so the
        /// pool can grow past it.
        /// </summary>
        private const int maximumSize = 100;

        private object lockObject;
        private List<DenseVector<A>> list;

        private VectorPool() {
            this.lockObject = new object();
            this.list = new List<DenseVector<A>>(maximumSize);
        }

        public static DenseVector<A> GetVector(int dimension) {
            return vectorPool.GetAVector(dimension);
        }

        public static void ReturnVector(DenseVector<A> vector) {
            vectorPool.ReturnAVector(vector);
        }

        private DenseVector<A> GetAVector(int dimension) {
            DenseVector<A> returnVector = null;

            // Temporarily lock the pool to determine if anything is available:
            lock (lockObject) {
                int lastIndex = list.Count - 1;

                // Find a vector with sufficient length:
                for (int i = lastIndex; i >= 0; i--) {
                    DenseVector<A> vector = list[i];

                    if (vector.Length >= dimension) {
                        returnVector = vector;

                        // Moving the last entry into the vacated slot lets removal happen at the
                        // end in constant time. The order of the remaining entries changes as a
                        // result.
                        if (i < lastIndex)
                            list[i] = list[lastIndex];

                        // Remove the vector from the list (either the last element
                        // after a swap, or the last element right away):
                        list.RemoveAt(lastIndex);
                        break;
                    }
                }
            }

            // Create a vector if the pool doesn't contain anything suitable:
            if (returnVector == null)
                returnVector = Vector.Create<A>(dimension);

            return returnVector;
        }

        private void ReturnAVector(DenseVector<A> vector) {
            lock (lockObject) {
                // Add the vector to the list:
                list.Add(vector);
            }
        }
    }
}
