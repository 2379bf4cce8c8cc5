using System;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Represents a variant of the RANLUX generator proposed by James which
    /// yields far better randomness properties that the classic .NET Random
    /// class.
    /// </summary>
    public class RanLux : ExtendedRandom
    {
        /// <summary>
        /// The lag.
        /// </summary>
        const int r = 12;
        /// <summary>
        /// Defines the minimum number of new samples generated until
        /// the next set of samples is generated. Default value is 5
        /// (highest quality).
        /// </summary>
        const int s = 5;
        /// <summary>
        /// The default seed.
        /// </summary>
        const int defaultSeed = 314159265;
        /// <summary>
        /// The modulo between samples.
        /// </summary>
        const long b = 0x1000000000000;
        /// <summary>
        /// A 48-bit mask. Adding b and then masking yields the difference modulo 2^48.
        /// </summary>
        const long b1 = 0xFFFFFFFFFFFF;

        int nr;
        int ns;
        int carry;
        int n;
        int p;
        long[] x = new long[r];
        int seed;

        /// <summary>
        /// Initializes a new instance of the RanLux class
        /// with the specified seed value and luxury level.
        /// </summary>
        /// <param name="seed">The seed value for the pseudo-
        /// random number sequence.</param>
        /// <param name="luxuryLevel">Determines the luxury
        /// level of the generator.</param>
        public RanLux(int seed, RanLuxLuxuryLevel luxuryLevel)
        {
            Initialize(seed);

            if (luxuryLevel == RanLuxLuxuryLevel.Default)
            {
                luxuryLevel = RanLuxLuxuryLevel.Max2;
            }
            // p is the length of each block, counting values produced plus values skipped; p − r
            // values are discarded per block. The enum value therefore has to be at least r for
            // the skipping loops to work, and LuxuryLevel reverses this calculation.
            p = (int)luxuryLevel - r;
        }

        /// <summary>
        /// Initializes a new instance of the RanLux class
        /// with the specified luxury level.
        /// </summary>
        /// <param name="luxuryLevel">Determines the luxury
        /// level of the generator.</param>
        public RanLux(RanLuxLuxuryLevel luxuryLevel) :
            this(defaultSeed, luxuryLevel) { }

        /// <summary>
        /// Initializes a new instance of the RanLux class.
        /// </summary>
        /// <overloads>
        /// Initializes a new instance of the RanLux class.
        /// </overloads>
        public RanLux() :
            this(Environment.TickCount, RanLuxLuxuryLevel.Default) { }

        /// <summary>
        /// Initializes a new instance of the RanLux class
        /// with the specified seed.
        /// </summary>
        /// <param name="seed">The seed value.</param>
        public RanLux(int seed) :
            this(seed, RanLuxLuxuryLevel.Default) { }

        /// <summary>
        /// Initializes the generator.
        /// </summary>
        /// <param name="seed">The seed value.</param>
        private void Initialize(int seed)
        {
            this.seed = seed;
            for (int i = 0; i < r; i++)
            {
                // Use L'Ecuyer's algorithm to initialize RANLUX
                // (makes sure every byte of the seed influences the
                // first 24 values).
                int k = seed / 53668;
                // Schrage's method keeps 40014·seed mod 2147483563 within int range and avoids
                // overflow.
                seed = 40014 * (seed - k * 53668) - k * 12211;
                if (seed < 0)
                {
                    seed += 2147483563;
                }
                k = seed / 53668;
                x[i] = seed % 0x1000000;
                seed = 40014 * (seed - k * 53668) - k * 12211;
                if (seed < 0)
                {
                    seed += 2147483563;
                }
                // Two 24-bit draws are combined into one 48-bit word, with the second draw as the
                // high half.
                x[i] += seed % 0x1000000 * 0x1000000L;
            }
            nr = r - 1;
            ns = 4;
            carry = 0;
            // The initial carry is set from the last word. Changing this rule changes every
            // sequence produced from a given seed.
            if (x[r-1] == 0) carry = 1;
            n = 0;
        }

        /// <summary>
        /// Moves to the next element in the random sequence.
        /// </summary>
        /// <returns>The new sample.</returns>
        private long MoveNext()
        {
            n++;
            long next;
            // After r outputs, the code moves to the next block and first discards p − r values
            // before producing anything further.
            if (n == r)
            {
                n = 0;
                int inner = 0;
                // The lagged indices are first advanced until ns reaches zero, which realigns them
                // with the fixed pattern of the unrolled loop below.
                while (ns > 0)
                {
                    next = x[ns] - x[nr] - carry;
                    // A negative difference has its sign bit set, so shifting it down by 63 gives
                    // a borrow of 1.
                    carry = (int) ((ulong) next >> 63); // -> 1 or 0 => carry
                    x[nr] = (next + b) & b1;
                    ns--;
                    nr = (nr + r - 1) % r;
                    inner++;
                }
                // Each pass of this loop advances the state by a full twelve steps, and the order
                // of the statements must follow the lag pattern exactly.
                while (inner < p - r)
                {
                    next = x[0] - x[7] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[7] = (next + b) & b1;

                    next = x[11] - x[6] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[6] = (next + b) & b1;

                    next = x[10] - x[5] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[5] = (next + b) & b1;

                    next = x[9] - x[4] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[4] = (next + b) & b1;

                    next = x[8] - x[3] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[3] = (next + b) & b1;

                    next = x[7] - x[2] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[2] = (next + b) & b1;

                    next = x[6] - x[1] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[1] = (next + b) & b1;

                    next = x[5] - x[0] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[0] = (next + b) & b1;

                    next = x[4] - x[11] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[11] = (next + b) & b1;

                    next = x[3] - x[10] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[10] = (next + b) & b1;

                    next = x[2] - x[9] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[9] = (next + b) & b1;

                    next = x[1] - x[8] - carry;
                    carry = (int) ((ulong) next >> 63);
                    x[8] = (next + b) & b1;

                    inner += r;
                }
                // Any remaining discards that do not fill a whole group of twelve are handled here
                // one step at a time.
                while (inner < p)
                {
                    next = x[ns] - x[nr] - carry;
                    carry = (int) ((ulong) next >> 63); // -> 1 or 0 => carry
                    x[nr] = (next + b) & b1;
                    ns = (ns + r - 1) % r;
                    nr = (nr + r - 1) % r;
                    inner++;
                }
            }
            next = x[ns] - x[nr] - carry;
            carry = (int) ((ulong) next >> 63); // -> 1 or 0 => carry
            long nw = (next + b) & b1;
            x[nr] = nw;
            ns = (ns + 11) % 12;
            nr = (nr + 11) % 12;
            return nw;
        }

        protected override double Sample() {
            // The result is a 48-bit word scaled into the range [0, 1). It never reaches 1 because
            // the word is always less than b.
            return MoveNext() / (double) b;
        }

        /// <summary>
        /// Returns a non-negative random number that is evenly distributed in
        /// the range [0, 2<sup>31</sup>).
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer greater than or equal to zero and less
        /// than 2<sup>31</sup>.
        /// </returns>
        public override int Next()
        {
            // Only the low 31 bits are kept, so the result is always non-negative.
            return (int)(MoveNext() & int.MaxValue);
        }

        /// <summary>
        /// Restarts the random number generator.
        /// </summary>
        public override void Restart()
        {
            // The generator restarts from the seed it was last initialized with. After
            // Restart(int), that means the new seed, not the one passed to the constructor.
            Initialize(seed);
        }

        /// <summary>
        /// Restarts the random number generator with a specific seed.
        /// </summary>
        public override void Restart(int seed)
        {
            Initialize(seed);
        }

        /// <summary>
        /// Fills the elements of a specified array of bytes with random numbers.
        /// </summary>
        /// <param name="buffer">An array of bytes to contain random numbers that
        /// are evenly distributed in the range [0, <see cref="byte.MaxValue"/>].</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="buffer"/> is a null reference (Nothing in Visual Basic).</exception>
        public override void NextBytes(byte[] buffer)
        {
            if (buffer == null)
            {
                ThrowException.ArgumentNull("buffer");
            }

            int index = 0;
            // Each 48-bit word provides six bytes, with the most significant byte first. This loop
            // runs only while at least six bytes remain.
            while (index < buffer.Length - 5)
            {
                long next = MoveNext();
                buffer[index++] = (byte)((next >> 40) & 0xFF);
                buffer[index++] = (byte)((next >> 32) & 0xFF);
                buffer[index++] = (byte)((next >> 24) & 0xFF);
                buffer[index++] = (byte)((next >> 16) & 0xFF);
                buffer[index++] = (byte)((next >> 8) & 0xFF);
                buffer[index++] = (byte)(next & 0xFF);
            }
            // Bytes left over at the end use a fresh word, and the unused low bytes of that word
            // are thrown away.
            while (index < buffer.Length)
            {
                long next = MoveNext();
                buffer[index++] = (byte)((next >> 40) & 0xFF);
                if (index == buffer.Length) break;
                buffer[index++] = (byte)((next >> 32) & 0xFF);
                if (index == buffer.Length) break;
                buffer[index++] = (byte)((next >> 24) & 0xFF);
                if (index == buffer.Length) break;
                buffer[index++] = (byte)((next >> 16) & 0xFF);
                if (index == buffer.Length) break;
                buffer[index++] = (byte)((next >> 8) & 0xFF);
                if (index == buffer.Length) break;
                buffer[index++] = (byte)(next & 0xFF);
            }
        }

        /// <summary>
        /// Gets the luxury level of the RanLux generator.
        /// </summary>
        /// <value>
        /// One of the <see cref="RanLuxLuxuryLevel"/> values.
        /// </value>
        public RanLuxLuxuryLevel LuxuryLevel
        {
            get
            {
                return (RanLuxLuxuryLevel)(p + r);
            }
        }
    }
}
