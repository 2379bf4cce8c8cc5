using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Random {
  /// <summary>
  /// Generates random numbers that follow a particular distribution. 
  /// You can choose from many well-known distribution implementations that
  /// are available or create your own by inheriting from one of the
  /// classes in the <see cref="Distributions"/> namespace.
  /// </summary>
  public class ParallelRandom : ExtendedRandom {
    /// <summary>
    /// Every member locks on this inner generator, so direct calls to the inner generator elsewhere
    /// are not serialized with the wrapper.
    /// </summary>
    private ExtendedRandom random;

    private ParallelRandom(ExtendedRandom random) {
      this.random = random;
    }

    /// <summary>
    /// Wrapping an existing ParallelRandom again would nest locks, so it is returned as-is instead.
    /// </summary>
    public static ParallelRandom Create(ExtendedRandom random) {
      Helpers.CheckArgument(random, "random");

      ParallelRandom parallelRandom = random as ParallelRandom;
      if (!(random is ParallelRandom))
        parallelRandom = new ParallelRandom(random);

      return parallelRandom;
    }

    /// <summary>
    /// Restarts the generation with the seed that was current when this instance
    /// was instantiated originally.
    /// </summary>
    public override void Restart() {
      bool acquired = false;
      // The lock target is copied to a local so that the object entered is the same one that is
      // exited.
      ExtendedRandom local = random;
      try {
        // This overload of Monitor.Enter sets acquired only once the lock is actually held, so the
        // finally block never exits a lock it does not own.
        Monitor.Enter(local, ref acquired);
        random.Restart();
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
    }

    /// <summary>
    /// Restarts the simulation with the specified seed value.
    /// </summary>
    /// <param name="seed">The seed value to use for restarting.</param>
    /// <remarks>The current value of <see cref="Seed" /> is changed to
    /// the specified value.</remarks>
    public override void Restart(int seed) {
      bool acquired = false;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        random.Restart(seed);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
    }

    /// <summary>
    /// Returns a random number that follows the specified continuous distribution.
    /// </summary>
    /// <param name="distribution">The distribution that random numbers follow.</param>
    /// <returns>A random number that follows the specified distribution.</returns>
    public override double NextDouble(ContinuousDistribution distribution) {
      Helpers.CheckArgument(distribution, "distribution");

      bool acquired = false;
      double result;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        // The distribution samples from the inner generator, not from this wrapper, so re-entering
        // the lock is avoided.
        result = distribution.Sample(random);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
      return result;
    }
    #region Fill methods
    /// <summary>
    /// Fills the specified vector with random numbers that follow
    /// a given continuous distribution.
    /// </summary>
    /// <param name="samples">The vector to fill.</param>
    /// <param name="distribution">The continuous distribution to use.</param>
    public override void Fill(Vector<double> samples, ContinuousDistribution distribution) {
      Helpers.CheckArgument(samples, "samples");
      Helpers.CheckArgument(distribution, "distribution");

      bool acquired = false;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        distribution.Sample(random, samples);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
    }
    /// <summary>
    /// Fills a portion of the specified array inside a given range with 
    /// random numbers that follow a given continuous distribution.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    /// <param name="startIndex">The index of the first element to set.</param>
    /// <param name="length">The number of elements to set.</param>
    /// <param name="distribution">The continuous distribution to use.</param>
    public override void Fill(double[] samples, int startIndex, int length,
      ContinuousDistribution distribution) {
      Helpers.CheckArgument(samples, "samples");
      // startIndex and length must both be at least 0.
      Helpers.CheckArgument(startIndex, 0, "startIndex");
      Helpers.CheckArgument(length, 0, "length");
      // The range check runs before the lock is taken, so bad arguments throw without blocking.
      if (startIndex + length > samples.Length)
        throw new ArgumentException(Resources.GetString("cpyNoSpace"));

      bool acquired = false;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        // A null distribution is allowed here and falls back to uniform values.
        if (object.ReferenceEquals(distribution, null)) {
          // this is the same as a uniform distribution excluding 1:
          for (int i = 0; i < length; i++)
            samples[startIndex + i] = random.NextDouble();
        } else
          distribution.Sample(random, samples, startIndex, length);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
    }
    /// <summary>
    /// Fills the specified vector with random numbers that follow
    /// a given discrete distribution.
    /// </summary>
    /// <param name="samples">The vector to fill.</param>
    /// <param name="distribution">The discrete distribution to use.</param>
    public override void Fill(Vector<double> samples, DiscreteDistribution distribution) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");
      if (object.ReferenceEquals(distribution, null))
        throw new ArgumentNullException("distribution");

      bool acquired = false;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        for (int i = 0; i < samples.Length; i++)
          samples.SetValue(distribution.Sample(random), i);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
    }
    /// <summary>
    /// Fills a portion of the specified array inside a given range with 
    /// random numbers that follow a given discrete distribution.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    /// <param name="startIndex">The index of the first element to set.</param>
    /// <param name="length">The number of elements to set.</param>
    /// <param name="distribution">The discrete distribution to use.</param>
    public override void Fill(int[] samples, int startIndex, int length,
      DiscreteDistribution distribution) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");
      if (startIndex < 0)
        throw new ArgumentOutOfRangeException("startIndex");
      if (length < 0)
        throw new ArgumentOutOfRangeException("length");
      if (startIndex + length > samples.Length)
        throw new ArgumentException(Resources.GetString("cpyNoSpace"));

      bool acquired = false;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        if (object.ReferenceEquals(distribution, null)) {
          // this is the same as a uniform distribution excluding upper bound:
          for (int i = 0; i < length; i++)
            samples[startIndex + i] = random.Next();
        } else
          distribution.GetRandomVariates(random, samples, startIndex, length);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
    }
    #endregion

    /// <summary>
    /// Returns a random integer buffer that is within a specified range.
    /// </summary>
    /// <param name="maxValue">The exclusive upper bound of the random number to be generated. 
    /// The <paramref name="maxValue"/> must be greater than or equal to zero.</param>
    /// <returns>
    /// A 32-bit signed integer greater than or equal to zero, and less than <paramref name="maxValue"/>;
    /// that is, the range of return values includes zero but not maxValue.
    /// </returns>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// <paramref name="maxValue"/> is less than zero.
    /// </exception>
    public override int Next(int maxValue) {
      bool acquired = false;
      int result;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        result = random.Next(maxValue);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns a random integer that is within a specified range.
    /// </summary>
    /// <param name="minValue">The inclusive lower bound of the random number returned.</param>
    /// <param name="maxValue">The exclusive upper bound of the random number returned. 
    /// The <paramref name="maxValue"/> must be greater than or equal to or equal to 
    /// <paramref name="minValue"/>.</param>
    /// <returns>
    /// A 32-bit signed integer greater than or equal to <paramref name="minValue"/> 
    /// and less than <paramref name="maxValue"/>; 
    /// if minValue equals maxValue it returns minValue.
    /// </returns>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// <paramref name="maxValue"/> is less than 
    /// <paramref name="minValue"/>.
    /// </exception>
    public override int Next(int minValue, int maxValue) {
      bool acquired = false;
      int result;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        result = random.Next(minValue, maxValue);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
      return result;
    }

    /// <summary>
    /// Fills the elements of a specified array of bytes with random numbers.
    /// </summary>
    /// <param name="buffer">An array of bytes to contain random numbers.</param>
    /// <exception cref="System.ArgumentNullException">
    /// buffer is null.
    /// </exception>
    public override void NextBytes(byte[] buffer) {
      bool acquired = false;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        // A null buffer is passed on to the inner generator, which decides how to reject it.
        random.NextBytes(buffer);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
    }

    /// <summary>
    /// Returns a nonnegative random integer.
    /// </summary>
    /// <returns>
    /// A 32-bit signed integer that is greater than or equal to 0 and less than MaxValue.
    /// </returns>
    public override int Next() {
      bool acquired = false;
      int result;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        result = random.Next();
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns a random floating-point number that is greater than or equal to 0.0, 
    /// and less than 1.0.
    /// </summary>
    /// <returns>
    /// A double-precision floating point number that is greater than or equal to 0.0, 
    /// and less than 1.0.
    /// </returns>
    public override double NextDouble() {
      bool acquired = false;
      double result;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        result = random.NextDouble();
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns a random number that follows the specified discrete distribution.
    /// </summary>
    /// <param name="distribution">The distribution that random numbers follow.</param>
    /// <returns>A random number that follows the specified distribution.</returns>
    public override int Next(DiscreteDistribution distribution) {
      if (object.ReferenceEquals(distribution, null))
        throw new ArgumentNullException("distribution");

      bool acquired = false;
      int result;
      ExtendedRandom local = random;
      try {
        Monitor.Enter(local, ref acquired);
        result = distribution.Sample(random);
      } finally {
        if (acquired) {
          Monitor.Exit(local);
        }
      }
      return result;
    }

    /// <summary>
    /// Returns a thread-safe version of a random number generator.
    /// </summary>
    /// <returns>A thread-safe random number generator.</returns>
    /// <remarks>
    /// You can use a thread-safe version of a generator to generate random
    /// number sequences across multiple threads. For example, you can use this method 
    /// in a Parallel.ForEach implementation, see the example below.
    /// </remarks>
    /// <example>
    /// To fill a list with random numbers in parallel, write the following code:
    /// <code>
    /// var data = new List&lt;double>();
    /// var random = new ExtendedRandom().AsParallel();
    /// Paralell.ForEach(data, (item, loopState) => {
    ///    if (someCondition == true)
    ///      loopState.Break();
    ///    item = random.NextDouble();
    /// };
    /// </code>
    /// </example>
    public override ExtendedRandom AsParallel() {
      // The instance is already thread-safe, so it is not wrapped a second time.
      return this;
    }
  }
}
