using System;

namespace Extreme.Statistics.Random {
  /// <summary>
  /// Generates random values into a 24B integer array with a very long period.
  /// </summary>
  public class RanLux24 : ExtendedRandom {
    /// <summary>
    /// The generator state is 24 values, each held in 24 bits (0 to IEM).
    /// </summary>
    private const int size = 24;

    private const int IT2 = 10;

    private const int SEED = 314159265;
    private const int IES = 16777216;
    private const int IEM = 16777215;

    private int KLP;
    private int IN24;
    private int KOUNT;
    private int NOWLeadingBit;
    private int NSKIP;

    private int savedSeed;
    private int[] rlx = new int[size];

    /// <summary>
    ///  Gets the luxury level that was used.
    /// </summary>
    public RanLuxLuxuryLevel LuxuryLevel {
      // This inverts the constructor formula NSKIP = 2 * level - size,
      // so the level returned is the one passed in.
      get { return (RanLuxLuxuryLevel)((NSKIP + size) / 2); }
    }

    /// <summary>
    /// Initializes a new instance of the class using the specified seed and luxury level.
    /// </summary>
    /// <param name="seed">The seed to use.</param>
    /// <param name="luxuryLevel">The luxury level to use,
    /// which must be greater than or equal to 24.</param>
    public RanLux24(int seed, RanLuxLuxuryLevel luxuryLevel) {
      InitLux(seed);
      // A zero luxury level is taken to mean the default level, 201.
      if (luxuryLevel == 0)
        luxuryLevel = (RanLuxLuxuryLevel)201;
      // NSKIP is the number of values discarded after each group of 24 outputs.
      NSKIP = (int)(2 * (int)luxuryLevel - size);
    }
    /// <summary>
    /// Initializes a new instance of the class using a default seed and the specified luxury level.
    /// </summary>
    /// <param name="luxuryLevel">The luxury level to use,
    /// which must be greater than or equal to 24.</param>
    public RanLux24(RanLuxLuxuryLevel luxuryLevel)
      : this(SEED, luxuryLevel) {
    }
    /// <summary>
    /// Initializes a new instance of the class using the default luxury level and seed.
    /// </summary>
    public RanLux24()
      : this(Environment.TickCount, RanLuxLuxuryLevel.Default) {
    }
    /// <summary>
    /// Initializes a new instance of the class using the specified seed 
    /// and default luxury level.
    /// </summary>
    /// <param name="seed">The seed to use.</param>
    public RanLux24(int seed)
      : this(seed, RanLuxLuxuryLevel.Default) { }

    /// <summary>
    /// Fills the state from the seed using a multiplicative congruential step in Schrage form, so
    /// 40014 * seed never overflows an int. Restart depends on savedSeed being stored here.
    /// </summary>
    private void InitLux(int seed) {
      savedSeed = seed;
      for (int i = 0; i < size; i++) {
        int k = seed / 53668;
        seed = 40014 * (seed - k * 53668) - k * 12211;
        // The modulus 2147483563 brings a negative intermediate back into range.
        if (seed < 0)
          seed += 2147483563;
        rlx[i] = seed % IES;
      }

      IN24 = size - 1;
      KLP = 9;
      NOWLeadingBit = 0;
      // The carry starts at 1 only when the last state word is zero.
      if (rlx[size - 1] == 0)
        NOWLeadingBit = 1;
      KOUNT = 0;
    }

    /// <summary>
    /// Each call is one subtract-with-borrow step between two lags, KLP and IN24, which both move
    /// backward around the ring.
    /// </summary>
    private int LuxNexti() {

      KOUNT++;
      // After every 24 outputs, NSKIP further steps are run and their results discarded.
      if (KOUNT == size) {
        KOUNT = 0;

        for (int isk = 0; isk < NSKIP; isk++) {
          int next = rlx[KLP] - rlx[IN24] - NOWLeadingBit;
          // The sign bit of the difference becomes the borrow for the next step.
          NOWLeadingBit = unchecked((int)((uint)next >> 31));
          // Adding IES and masking with IEM keeps the result inside 24 bits.
          next += IES;
          int current = next & IEM;
          rlx[IN24] = current;

          KLP = (KLP + size - 1) % size;
          IN24 = (IN24 + size - 1) % size;
        }
      }

      int n = rlx[KLP] - rlx[IN24] - NOWLeadingBit;
      NOWLeadingBit = unchecked((int)((uint)n >> 31)); // Logical shift (no sign extension)
      // This adds 2^24 back only when the difference was negative, so v stays in 0 to IEM.
      n += IES * NOWLeadingBit;
      int v = n;
      rlx[IN24] = v;

      KLP = (KLP + size - 1) % size;
      IN24 = (IN24 + size - 1) % size;

      return v;
    }

    /// <summary>
    /// Returns a random integer that is within a specified range.
    /// </summary>
    /// <returns>
    /// A signed integer greater than or equal to zero and less than MaxValue.
    /// </returns>
    public override int Next() {
      // This combines 7 high bits from Next(128) with 24 low bits from Next(IES), giving a value
      // between 0 and int.MaxValue.
      return (Next(128) << 24) + Next(IES);
    }

    /// <summary>
    /// Returns a random floating-point number that is greater than or equal to 0.0, 
    /// and less than 1.0.
    /// </summary>
    /// <returns>
    /// A double-precision floating point number that is greater than or equal to 0.0, 
    /// and less than 1.0.
    /// </returns>
    protected override double Sample() {
      // Dividing a 24-bit value by 2^24 gives a result in [0, 1).
      return LuxNexti() / (double)IES;
    }

    #region Methods
    /// <summary>
    /// Restarts the generation with the seed that was current when this instance
    /// was instantiated originally.
    /// </summary>
    public override void Restart() {
      InitLux(savedSeed);
    }

    /// <summary>
    /// Restarts the simulation with the specified seed value.
    /// </summary>
    /// <param name="seed">The seed value to use for restarting.</param>
    /// <remarks>The current value of <see cref="Seed" /> is changed to
    /// the specified value.</remarks>
    public override void Restart(int seed) {
      InitLux(seed);
    }

    /// <summary>
    /// Fills the elements of a specified array of bytes with random numbers.
    /// </summary>
    /// <param name="buffer">An array of bytes to contain random numbers.</param>
    /// <exception cref="System.ArgumentNullException">
    /// buffer is null.
    /// </exception>
    public override void NextBytes(byte[] buffer) {
      if (buffer == null)
        throw new ArgumentNullException("buffer");

      int idx = 0;
      // Each generated value supplies three bytes. The main loop stops while five or fewer bytes
      // are left, and the tail loop then fills them without writing past the end.
      while (idx < buffer.Length - 5) {
        long r = LuxNexti();
        buffer[idx++] = (byte)((r >> 16) & 0xff);
        buffer[idx++] = (byte)((r >> 8) & 0xff);
        buffer[idx++] = (byte)(r & 0xff);
      }

      while (idx < buffer.Length) {
        long r = LuxNexti();
        buffer[idx++] = (byte)((r >> 16) & 0xff);
        if (idx == buffer.Length)
          break;
        buffer[idx++] = (byte)((r >> 8) & 0xff);
        if (idx == buffer.Length)
          break;
        buffer[idx++] = (byte)(r & 0xff);
      }
    }
    #endregion
  }
}
