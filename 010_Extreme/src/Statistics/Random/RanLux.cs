using System;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Generates random numbers using the RANLUX random number generator.
    /// </summary>
    /// <remarks>
    /// 
    /// <para>The generator uses a subtract-with-borrow scheme on 48-bit words
    /// and discards numbers according to the luxury level.</para>
    /// 
    /// </remarks>
    /// <example>
    /// <code>
    /// using System;
    /// using Extreme.Statistics;
    /// using Extreme.Statistics.Distributions;
    /// using Extreme.Statistics.Random;
    /// 
    /// class RanluxExample
    /// {
    ///    static void Main()
    ///    {
    ///        NormalDistribution n1 = new NormalDistribution(-5, 0.1);
    ///        NormalDistribution n2 = new NormalDistribution(5, 0.2);
    /// 
    ///        RanLux ranGen = new RanLux(12345);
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
    public class RanLux : ExtendedRandom
    {
        private const int Bits = 12;

        private const int DefaultSeed = 314159265;

        // The RANLUX generator algorithm employs a subtractive scheme with borrow.
        private const long Modulus = 1L << 48;
        /// <summary>
        /// Masks results to 48 bits after the modulus is added to a negative difference.
        /// </summary>
        private const long Mask48 = Modulus - 1;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RanLux"/> class,
        /// based on a supplied seed and luxury level.
        /// </summary>
        /// <param name="seed">The seed for the random number generator.</param>
        /// <param name="luxuryLevel">The luxury level.</param>
        public RanLux(int seed, RanLuxLuxuryLevel luxuryLevel)
        {
            Initialize(seed);

            // A zero level falls back to the highest level; the stored value is the level minus
            // twelve.
            if (luxuryLevel == 0)
                luxuryLevel = RanLuxLuxuryLevel.Highest;

            m_N1 = (int)luxuryLevel - Bits;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RanLux"/> class,
        /// based on a supplied luxury level and a default seed.
        /// </summary>
        /// <param name="luxuryLevel">The luxury level.</param>
        public RanLux(RanLuxLuxuryLevel luxuryLevel)
            : this(DefaultSeed, luxuryLevel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RanLux"/> class,
        /// based on a default luxury level and a seed based on the current time.
        /// </summary>
        public RanLux()
            : this(Environment.TickCount, RanLuxLuxuryLevel.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RanLux"/> class,
        /// based on a supplied seed and a default luxury level.
        /// </summary>
        /// <param name="seed">The seed for the random number generator.</param>
        public RanLux(int seed)
            : this(seed, RanLuxLuxuryLevel.Default)
        {
        }
        #endregion

        #region Restarting methods

        private void Initialize(int initialSeed)
        {
            m_InitialSeed = initialSeed;

            // Fill the initial state from the seed.
            int seedValue = initialSeed;
            int i, k;
            // Each of twelve 48-bit words is built from two 24-bit halves of a combined-multiplier
            // integer stream.
            for (i = 0; i < Bits; ++i)
            {
                k = seedValue / 53668;
                seedValue = 40014 * (seedValue - k * 53668) - k * 12211;
                if (seedValue < 0) seedValue += 2147483563;

                k = seedValue / 53668;
                v[i] = seedValue % 16777216;
                seedValue = 40014 * (seedValue - k * 53668) - k * 12211;
                if (seedValue < 0)
                    seedValue += 2147483563;
                v[i] += (seedValue % 16777216) * 16777216L;
            }

            m_Ndx = Bits - 1;
            m_N = 4;
            m_Carry = 0;
            // A last word of zero would start the carry chain at zero, so the carry begins at one.
            if (v[Bits - 1] == 0)
                m_Carry = 1;

            m_SkipCount = 0;
        }

        private long NextLong()
        {
            long diff;

            ++m_SkipCount;
            // After every twelve returned numbers, a batch is generated and discarded according to
            // the luxury level.
            if (m_SkipCount == Bits)
            {
                // Waste some random numbers.
                m_SkipCount = 0;
                int i = 0;

                // First realigns m_N to zero so the unrolled loop below can use fixed lags.
                while (m_N > 0)
                {
                    diff = v[m_N] - v[m_Ndx] - m_Carry;
                    // The sign bit of the 64-bit difference becomes the borrow for the next step.
                    m_Carry = (int)((ulong)diff >> 63);
                    v[m_Ndx] = (diff + Modulus) & Mask48;
                    --m_N;
                    m_Ndx = (m_Ndx + Bits - 1) % Bits;
                    ++i;
                }
                // The unrolled block advances twelve steps at once with the index pair fixed, then
                // single steps finish the batch.
                for (; i < m_N1 - Bits; i += Bits)
                {
                    diff = v[0] - v[7] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[7] = (diff + Modulus) & Mask48;

                    diff = v[11] - v[6] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[6] = (diff + Modulus) & Mask48;

                    diff = v[10] - v[5] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[5] = (diff + Modulus) & Mask48;

                    diff = v[9] - v[4] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[4] = (diff + Modulus) & Mask48;

                    diff = v[8] - v[3] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[3] = (diff + Modulus) & Mask48;

                    diff = v[7] - v[2] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[2] = (diff + Modulus) & Mask48;

                    diff = v[6] - v[1] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[1] = (diff + Modulus) & Mask48;

                    diff = v[5] - v[0] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[0] = (diff + Modulus) & Mask48;

                    diff = v[4] - v[11] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[11] = (diff + Modulus) & Mask48;

                    diff = v[3] - v[10] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[10] = (diff + Modulus) & Mask48;

                    diff = v[2] - v[9] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[9] = (diff + Modulus) & Mask48;

                    diff = v[1] - v[8] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[8] = (diff + Modulus) & Mask48;
                }
                for (; i < m_N1; ++i)
                {
                    diff = v[m_N] - v[m_Ndx] - m_Carry;
                    m_Carry = (int)((ulong)diff >> 63);
                    v[m_Ndx] = (diff + Modulus) & Mask48;
                    m_N = (m_N + Bits - 1) % Bits;
                    m_Ndx = (m_Ndx + Bits - 1) % Bits;
                }
            }

            // Subtract with borrow modulo 2^48; the sign bit of the difference is the new carry.
            diff = v[m_N] - v[m_Ndx] - m_Carry;
            m_Carry = (int)((ulong)diff >> 63);
            long y = (diff + Modulus) & Mask48;
            v[m_Ndx] = y;
            m_N = (m_N + Bits - 1) % Bits;
            m_Ndx = (m_Ndx + Bits - 1) % Bits;
            return y;
        }
        #endregion

        #region RandomWordGenerator Members

        private long[] v = new long[Bits];
        private int m_Ndx, m_N, m_N1, m_Carry, m_SkipCount;
        private int m_InitialSeed;

        /// <summary>
        /// Computes the next double, using the full 48-bit resolution
        /// of the underlying random generator.
        /// </summary>
        /// <returns>A uniformly distributed random value in the range [0, 1).</returns>
        protected override double Sample()
        {
            // Multiplies by two to the minus 48, giving a value in [0, 1) at full word resolution.
            return NextLong() * 3.5527136788005009E-15;
        }

        /// <summary>
        /// Computes the next number.
        /// </summary>
        /// <returns>The next number.</returns>
        public override int Next()
        {
            // Guaranteed to be positive.
            return (int)(NextLong() & int.MaxValue);
        }

        /// <summary>
        /// Restarts the generator. Use this method when the same random
        /// number sequence should be rendered again, i.e. to make
        /// the random number stream reproducible.
        /// </summary>
        public override void Restart()
        {
            Initialize(m_InitialSeed);
        }

        /// <summary>
        /// Restarts the generator with the supplied seed. Use this method
        /// when the same random number sequence should be rendered again, i.e.
        /// to make the random number stream reproducible.
        /// </summary>
        public override void Restart(int seed)
        {
            Initialize(seed);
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
            if (ReferenceEquals(buffer, null))
                throw new ArgumentNullException("buffer");

            int i = 0;
            // Six bytes come from each 48-bit word, most significant first, with a partial word at
            // the end.
            for (; i < buffer.Length - 5; )
            {
                long x = NextLong();
                buffer[i++] = (Byte)((x >> 40) & 0xff);
                buffer[i++] = (Byte)((x >> 32) & 0xff);
                buffer[i++] = (Byte)((x >> 24) & 0xff);
                buffer[i++] = (Byte)((x >> 16) & 0xff);
                buffer[i++] = (Byte)((x >> 8) & 0xff);
                buffer[i++] = (Byte)((x) & 0xff);
            }

            if (i == buffer.Length)
                return;

            long y = NextLong();

            buffer[i++] = (Byte)((y >> 40) & 0xff);
            if (i == buffer.Length) return;
            buffer[i++] = (Byte)((y >> 32) & 0xff);
            if (i == buffer.Length) return;
            buffer[i++] = (Byte)((y >> 24) & 0xff);
            if (i == buffer.Length) return;
            buffer[i++] = (Byte)((y >> 16) & 0xff);
            if (i == buffer.Length) return;
            buffer[i++] = (Byte)((y >> 8) & 0xff);
            if (i == buffer.Length) return;
            buffer[i++] = (Byte)((y) & 0xff);
        }

        /// <summary>
        /// Gets the luxury level.
        /// </summary>
        /// <value>The luxury level.</value>
        public RanLuxLuxuryLevel LuxuryLevel
        {
            get
            {
                // Reverses the level minus twelve stored in the constructor.
                return (RanLuxLuxuryLevel)m_N1 + Bits;
            }
        }
        #endregion
    }
}
