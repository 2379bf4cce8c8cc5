using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Random {
  /// <summary>
  /// Generates random numbers that follow a particular distribution. 
  /// You can choose from many well-known distribution implementations that
  /// are available or create your own by inheriting from one of the
  /// classes in the <see cref="Distributions"/> namespace.
  /// </summary>
  public class ExtendedRandom : System.Random {

    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedRandom" /> class.
    /// </summary>
    public ExtendedRandom() : base() {
      // The result is not stored.
      bool hasFeature = License.Validate();
    }

    /// <summary>
    /// Restarts the generation with the seed that was current when this instance
    /// was instantiated originally.
    /// </summary>
    /// <remarks>
    /// Note that restarting the generation is only supported by some random 
    /// number generators.
    /// This default implementation will throw a <see cref="System.NotSupportedException"/>.
    /// </remarks>
    public virtual void Restart() {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Restarts the simulation with the specified seed value.
    /// </summary>
    /// <param name="seed">The seed value to use for restarting.</param>
    /// <remarks>The current value of <see cref="Seed" /> is changed to
    /// the specified value.</remarks>
    /// <remarks>
    /// Note that restarting the generation is only supported by some random 
    /// number generators.
    /// This default implementation will throw a <see cref="System.NotSupportedException"/>.
    /// </remarks>
    public virtual void Restart(int seed) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Returns a random number that follows the specified continuous distribution.
    /// </summary>
    /// <param name="distribution">The distribution that random numbers follow.</param>
    /// <returns>A random number that follows the specified distribution.</returns>
    public virtual double NextDouble(ContinuousDistribution distribution) {
      if (object.ReferenceEquals(distribution, null))
        throw new ArgumentNullException("distribution");

      return distribution.Sample(this);
    }
    #region Fill methods
    /// <summary>
    /// Fills the specified array with random numbers.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    public void Fill(double[] samples) {
      // A null array throws a NullReferenceException when Length is read, before any argument
      // check runs.
      Fill(samples, 0, samples.Length);
    }
    /// <summary>
    /// Fills the specified vector with random numbers.
    /// </summary>
    /// <param name="samples">The vector to fill.</param>
    public void Fill(Vector<double> samples) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");

      for (int i = 0; i < samples.Length; i++)
        samples[i] = NextDouble();
    }
    /// <summary>
    /// Fills a portion of the specified array inside a given range with 
    /// random numbers.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    /// <param name="startIndex">The index of the first element to set.</param>
    /// <param name="length">The number of elements to set.</param>
    public void Fill(double[] samples, int startIndex, int length) {
      Fill(samples, startIndex, length, null);
    }
    /// <summary>
    /// Fills the specified array with random numbers that follow
    /// a given continuous distribution.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    /// <param name="distribution">The continuous distribution to use.</param>
    public void Fill(double[] samples, ContinuousDistribution distribution) {
      Fill(samples, 0, samples.Length, distribution);
    }
    /// <summary>
    /// Fills the specified vector with random numbers that follow
    /// a given continuous distribution.
    /// </summary>
    /// <param name="samples">The vector to fill.</param>
    /// <param name="distribution">The continuous distribution to use.</param>
    public virtual void Fill(Vector<double> samples, ContinuousDistribution distribution) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");
      if (object.ReferenceEquals(distribution, null))
        throw new ArgumentNullException("distribution");

      distribution.Sample(this, samples);
    }
    /// <summary>
    /// Fills a portion of the specified array inside a given range with 
    /// random numbers that follow a given continuous distribution.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    /// <param name="startIndex">The index of the first element to set.</param>
    /// <param name="length">The number of elements to set.</param>
    /// <param name="distribution">The continuous distribution to use.</param>
    public virtual void Fill(double[] samples, int startIndex, int length,
      ContinuousDistribution distribution) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");
      if (startIndex < 0)
        throw new ArgumentOutOfRangeException("startIndex");
      if (length < 0)
        throw new ArgumentOutOfRangeException("length");
      // startIndex + length can overflow for very large arguments.
      if (startIndex + length > samples.Length)
        throw new ArgumentException(Resources.GetString("cpyNoSpace"));

      // A null distribution falls back to uniform values from NextDouble.
      if (object.ReferenceEquals(distribution, null)) {
        // this is the same as a uniform distribution excluding 1:
        for (int i = 0; i < length; i++)
          samples[startIndex + i] = NextDouble();
      } else
        distribution.Sample(this, samples, startIndex, length);
    }
    /// <summary>
    /// Fills the specified array with random numbers.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    public void Fill(int[] samples) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");

      for (int i = 0; i < samples.Length; i++)
        samples[i] = Next();
    }
    /// <summary>
    /// Fills a portion of the specified array inside a given range with 
    /// random numbers.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    /// <param name="startIndex">The index of the first element to set.</param>
    /// <param name="length">The number of elements to set.</param>
    public void Fill(int[] samples, int startIndex, int length) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");
      if (startIndex < 0)
        throw new ArgumentOutOfRangeException("startIndex");
      if (length < 0)
        throw new ArgumentOutOfRangeException("length");
      if (startIndex + length > samples.Length)
        throw new ArgumentException(Resources.GetString("cpyNoSpace"));

      for (int i = 0; i < length; i++)
        samples[startIndex + i] = Next();
    }
    /// <summary>
    /// Fills the specified array with random numbers that follow
    /// a given discrete distribution.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    /// <param name="distribution">The discrete distribution to use.</param>
    public virtual void Fill(int[] samples, DiscreteDistribution distribution) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");
      if (object.ReferenceEquals(distribution, null))
        throw new ArgumentNullException("distribution");

      distribution.GetRandomVariates(this, samples);
    }
    /// <summary>
    /// Fills the specified array with random numbers that follow
    /// a given discrete distribution.
    /// </summary>
    /// <param name="samples">The vector to fill.</param>
    /// <param name="distribution">The discrete distribution to use.</param>
    public virtual void Fill(Vector<double> samples, DiscreteDistribution distribution) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");
      if (object.ReferenceEquals(distribution, null))
        throw new ArgumentNullException("distribution");

      for (int i = 0; i < samples.Length; i++)
        samples.SetValue(distribution.Sample(this), i);
    }
    /// <summary>
    /// Fills a portion of the specified array inside a given range with 
    /// random numbers that follow a given discrete distribution.
    /// </summary>
    /// <param name="samples">The array to fill.</param>
    /// <param name="startIndex">The index of the first element to set.</param>
    /// <param name="length">The number of elements to set.</param>
    /// <param name="distribution">The discrete distribution to use.</param>
    public virtual void Fill(int[] samples, int startIndex, int length,
      DiscreteDistribution distribution) {
      if (object.ReferenceEquals(samples, null))
        throw new ArgumentNullException("samples");
      if (startIndex < 0)
        throw new ArgumentOutOfRangeException("startIndex");
      if (length < 0)
        throw new ArgumentOutOfRangeException("length");
      if (startIndex + length > samples.Length)
        throw new ArgumentException(Resources.GetString("cpyNoSpace"));

      // A null distribution falls back to Next().
      if (object.ReferenceEquals(distribution, null)) {
        // this is the same as a uniform distribution excluding upper bound:
        for (int i = 0; i < length; i++)
          samples[startIndex + i] = Next();
      } else
        distribution.GetRandomVariates(this, samples, startIndex, length);
    }
    /// <summary>
    /// Returns a random number that follows the specified discrete distribution.
    /// </summary>
    /// <param name="distribution">The distribution that random numbers follow.</param>
    /// <returns>A random number that follows the specified distribution.</returns>
    public virtual int Next(DiscreteDistribution distribution) {
      if (object.ReferenceEquals(distribution, null))
        throw new ArgumentNullException("distribution");

      return distribution.Sample(this);
    }
    #endregion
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
    public virtual ExtendedRandom AsParallel() {
      // The base instance is wrapped, so calls through the wrapper lock the same underlying
      // generator.
      return ParallelRandom.Create(this);
    }
  }
}
