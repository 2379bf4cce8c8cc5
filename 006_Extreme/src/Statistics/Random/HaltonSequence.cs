using System;
using Extreme.Mathematics.LinearAlgebra;


namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Represents a Halton low-discrepancy sequence of points.
    /// </summary>
    public sealed class HaltonSequence : RandomSequence
    {
        private double tolerance;
        /// <summary>
        /// Stores reciprocals of the first 41 primes, one base per dimension plus the next one,
        /// so Dimension may be at most 40 here.
        /// </summary>
        private static double[] prime = new double[] { 1 / 2.0, 1 / 3.0, 1 / 5.0, 1 / 7.0, 
            1 / 11.0, 1 / 13.0, 1 / 17.0, 1 / 19.0, 1 / 23.0, 1 / 29.0, 1 / 31.0, 1 / 37.0, 1 / 41.0, 
            1 / 43.0, 1 / 47.0, 1 / 53.0, 1 / 59.0, 1 / 61.0, 1 / 67.0, 1 / 71.0, 1 / 73.0, 1 / 79.0, 1 / 83.0,
            1 / 89.0, 1 / 97.0 , 1 / 101.0 , 1 / 103.0 , 1 / 107.0 , 1 / 109.0 , 1 / 113.0 , 1 / 127.0 , 
            1 / 131.0 , 1 / 137.0 , 1 / 139.0 , 1 / 149.0 , 1 / 151.0 , 1 / 157.0 , 1 / 163.0 , 
            1 / 167.0 , 1 / 173.0 , 1 / 179.0 };

        /// <summary>
        /// Initializes a new <see cref="HaltonSequence"/> instance.
        /// </summary>
        /// <param name="sequence">A vector container to return sequence data.</param>
        /// <param name="capacity">The number of points in the sequence.</param>
        public HaltonSequence(GeneralVector sequence, int capacity)
            : base(sequence, capacity)
        {
            Reset();
        }

        /// <summary>
        /// Initializes a new <see cref="HaltonSequence"/> instance.
        /// </summary>
        /// <param name="dimension">The dimension of the Halton points.</param>
        /// <param name="capacity">The number of points in the sequence.</param>
        /// <param name="returnNewInstance">True to specify that <see cref="RandomSequence.GetNext"/>
        /// returns a new vector instance; false to indicate that <see cref="RandomSequence.GetNext"/>
        /// returns its internal vector.</param>
        public HaltonSequence(int dimension, int capacity, bool returnNewInstance)
            : base(dimension, capacity, returnNewInstance)
        {
        }


        protected override void Initialize()
        {
            // Indexes prime[Dimension], one past the last base used, so Dimension must be at most
            // 40. The tolerance shrinks as Capacity grows; it bounds how small a digit increment
            // may get before rounding would corrupt the sequence.
            tolerance = 0.9*(1.0 / (Capacity / prime[Dimension]) - 2.2250738585072012e-15);
            double beta = 2.2250738585072015e-14 * (Capacity + 1) * Math.Log10(Capacity);
            // Throws when the accumulated rounding error estimate for Capacity points is too large
            // relative to the tolerance.
            if (beta > 0.09 * (tolerance - 2.2250738585072012e-15))
            {
                ThrowException.InvalidOperation(Resources.GetString("rndNoCapacity"));
            }

            // Generate first vector of the Halton sequence
            for (int r = 0; r < Dimension; r++)
            {
                // The first point is 1/p in each dimension, the radical inverse of index 1.
                Sequence[r] = prime[r];
            }
        }

        /// <summary>
        /// Generates the next Halton vector.
        /// </summary>
        protected override void CreateNextVector()
        {
            for (int r = 0; r < Dimension; r++)
            {
                double b = prime[r];
                // The carry loop finds the smallest power of b that still exceeds the gap to 1,
                // which is a radical-inverse increment done in floating point. For example, with b
                // = 1/2 and 0.5, z = 0.5, the loop stops at 0.25 and gives 0.25.
                double z = 1 - Sequence[r];
                double output = 1.0;
                double oldOutput = b;

                while (z - oldOutput < tolerance)
                {
                    output = oldOutput;
                    oldOutput *= b;
                }

                // This adds the next digit and drops the carried ones, without tracking the
                // integer index.
                Sequence[r] = output + oldOutput - z;
            }
        }

    }
}
