using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Generates a Halton quasirandom sequence.
    /// </summary>
    public sealed class HaltonSequence : RandomSequence
    {
        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="HaltonSequence"/> instance, copying the
        /// supplied vector to be used as the first number in the sequence.
        /// </summary>
        /// <param name="sequence">The first sequence number.</param>
        /// <param name="capacity">The length of the sequence.</param>
        public HaltonSequence(DenseVector sequence, int capacity)
            : base(sequence, capacity)
        {
            Reset();
        }

        /// <summary>
        /// Initializes a new <see cref="HaltonSequence"/> instance with the
        /// given dimension and capacity.
        /// </summary>
        /// <param name="dimension">The dimension of the vectors in the sequence.</param>
        /// <param name="capacity">The length of the sequence.</param>
        /// <param name="returnNewInstance">Determines whether to return a new
        /// vector each time <see cref="RandomSequence.MoveNext"/> is called.</param>
        public HaltonSequence(int dimension, int capacity, bool returnNewInstance)
            : base(dimension, capacity, returnNewInstance)
        {
        }
        #endregion

        #region RandomSequence methods

        /// <summary>
        /// Reciprocals of the first forty primes, one base per dimension, which is why dimensions
        /// are limited to forty.
        /// </summary>
        private static double[] base_1 = new double[]
           { 1.0 / 2.0,
                 1.0 / 3.0,
                 1.0 / 5.0,
                 1.0 / 7.0,
                 1.0 / 11.0,
                 1.0 / 13.0,
                 1.0 / 17.0,
                 1.0 / 19.0,
                 1.0 / 23.0,
                 1.0 / 29.0,
                 1.0 / 31.0,
                 1.0 / 37.0,
                 1.0 / 41.0,
                 1.0 / 43.0,
                 1.0 / 47.0,
                 1.0 / 53.0,
                 1.0 / 59.0,
                 1.0 / 61.0,
                 1.0 / 67.0,
                 1.0 / 71.0,
                 1.0 / 73.0,
                 1.0 / 79.0,
                 1.0 / 83.0,
                 1.0 / 89.0,
                 1.0 / 97.0,
                 1.0 / 101.0,
                 1.0 / 103.0,
                 1.0 / 107.0,
                 1.0 / 109.0,
                 1.0 / 113.0,
                 1.0 / 127.0,
                 1.0 / 131.0,
                 1.0 / 137.0,
                 1.0 / 139.0,
                 1.0 / 149.0,
                 1.0 / 151.0,
                 1.0 / 157.0,
                 1.0 / 163.0,
                 1.0 / 167.0,
                 1.0 / 173.0
           };

        /// <summary>
        /// Performs initialization.
        /// </summary>
        protected override void Initialize()
        {
            // The first vector is the first radical inverse in each prime base, e.g. 1/2, 1/3,
            // 1/5.
            for (int max = Dimension, i = 0; i < max; ++i)
                Sequence[i] = base_1[i];
        }

        /// <summary>
        /// Instructs the sequence to generate the next random vector.
        /// </summary>
        protected override void CreateNextVector()
        {
            double u, t, tmp;

            for (int max = Dimension, i = 0; i < max; ++i)
            {
                u = base_1[i];
                // Distance left below one, slightly short of one so rounding cannot push a
                // coordinate to one.
                t = 0.999999999999999 - Sequence[i];
                tmp = 1.0;
                // Finds the digit position where adding one carries no further, as in incrementing
                // a reversed base-p number.
                while (t < u)
                {
                    tmp = u;
                    u *= base_1[i];
                }
                // Adds the next digit and subtracts the carried-over digits in one step.
                Sequence[i] += (u + (tmp - 1));
            }

        }
        #endregion
    }
}
