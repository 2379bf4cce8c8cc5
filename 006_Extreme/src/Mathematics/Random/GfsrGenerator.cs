using System;

namespace Extreme.Mathematics.Random
{
    /// <summary>
    /// Generates pseudo-random integer values that appear to be distributed uniformly 
    /// over the range of an <see cref="Int32"/> using the GFSR method.
    /// </summary>
    /// <remarks>
    /// The GFSR (generalized feedback shift register) method can be customized
    /// to produce different sequences of random numbers. The <see cref="GfsrGenerator"/>
    /// class implements a specific GFSR method that has proved to work well for many
    /// applications.
    /// </remarks>
    [Serializable]
    public sealed class GfsrGenerator : RandomWordGenerator
    {
        /// <summary>
        /// These four lags set up the recurrence x[n] = x[n-j1] ^ x[n-j2] ^ x[n-j3] ^ x[n-j4] over
        /// a circular buffer of 16384 words.
        /// </summary>
        private const int j1 = 471;
        private const int j2 = 1586;
        private const int j3 = 6988;
        private const int j4 = 9689;
        /// <summary>
        /// p is used as the index mask, so the buffer size, 16384, must stay a power of two.
        /// </summary>
        private const int p = 16383;

        private int[] seeds;
        private int[] values = new int[16384];
        private int currentIndex;

        #region Constructors
        /// <summary>
        /// Instantiates a new <see cref="GfsrGenerator"/>.
        /// </summary>
        public GfsrGenerator()
            : this(Environment.TickCount)
        {
        }

        /// <summary>
        /// Instantiates a new <see cref="GfsrGenerator"/> using the specified
        /// seed value.
        /// </summary>
        public GfsrGenerator(int seed)
        {
            Initialize(new int[] { seed });
        }

        private void Initialize(int[] seedArray)
        {
            // The array is kept by reference so that Restart() can replay the same seeds. Callers
            // that pass arrays hand in clones, so later outside changes cannot alter a restart.
            seeds = seedArray;

            // At most 16383 seed words are copied. The remaining words up to index 16383 are
            // filled by the linear congruential loop below.
            int n = System.Math.Min(seedArray.Length, 16383);
            System.Array.Copy(seedArray, values, n);

            // An empty seed array makes this index -1, which throws. A zero seed would keep the
            // multiplicative generator at zero forever, so it is replaced.
            int seed1 = seedArray[n - 1];
            if (seed1 == 0)
                seed1 = 4357;

            uint m1 = unchecked((uint)-1);
            uint m2 = unchecked((uint)int.MinValue);
            for (int j = n; j <= 16383; j++)
            {
                uint k = 0;
                uint intTemp = m2;

                // Each output word is built one bit at a time, from the most significant bit down.
                // Each bit is the top bit of a fresh 69069 * seed step, and the multiplication
                // wraps in unchecked int arithmetic.
                for (int i = 0; i < 32; i++)
                {
                    seed1 = 69069 * seed1;

                    if ((seed1 & m2) != 0)
                        k = k | intTemp;

                    intTemp = intTemp / 2;
                }

                values[j] = unchecked((int)k);
            }

            int l;
            // This forces 32 words, at indexes 7, 10, …, 100, into a triangular bit pattern. Word
            // l gets bit 31 - l set and all higher bits cleared, which keeps the 32 bit columns
            // linearly independent so the feedback recurrence cannot collapse.
            for (l = 0; l < 32; l++)
            {
                int prime = 7 + l * 3;

                values[prime] = values[prime] & unchecked((int) m1) | unchecked((int)m2);
                m1 = m1 >> 1;
                m2 = m2 >> 1;
            }

            // Output starts just after the seeded region, at index 32. The first GenerateNextWord
            // call advances the index before it writes.
            currentIndex = l;
        }		
    
        /// <summary>
        /// Instantiates a new <see cref="GfsrGenerator"/> using the specified 
        /// seed array.
        /// </summary>
        public GfsrGenerator(int[] seedArray)
        {
            Guard.NotNull(seedArray, "seedArray");
            Initialize((int[])seedArray.Clone());
        }
        #endregion

        /// <summary>
        /// Generates the next useful random integer.
        /// </summary>
        protected override void GenerateNextWord()
        {
            // The index is advanced before each write. Adding p + 1 - j and masking gives index -
            // j modulo 16384 without producing a negative number.
            currentIndex = (currentIndex + 1) & p;

            // The new word overwrites the oldest slot, and the same value is stored and returned.
            CurrentValue = values[currentIndex] = values[(currentIndex + (p + 1 - j4)) & p] ^
                values[(currentIndex + (p + 1 - j3)) & p] ^ values[(currentIndex + (p + 1 - j2)) & p] ^
                values[(currentIndex + (p + 1 - j1)) & p];
        }

        /// <summary>
        /// Makes the generator forget its state, start a new sequence
        /// and rewind the sequence enumerators.
        /// </summary>
        public override void Restart()
        {
            Initialize(seeds);
        }

        /// <summary>
        /// Reinitializes the generator with the specified seed and
        /// starts a new sequence.
        /// </summary>
        public override void Restart(int seed)
        {
            Initialize(new int[] { seed });
        }

        /// <summary>
        /// Reinitializes the generator with the specified seed and
        /// starts a new sequence.
        /// </summary>
        public void Restart(int[] seedArray)
        {
            Guard.NotNull(seedArray, "seedArray");
            Initialize((int[])seedArray.Clone());
        }

        
    }
}
