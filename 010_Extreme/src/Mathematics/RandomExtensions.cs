/*
 * Fills lists and vectors with random samples and wraps a generator for parallel use. The list
 * overloads without a range pass the whole list to the ranged overloads, which check the range
 * before writing anything. Double samples come from NextDouble and integer samples from Next.
 */
namespace Extreme.Mathematics
{
    using System;
    using System.Collections.Generic;
    using Extreme.Mathematics.Random;
    using MKL.Values;

    /// <summary>
    /// Provides extension methods for random number generators.
    /// </summary>
    public static class RandomExtensions
    {
        /// <summary>
        /// Returns an instance of <see cref="ParallelRandom"/>, either casting an existing
        /// instance, or creating a new instance wrapping the specified random number generator.
        /// </summary>
        /// <param name="random">The random number generator to use.</param>
        /// <returns>A instance of <see cref="ParallelRandom"/>.</returns>
        public static ParallelRandom AsParallel(this System.Random random)
        {
            // The as-cast yields null when the generator is not already a ParallelRandom, so an
            // existing instance is returned as it is rather than wrapped a second time.
            ParallelRandom prand = random as ParallelRandom;
            if (prand == null)
            {
                prand = ParallelRandom.Create(random);
            }

            return prand;
        }

        public static void Fill(this System.Random random, 
            IList<double> samples)
        {
            // The whole list is the range: start 0, length equal to Count.
            Fill(random, samples, 0, samples.Count);
        }

        public static void Fill(this System.Random random,
            Vector<double> samples)
        {
            if (samples == null)
            {
                throw new ArgumentNullException("samples");
            }

            // This overload has no range arguments and writes every element from index 0 to Length
            // - 1.
            for (var i = 0; i < samples.Length; i++)
            {
                samples[i] = random.NextDouble();
            }
        }

        public static void Fill(this System.Random random, 
            IList<double> samples, int startIndex, int length)
        {
            if (samples == null)
            {
                throw new ArgumentNullException("samples");
            }
            if (startIndex < 0)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            // Example: startIndex 3 and length 5 on a list of 7 gives 8 > 7, so this throws before
            // any element is written and the list is left unchanged.
            if (startIndex + length > samples.Count)
            {
                throw new ArgumentException(Msg.cpyNoSpace);
            }

            // Only indices startIndex through startIndex + length - 1 are written; a length of 0
            // writes nothing.
            for (int i = 0; i < length; i++)
            {
                samples[startIndex + i] = random.NextDouble();
            }
        }

        public static void Fill(this System.Random random,
            IList<int> samples)
        {
            Fill(random, samples, 0, samples.Count);
        }

        public static void Fill(this System.Random random,
            IList<int> samples, int startIndex, int length)
        {
            if (samples == null)
            {
                throw new ArgumentNullException("samples");
            }
            if (startIndex < 0)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            if (startIndex + length > samples.Count)
            {
                throw new ArgumentException(Msg.cpyNoSpace);
            }

            for (int i = 0; i < length; i++)
            {
                // Next returns a non-negative value below Int32.MaxValue.
                samples[startIndex + i] = random.Next();
            }
        }
    }
}
