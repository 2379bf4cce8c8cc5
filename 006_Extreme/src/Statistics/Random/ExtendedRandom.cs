using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Represents extensions to the .NET framework's random number generator.
    /// </summary>
    public class ExtendedRandom : System.Random
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedRandom"/>
        /// class.
        /// </summary>
        public ExtendedRandom()
        {
            License.Verify();
        }

        /// <summary>
        /// Restarts the random number generator.
        /// </summary>
        public virtual void Restart()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Restarts the random number generator with a specific seed.
        /// </summary>
        public virtual void Restart(int seed)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a random number according to a specific distribution.
        /// </summary>
        /// <param name="distribution">The distribution to sample.</param>
        /// <returns>A random variable sampled from the specified
        /// distribution.</returns>
        public double NextDouble(ContinuousDistribution distribution)
        {
            if (distribution == null)
            {
                ThrowException.ArgumentNull("distribution");
            }

            // The distribution draws its variate through this generator, so an overridden Sample
            // also shapes the samples the distribution produces.
            return distribution.GetRandomVariate(this);
        }

        /// <summary>
        /// Fills an array with floating point random numbers.
        /// </summary>
        /// <param name="samples">The array to fill with random numbers.</param>
        public void Fill(double[] samples)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = NextDouble();
            }
        }

        /// <summary>
        /// Fills a vector with floating point random numbers.
        /// </summary>
        /// <param name="samples">The vector to fill with random numbers.</param>
        public void Fill(Vector samples)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = NextDouble();
            }
        }

        /// <summary>
        /// Fills part of an array with floating point random numbers.
        /// </summary>
        /// <param name="samples">The array to fill with random numbers.</param>
        /// <param name="startIndex">The index of the first element to get a
        /// random value.</param>
        /// <param name="length">The number of elements to be filled.</param>
        public void Fill(double[] samples, int startIndex, int length)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            if (startIndex < 0)
            {
                ThrowException.ArgumentOutOfRange("startIndex");
            }

            if (length < 0)
            {
                ThrowException.ArgumentOutOfRange("length");
            }

            // The start index and length are both checked to be non-negative before this test. A
            // zero length at the end of the array is accepted and fills nothing.
            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));
            }

            for (int i = 0; i < length; i++)
            {
                samples[startIndex + i] = NextDouble();
            }
        }

        /// <summary>
        /// Fills an array with floating point random numbers
        /// from a specific distribution.
        /// </summary>
        /// <param name="samples">The array to fill with random numbers.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        public void Fill(double[] samples, ContinuousDistribution distribution)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            if (distribution == null)
            {
                ThrowException.ArgumentNull("distribution");
            }

            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = distribution.GetRandomVariate(this);
            }
        }

        /// <summary>
        /// Fills a vector with floating point random numbers from a
        /// specific distribution.
        /// </summary>
        /// <param name="samples">The vector to fill with random numbers.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        public void Fill(Vector samples, ContinuousDistribution distribution)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            if (distribution == null)
            {
                ThrowException.ArgumentNull("distribution");
            }

            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = distribution.GetRandomVariate(this);
            }
        }

        /// <summary>
        /// Fills part of an array with floating point random numbers
        /// from a specific distribution.
        /// </summary>
        /// <param name="samples">The array to fill with random numbers.</param>
        /// <param name="startIndex">The index of the first element to get a
        /// random value.</param>
        /// <param name="length">The number of elements to be filled.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        public void Fill(double[] samples, int startIndex, int length,
            ContinuousDistribution distribution)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            if (distribution == null)
            {
                ThrowException.ArgumentNull("distribution");
            }

            if (startIndex < 0)
            {
                ThrowException.ArgumentOutOfRange("startIndex");
            }

            if (length < 0)
            {
                ThrowException.ArgumentOutOfRange("length");
            }

            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));
            }

            for (int i = 0; i < length; i++)
            {
                samples[startIndex + i] = distribution.GetRandomVariate(this);
            }
        }

        /// <summary>
        /// Fills an array with integer random numbers.
        /// </summary>
        /// <param name="samples">The array to fill with random numbers.</param>
        public void Fill(int[] samples)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = Next();
            }
        }

        /// <summary>
        /// Fills part of an array with integer random numbers.
        /// </summary>
        /// <param name="samples">The array to fill with random numbers.</param>
        /// <param name="startIndex">The index of the first element to get a
        /// random value.</param>
        /// <param name="length">The number of elements to be filled.</param>
        public void Fill(int[] samples, int startIndex, int length)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            if (startIndex < 0)
            {
                ThrowException.ArgumentOutOfRange("startIndex");
            }

            if (length < 0)
            {
                ThrowException.ArgumentOutOfRange("length");
            }

            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));
            }

            for (int i = 0; i < length; i++)
            {
                samples[startIndex + i] = Next();
            }
        }

        /// <summary>
        /// Fills an array with integer random numbers
        /// from a specific distribution.
        /// </summary>
        /// <param name="samples">The array to fill with random numbers.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        public void Fill(int[] samples, DiscreteDistribution distribution)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            if (distribution == null)
            {
                ThrowException.ArgumentNull("distribution");
            }

            for (int i = 0; i < samples.Length; i++)
            {
                // The vector overload below stores these integer variates as doubles.
                samples[i] = distribution.GetRandomVariate(this);
            }
        }

        /// <summary>
        /// Fills a vector with floating point random numbers from a
        /// specific distribution.
        /// </summary>
        /// <param name="samples">The vector to fill with random numbers.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        public void Fill(Vector samples, DiscreteDistribution distribution)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }
            
            if (distribution == null)
            {
                ThrowException.ArgumentNull("distribution");
            }

            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = distribution.GetRandomVariate(this);
            }
        }

        /// <summary>
        /// Fills part of an array with integer random numbers
        /// from a specific distribution.
        /// </summary>
        /// <param name="samples">The array to fill with random numbers.</param>
        /// <param name="startIndex">The index of the first element to get a
        /// random value.</param>
        /// <param name="length">The number of elements to be filled.</param>
        /// <param name="distribution">The distribution from which to sample.</param>
        public void Fill(int[] samples, int startIndex, int length,
            DiscreteDistribution distribution)
        {
            if (samples == null)
            {
                ThrowException.ArgumentNull("samples");
            }

            if (distribution == null)
            {
                ThrowException.ArgumentNull("distribution");
            }

            if (startIndex < 0)
            {
                ThrowException.ArgumentOutOfRange("startIndex");
            }

            if (length < 0)
            {
                ThrowException.ArgumentOutOfRange("length");
            }

            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));
            }

            for (int i = 0; i < length; i++)
            {
                samples[startIndex + i] = distribution.GetRandomVariate(this);
            }
        }

        /// <summary>
        /// Chooses a number randomly according to a specific discrete 
        /// distribution.
        /// </summary>
        /// <param name="distribution">The discrete distribution to choose from.</param>
        /// <returns>The random number.</returns>
        public int Next(DiscreteDistribution distribution)
        {
            if (distribution == null)
            {
                ThrowException.ArgumentNull("distribution");
            }

            return distribution.GetRandomVariate(this);
        }
    }
}
