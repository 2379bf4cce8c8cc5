using System;
using System.Runtime.Serialization;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Generates random numbers using the Mersenne Twister algorithm.
    /// </summary>
    /// <remarks>
    /// 
    /// <para>This generator has a period of 2<sup>19937</sup>-1.</para>
    /// 
    /// </remarks>
    /// <example>
    /// <code>
    /// using System;
    /// using Extreme.Statistics;
    /// using Extreme.Statistics.Distributions;
    /// using Extreme.Statistics.Random;
    /// 
    /// class MersenneTwisterExample
    /// {
    ///    static void Main()
    ///    {
    ///        NormalDistribution n1 = new NormalDistribution(-5, 0.1);
    ///        NormalDistribution n2 = new NormalDistribution(5, 0.2);
    /// 
    ///        MersenneTwister ranGen = new MersenneTwister(12345);
    /// 
    ///        EmpiricalComparandum comparandum = new EmpiricalComparandum();
    ///        for (int i = 0; i  &lt; 9999; ++i)
    ///            comparandum.Add(ranGen.NextDouble() &gt; 0.5 ?
    ///                 n1.Sample(ranGen) : n2.Sample(ranGen));
    ///        
    ///        Console.WriteLine("Received mean: {0} (Actual mean: {1})", comparandum.Mean,
    ///            (n1.Mean + n2.Mean) / 2);
    ///        Console.WriteLine("Received variance: {0} (Actual variance: {1})", comparandum.Variance,
    ///            (n1.Variance + n2.Variance) / 2 + Math.Pow((n2.Mean - n1.Mean) / 2, 2));
    ///    }
    /// }
    /// </code>
    /// </example>
    [Serializable]
    public sealed class MersenneTwister : RandomWordGenerator
    {
        #region Restarting methods

        /// <summary>
        /// Initializes a new instance based on the current time.
        /// </summary>
        public MersenneTwister()
            : this(Environment.TickCount)
        {
        }

        /// <summary>
        /// Initializes a new instance based on the supplied seed.
        /// </summary>
        /// <param name="seed">The seed for the generator.</param>
        public MersenneTwister(int seed)
        {
            // The seed is reinterpreted as unsigned, so negative seeds are valid and distinct.
            Initialize((uint)seed);
        }

        /// <summary>
        /// Initializes a new instance based on the supplied vector of seeds.
        /// </summary>
        /// <param name="seedArray">The seed array for the generator.</param>
        public MersenneTwister(int[] seedArray)
        {
            if (ReferenceEquals(seedArray, null))
                throw new ArgumentNullException("seedArray");

            // Convert seeds to uints.
            uint[] seedVector = new uint[seedArray.Length];
            for (int i = 0; i < seedArray.Length; ++i)
                seedVector[i] = (uint)seedArray[i];

            Initialize(seedVector);
        }

        private void Initialize(uint seed)
        {
            // A single seed is remembered so Restart can repeat the single-seed initialization
            // path.
            this.seeds = new uint[1] { seed };
            this.seededByArray = false;
            mt[0] = seed & 0xffffffff;
            for (mti = 1; mti < N; mti++)
            {
                mt[mti] =
                  (uint)(1812433253 * (mt[mti - 1] ^ (mt[mti - 1] >> 30)) + mti);
            }
        }

        private void Initialize(uint[] seedVector)
        {
            // Array seeding starts from a fixed single-seed state and then mixes the seeds into
            // it.
            Initialize(19650218);

            this.seeds = seedVector;
            this.seededByArray = true;

            uint i = 1;
            uint j = 0;
            // Mixing runs at least N steps so every state word is touched even with few seeds.
            int k = (N > seedVector.Length ? N : seedVector.Length);

            for (; k > 0; --k)
            {
                mt[i] = (mt[i] ^ ((mt[i - 1] ^ (mt[i - 1] >> 30)) * 1664525)) + seedVector[j] + j;
                mt[i] &= 0xffffffff;
                ++i;
                ++j;
                if (i >= N)
                {
                    mt[0] = mt[N - 1];
                    i = 1;
                }
                if (j >= seedVector.Length)
                    j = 0;
            }
            for (k = N - 1; k > 0; --k)
            {
                mt[i] = (mt[i] ^ ((mt[i - 1] ^ (mt[i - 1] >> 30)) * 1566083941U)) - i;
                mt[i] &= 0xffffffff;
                ++i;
                if (i >= N)
                {
                    mt[0] = mt[N - 1];
                    i = 1;
                }
            }

            // Setting only the top bit guarantees a nonzero state whatever the seeds were.
            mt[0] = 0x80000000;
        }

        /// <summary>
        /// Restarts the generator. Use this method when the same random
        /// number sequence should be rendered again, i.e. to make
        /// the random number stream reproducible.
        /// </summary>
        public override void Restart()
        {
            // Restart picks the path matching how the generator was seeded, so a one-element array
            // restarts as an array (a generator stored without the flag keeps the length test).
            if (seeds.Length == 1 && !seededByArray)
                Initialize(seeds[0]);
            else
                Initialize(seeds);
        }

        /// <summary>
        /// Restarts the generator with the supplied seed. Use this method
        /// when the same random number sequence should be rendered again, i.e.
        /// to make the random number stream reproducible.
        /// </summary>
        public override void Restart(int seed)
        {
            Initialize((uint)seed);
        }

        /// <summary>
        /// Restarts the generator with the supplied vector of seeds. Use this method
        /// when the same random number sequence should be rendered again, i.e.
        /// to make the random number stream reproducible.
        /// </summary>
        /// <param name="seedArray">The seed array for the generator.</param>
        public void Restart(int[] seedArray)
        {
            if (ReferenceEquals(seedArray, null))
                throw new ArgumentNullException("seedArray");

            uint[] seedVector = new uint[seedArray.Length];
            for (int i = 0; i < seedArray.Length; ++i)
                seedVector[i] = (uint)seedArray[i];

            Initialize(seedVector);
        }

        #endregion

        #region RandomWordGenerator Members

        private uint[] mag01 = new uint[]
            { 0x0U, MATRIX_A };

        private uint[] mt = new uint[N];

        /// <summary>
        /// N plus one marks a never-seeded state; seeding leaves mti at N so the first call
        /// regenerates the block.
        /// </summary>
        private int mti = N + 1;

        private uint[] seeds;

        [OptionalField]
        private bool seededByArray;

        /// <summary>
        /// Generates the next random word.
        /// </summary>
        protected override void GenerateNextWord()
        {
            uint y;
            int k;

            if (mti >= N) /* generate N words at one time */
            {
                if (mti == N + 1)
                    Initialize(5489U); /* a default initial seed is used */

                // Regenerates all N words in three parts so index k+M wraps without a modulo.
                for (k = 0; k < N - M; ++k)
                {
                    y = (mt[k] & UPPER_MASK) | (mt[k + 1] & LOWER_MASK);
                    mt[k] = mt[k + M] ^ ((y) >> 1) ^ mag01[(int)(y & 0x1U)];
                }
                for (; k < N - 1; ++k)
                {
                    y = (mt[k] & UPPER_MASK) | (mt[k + 1] & LOWER_MASK);
                    mt[k] = mt[k + (M - N)] ^ (y >> 1) ^ mag01[(int)(y & 0x1U)];
                }
                y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
                mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ mag01[(int)(y & 0x1U)];

                mti = 0;
            }

            y = mt[mti++];
            // Tempering spreads state bits so each output word has better distribution in its low
            // bits.
            y ^= (y >> TEMPERING_SHIFT_U);
            y ^= (y << TEMPERING_SHIFT_S) & TEMPERING_MASK_B;
            y ^= (y << TEMPERING_SHIFT_T) & TEMPERING_MASK_C;
            y ^= (y >> TEMPERING_SHIFT_L);

            CurrentValue = (int)y;
        }

        private const int N = 624;
        private const int M = 397;
        private const uint MATRIX_A = 0x9908b0dfU; /* constant vector a */
        private const uint UPPER_MASK = 0x80000000U; /* most significant w-r bits */
        private const uint LOWER_MASK = 0x7fffffffU; /* least significant r bits */

        private const int TEMPERING_SHIFT_U = 11;
        private const int TEMPERING_SHIFT_S = 7;
        private const int TEMPERING_SHIFT_T = 15;
        private const int TEMPERING_SHIFT_L = 18;
        private const uint TEMPERING_MASK_B = 0x9d2c5680U;
        private const uint TEMPERING_MASK_C = 0xefc60000U;

        #endregion
    }
}
