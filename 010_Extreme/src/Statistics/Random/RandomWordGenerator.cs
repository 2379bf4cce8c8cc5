using System;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Serves as the base class for all random number generators that are
    /// based on random words of a certain number of bits (32 in this case).
    /// </summary>
    public abstract class RandomWordGenerator : ExtendedRandom
    {
        #region ExtendedRandom Members

        private int m_CurrentValue;

        /// <summary>
        /// Gets or sets the current word being returned as a random number.
        /// </summary>
        protected int CurrentValue
        {
            get
            {
                return m_CurrentValue;
            }
            set
            {
                m_CurrentValue = value;
            }
        }

        /// <summary>
        /// Generates the next random word.
        /// </summary>
        protected abstract void GenerateNextWord();

        /// <summary>
        /// Computes the next number.
        /// </summary>
        /// <returns>The next number.</returns>
        public override int Next()
        {
            GenerateNextWord();
            // The sign bit is cleared so Next returns a value from zero to int.MaxValue.
            return (int)(m_CurrentValue & 0x7fffffff);
        }


        /// <summary>
        /// Generates random bytes.
        /// </summary>
        /// <param name="buffer">The buffer in which to return the bytes.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="buffer"/> is <see langword="null"/>.
        /// </exception>
        public override void NextBytes(Byte[] buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            int i = 0;
            // Whole words fill four bytes at a time, most significant first; the tail takes the
            // top bytes of one more word.
            for (; i < buffer.Length - 3; )
            {
                GenerateNextWord();
                UInt32 x = (UInt32)m_CurrentValue;
                buffer[i++] = (Byte)((x >> 24) & 0xff);
                buffer[i++] = (Byte)((x >> 16) & 0xff);
                buffer[i++] = (Byte)((x >> 8) & 0xff);
                buffer[i++] = (Byte)((x) & 0xff);
            }

            if (i == buffer.Length)
                return;

            GenerateNextWord();
            UInt32 y = (UInt32)m_CurrentValue;

            buffer[i++] = (Byte)((y >> 24) & 0xff);
            if (i == buffer.Length) return;
            buffer[i++] = (Byte)((y >> 16) & 0xff);
            if (i == buffer.Length) return;
            buffer[i++] = (Byte)((y >> 8) & 0xff);
            if (i == buffer.Length) return;
            buffer[i++] = (Byte)((y) & 0xff);
        }

        /// <summary>
        /// Generates the next number in the sequence scaled to the range [0, 1).
        /// </summary>
        /// <returns>The next number in the sequence, in the range [0, 1).</returns>
        public sealed override double NextDouble()
        {
            return Sample();
        }

        /// <summary>
        /// Computes the next double from the next 32-bit random word.
        /// </summary>
        /// <returns>A uniformly distributed random value in the range [0, 1).</returns>
        protected sealed override double Sample()
        {
            GenerateNextWord();
            UInt32 value = (UInt32)m_CurrentValue;
            // Multiplies by two to the minus 32, so the result is below one and a full word maps
            // to [0, 1).
            return value * 2.3283064365386963e-10;
        }
        #endregion
    }
}
