/*
 * Holds one-based pivot row indices, as recorded by row interchanges, together with a length, and
 * turns them into a Permutation. ToPermutation starts from the identity of that length and applies
 * each recorded interchange in order.
 */
namespace Extreme.Mathematics.LinearAlgebra
{
    public partial struct PivotVector
    {
        #region Private fields

        private readonly int length;
        private readonly int[] pivots;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance with the specified length.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        public PivotVector(int length, int[] pivots)
        {
            this.length = length;
            this.pivots = pivots;
        }
        #endregion

        #region Public methods

        public Permutation ToPermutation()
        {
            Permutation permutation = new Permutation(this.length);
            for (int k = 0; k < this.pivots.Length; k++)
            {
                // Subtracting 1 turns each stored pivot into a zero-based row. The swaps must run
                // in increasing k, because each one acts on the result of the earlier ones. For
                // example, pivots {2, 2} give Swap(0, 1) and then Swap(1, 1), which changes
                // nothing.
                permutation.Swap(k, this.pivots[k] - 1);
            }

            return permutation;
        }
        #endregion

        #region Internal properties

        internal int[] Pivots
        {
            get
            {
                return this.pivots;
            }
        }
        #endregion

        #region Indexers

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        public int this[int index]
        {
            get
            {
                // Returns the pivot zero-based, so a stored 3 comes back as 2.
                return this.pivots[index] - 1;
            }
        }
        #endregion
    }
}
