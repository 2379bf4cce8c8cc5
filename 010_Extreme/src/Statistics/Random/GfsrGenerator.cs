using System;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Generates random integer numbers using the generalized Fibonacci
    /// random number generation scheme.
    /// </summary>
    /// <remarks>
    /// 
    /// <para>This generator uses only bitwise addition modulo 2 of earlier values.</para>
    /// 
    /// </remarks>
    /// <example>
    /// <code>
    /// using System;
    /// using Extreme.Statistics;
    /// using Extreme.Statistics.Distributions;
    /// using Extreme.Statistics.Random;
    /// 
    /// class GfsrGeneratorExample
    /// {
    ///    static void Main()
    ///    {
    ///        NormalDistribution n1 = new NormalDistribution(-5, 0.1);
    ///        NormalDistribution n2 = new NormalDistribution(5, 0.2);
    /// 
    ///        GfsrGenerator ranGen = new GfsrGenerator(12345);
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
    public sealed class GfsrGenerator : RandomWordGenerator
    {
        #region Restarting methods

        /// <summary>
        /// Initializes a new instance based on the current time.
        /// </summary>
        public GfsrGenerator()
            : this(Environment.TickCount)
        {
        }

        /// <summary>
        /// Initializes a new instance based on the supplied seed.
        /// </summary>
        /// <param name="seed">The seed for the generator.</param>
        public GfsrGenerator(int seed)
        {
            Initialize(new int[] { seed });
        }

        /// <summary>
        /// Initializes a new instance based on the supplied vector of seeds.
        /// </summary>
        /// <param name="seedArray">The seed array for the generator.</param>
        public GfsrGenerator(int[] seedArray)
        {
            if (ReferenceEquals(seedArray, null))
                throw new ArgumentNullException("seedArray");

            // The seed array is cloned so later changes by the caller cannot alter a Restart.
            Initialize((int[])seedArray.Clone());
        }

        private void Initialize(int[] seedVector)
        {
            seeds = seedVector;

            // Up to MaxIndex seeds are copied directly; the remaining state is filled from the
            // last of them.
            int start = Math.Min(seedVector.Length, MaxIndex);
            Array.Copy(seedVector, values, start);
            // An empty seed array makes start zero and this index fails.
            int seed = seedVector[start - 1];

            // A zero seed would make the multiplier stream all zero, so a fixed nonzero seed is
            // substituted.
            if (seed == 0)
                seed = 4357;

            uint s = 0xFFFFFFFF;
            uint s2 = 0x80000000;

            for (int i = start; i <= MaxIndex; ++i)
            {
                uint sj = 0;
                uint s1 = s2;
                // Builds each word bit by bit from the top bit of successive 69069 multiplier
                // steps.
                for (int b = 0; b < 32; ++b)
                {
                    seed = (int)(69069 * seed);
                    if ((seed & s2) != 0)
                        sj = sj | s1;
                    s1 = s1 / 2;
                }

                values[i] = (int)sj;
            }

            int p;
            // Forces a diagonal pattern of bits in 32 words spaced three apart so the state words
            // are linearly independent.
            for (int j = 0; j < 32; ++j)
            {
                p = 7 + j * 3;
                values[p] = values[p] & (int)s | (int)s2;
                s = s >> 1;
                s2 = s2 >> 1;
            }

            currentIndex = 32;
        }

        /// <summary>
        /// Restarts the generator. Use this method when the same random
        /// number sequence should be rendered again, i.e. to make
        /// the random number stream reproducible.
        /// </summary>
        public override void Restart()
        {
            Initialize(seeds);
        }

        /// <summary>
        /// Restarts the generator with the supplied seed. Use this method
        /// when the same random number sequence should be rendered again, i.e.
        /// to make the random number stream reproducible.
        /// </summary>
        public override void Restart(int seed)
        {
            Initialize(new int[] { seed });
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

            Initialize((int[])seedArray.Clone());
        }
        #endregion

        #region RandomWordGenerator Members

        /// <summary>
        /// The table length is a power of two so indices wrap with a mask instead of a modulo.
        /// </summary>
        private int[] values = new int[16384];
        private int[] seeds;

        private int currentIndex;

        private const int CorrelationDistance = 471;
        private const int A = 1586;
        private const int B = 6988;
        private const int C = 9689;
        private const int MaxIndex = 16383;

        /// <summary>
        /// Generates the next random word.
        /// </summary>
        protected override void GenerateNextWord()
        {
            // Each new word replaces the oldest slot with the XOR of four earlier words at fixed
            // lags.
            currentIndex = (currentIndex + 1) & MaxIndex;

            CurrentValue = values[currentIndex] =
                values[(currentIndex + MaxIndex + 1 - A) & MaxIndex] ^
                values[(currentIndex + MaxIndex + 1 - B) & MaxIndex] ^
                values[(currentIndex + MaxIndex + 1 - C) & MaxIndex] ^
                values[(currentIndex + MaxIndex + 1 - CorrelationDistance) & MaxIndex];
        }
        #endregion
    }
}
