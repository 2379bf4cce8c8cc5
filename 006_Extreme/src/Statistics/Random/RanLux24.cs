using System;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// An extended random number generator that simulates FORTRAN RANLUX.
    /// </summary>
    public class RanLux24 : ExtendedRandom
    {
        /// <summary>
        /// The lag pair (24, 10) of the subtract-with-borrow recurrence; the state array holds
        /// exactly r words of 24 bits each.
        /// </summary>
        const int r = 24;
        const int s = 10;
        int[] x = new int[r];
        int nr = 0;
        int ns = 0;
        int carry = 0;
        int n = 0;
        /// <summary>
        /// Number of extra values discarded after every r outputs; the luxury level maps to it as 2
        /// * level - r.
        /// </summary>
        int p;

        const int defaultSeed = 314159265;
        int seed;
        /// <summary>
        /// Modulus 2^24, so every state word and every output lies in [0, 0xffffff].
        /// </summary>
        const int b = 0x1000000;
        const int b1 = 0xffffff;

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="seed">The seed for the randon number generator.</param>
        public RanLux24(int seed, RanLuxLuxuryLevel luxuryLevel)
        {
            // Seeding runs before p is set, but Initialize never reads p, so the order is
            // harmless.
            Initialize(seed);
            // The default level is 201, which discards 2 * 201 - 24 = 378 values per block of 24.
            if (luxuryLevel == 0) luxuryLevel = (RanLuxLuxuryLevel)201;
            // For example, a level of 100 gives p = 2 * 100 - 24 = 176 discarded values per block
            // of 24.
            p = 2 * (int)luxuryLevel - r;
        }
        /// <summary>
        /// Initializes a new instance of this class with a default seed.
        /// </summary>
        public RanLux24(RanLuxLuxuryLevel luxuryLevel)
            : this(defaultSeed, luxuryLevel)
        {
        }
        /// <summary>
        /// Initializes a new instance of this class with the machine clock as seed
        /// and the default luxury level.
        /// </summary>
        public RanLux24()
            : this(System.Environment.TickCount, RanLuxLuxuryLevel.Default)
        {
        }
        /// <summary>
        /// Initializes a new instance of this class with the given seed and the 
        /// default luxury level.
        /// </summary>
        /// <param name="seed">The seed for the random number generator.</param>
        public RanLux24(int seed)
            : this(seed, RanLuxLuxuryLevel.Default)
        {
        }

        void Initialize(int seed)
        {
            this.seed = seed;
            for (int i = 0; i < 24; i++)
            {
                // Schrage's method for 40014 * seed mod 2147483563, which avoids 32-bit overflow
                // (2147483563 = 40014 * 53668 + 12211).
                int k = seed / 53668;
                seed = 40014 * (seed - k * 53668) - k * 12211;
                if (seed < 0) seed += 2147483563;
                x[i] = seed % b;
            }
            // The lag indices start 14 apart and both step by 23, which is -1 mod 24, so they stay
            // 14 apart.
            nr = 23;
            ns = 9;
            carry = 0;
            // The starting carry depends on the last state word, so that an all-zero state cannot
            // stay fixed.
            if (x[23] == 0) carry = 1;
            n = 0;
        }

        int MoveNext()
        {
            n = n + 1;
            // After each block of r outputs, p further values are generated and thrown away; this
            // skipping is what the luxury level controls.
            if (n == r)
            {
                n = 0;
                for (int j = 0; j < p; j++)
                {
                    int i = x[ns] - x[nr] - carry;
                    // The sign bit of the difference becomes the borrow, 1 when the difference is
                    // negative and 0 otherwise.
                    carry = (int)((uint)i >> 31);
                    i += b;
                    int k = i & b1;
                    x[nr] = k;
                    ns = (ns + 23) % r;
                    nr = (nr + 23) % r;
                }
            }
            int v = x[ns] - x[nr] - carry;
            carry = (int)((uint)v >> 31);
            // Adds the modulus back only when a borrow occurred, which keeps v in [0, 2^24).
            v = v + b * carry;
            int m = v;
            x[nr] = m;
            ns = (ns + 23) % r;
            nr = (nr + 23) % r;
            return m;
        }


        #region Base Functions

        /// <summary>
        /// Returns an integer with a random value between 0 and 2<sup>31</sup>-1.
        /// </summary>
        /// <returns>An integer with a random value between 0 and 2<sup>31</sup>-1.</returns>
        public override int Next()
        {
            // Joins 7 random bits with 24 random bits, giving a value in [0, 2^31 - 1].
            return (Next(128) << 24) + Next(0x1000000);
        }
        /// <summary>
        /// When overridden in a derived class, returns a floating point number 
        /// between 0.0 and 1.0.
        /// </summary>
        /// <returns>
        /// A floating point number between 0.0 and 1.0.
        /// </returns>
        protected override double Sample()
        {
            // Dividing by 2^24 yields multiples of 2^-24 in [0, 1); the value 1.0 is never
            // produced.
            return MoveNext() / (double)0x1000000;
        }
        /// <summary>
        /// Restarts the pseudo-random number generator.
        /// </summary>
        /// <remarks>
        /// <para>
        /// After this method has been called, the sequence of numbers generated 
        /// is exactly the same as after creating a new random number generator 
        /// with the same seed.
        /// </para>
        /// </remarks>
        public override void Restart()
        {
            Initialize(seed);
        }
        /// <summary>
        /// Restarts the pseudo-random number generator with a given seed value.
        /// </summary>
        /// <param name="seed">The value used to reset the pseudo-random generator to a specific state.</param>
        public override void Restart(int seed)
        {
            Initialize(seed);
        }

        #endregion

        /// <summary>
        /// Fills the elements of a specified array of bytes with random numbers.
        /// </summary>
        /// <param name="buffer">An array of bytes to contain random numbers.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <remarks>
        /// This method generates three bytes at a time and is hence 
        /// approximately three times as fast as <see cref="Random.Next()" />.
        /// </remarks>
        public override void NextBytes(byte[] buffer)
        {
            if (buffer == null)
            {
                ThrowException.ArgumentNull("buffer");
            }
            int i = 0;
            // FUll iterations
            while (i < buffer.Length - 5)
            {
                int r = MoveNext();
                buffer[i++] = (byte)((r >> 16) & 0xff);
                buffer[i++] = (byte)((r >> 8) & 0xff);
                buffer[i++] = (byte)(r & 0xff);
            }
            while (i < buffer.Length)
            {
                int r = MoveNext();
                buffer[i++] = (byte)((r >> 16) & 0xff);
                if (i == buffer.Length) break; ;
                buffer[i++] = (byte)((r >> 8) & 0xff);
                if (i == buffer.Length) break; ;
                buffer[i++] = (byte)(r & 0xff);
            }
        }


        /// <summary>
        /// Gets the current luxury level.
        /// </summary>
        public RanLuxLuxuryLevel LuxuryLevel
        {
            get
            {
                // Reverses the mapping in the constructor, p = 2 * level - r.
                return (RanLuxLuxuryLevel)((p + r) / 2);
            }
        }
    }
}
