using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.Random;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;

    /// <summary>
    /// Represents a discrete distribution over a set of items.
    /// </summary>
    [Serializable]
    public class DiscreteDistribution<T>
    {
        /// <summary>
        /// Holds the items and their probabilities; normalized to sum to 1 and made immutable once
        /// Initialize finishes.
        /// </summary>
        private Histogram<T> histogram;

        // these fields will be used to create the alias method
        private double[] p;
        /// <summary>
        /// Per slot, the item returned when the acceptance test in SampleLevel fails; a slot that
        /// never received a donor keeps its own index.
        /// </summary>
        private int[] alias;

        public DiscreteDistribution(Histogram<T> values)
        {
            CheckProbabilities(values, "values");
            Initialize(new Histogram<T>(values.ToArray(), values.Bins, ArrayMutability.MutableValues));
        }

        public DiscreteDistribution(IList<T> items, IList<double> probabilities)
        {
            Check.NotNull(items, "items");
            CheckProbabilities(probabilities, "probabilities");
            if (items.Count != probabilities.Count)
            {
                throw new DimensionMismatchException();
            }

            Initialize(new Histogram<T>(
                probabilities.ToArray(),
                Index.Create(items),
                ArrayMutability.MutableValues));
        }

        private void Initialize(Histogram<T> values)
        {
            histogram = values;
            double sum = values.Sum();
            int n = values.Length;
            int filled = 0; // number of underfull slots
            int alices = n; // start of the overfull slots

            p = new double[n];
            alias = new int[n];
            int[] memory = new int[n];


            for (int i = 0; i < memory.Length; i++)
            {
                // Scales each weight so the average slot holds exactly 1. For weights 1, 1, 2 (sum
                // 4, n 3) this gives 0.75, 0.75 and 1.5.
                double q = values[i] * n / sum;
                p[i] = q;
                alias[i] = i;
                // Underfull slot indices fill memory from the front and full or overfull ones from
                // the back, so one array of length n holds both lists.
                if (q < 1)
                {
                    memory[filled++] = i;
                }
                else
                {
                    memory[--alices] = i; 
                }
            }

            // Each pass lets one overfull slot top up one underfull slot. For 0.75, 0.75, 1.5 the
            // first poor slot takes 0.25 from the rich one, leaving 1.25; the second takes 0.25
            // more, leaving exactly 1.
            while (filled > 0 && alices < n)
            {
                int  poor = memory[--filled];
                int  rich = memory[alices];


                alias[poor] = rich;

                double previousProb = p[rich];
                // The rich slot gives away exactly the share the poor slot lacks, so the poor slot
                // plus its alias adds up to 1.
                double newProb = previousProb - (1 - p[poor]);
                p[rich] = newProb;

                // A donor that drops below 1 joins the underfull list and leaves the overfull
                // range, so it can still receive from the next rich slot.
                if (newProb < 1)
                {
                    // this slot is no longer full
                    memory[filled++] = rich;
                    alices++;
                }
            }

            // make sure probabilities are normalized
            if (sum != 1)
            {
                // Runs after the table is built because the table uses the raw sum; the stored
                // probabilities must add to 1 for Probability and GetExpectedHistogram.
                histogram.DivideInPlace(sum);
            }

            // now make sure the values are immutable
            histogram.ProtectInPlace(ArrayMutability.Immutable);
        }

        private static void CheckProbabilities(IList<double> probabilities, string paramName)
        {
            Check.NotNull(probabilities, paramName);

            if (probabilities.Count < 1)
            {
                throw new ArgumentException("There must be at least one item in the set.");
            }

            double minimum = probabilities.Min();
            // Written as a negation so that a NaN minimum also fails, since every comparison with
            // NaN is false.
            if (!(minimum >= 0))
            {
                throw new ArgumentException("All relative probabilities must be greater than or equal to 0.");
            }

            double maximum = probabilities.Max();

            // With all weights non-negative, a zero maximum means every weight is zero and the sum
            // would be zero.
            if (maximum == 0)
            {
                throw new ArgumentException("The sum of the relative probabilities must be greater than zero.");
            }

            // Checking only the maximum is enough here, because the minimum is already known to be
            // non-negative.
            if (!Elementary.IsFinite(maximum))
            {
                throw new ArgumentException("All relative probabilities must be finite.");
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public Index<T> Items
        {
            get { return this.histogram.Bins; }
        }

        /// <summary>
        /// Gets the probabilities associated with the items.
        /// </summary>
        /// <value>The probabilities.</value>
        public Vector<double> Probabilities
        {
            get { return this.histogram; }
        }

        /// <summary>
        /// Gets the probability of the specified item.
        /// </summary>
        public double Probability(T item)
        {
            int index = histogram.Bins.Lookup(item);

            // An item that is not in the set has probability 0 rather than raising an exception.
            if (index < 0) return 0;

            return histogram[index];
        }

        /// <summary>
        /// Returns an infinite random sequence.
        /// </summary>
        public IEnumerable<T> GetRandomSequence()
        {
            var random = NumericsConfiguration.DefaultRandomNumberGenerator;
            return this.GetRandomSequence(random);
        }

        /// <summary>
        /// Returns an infinite random sequence using the specified random number generator.
        /// </summary>
        public IEnumerable<T> GetRandomSequence(Random random)
        {
            // Never ends, so callers must limit how many items they take.
            while (true)
            {
                yield return Sample(random);
            }
        }

        /// <summary>
        /// Returns a finite random sequence using the specified random number generator.
        /// </summary>
        public IEnumerable<T> GetRandomSequence(Random random, int length)
        {
            int count = 0;
            while (count++ < length)
            {
                yield return Sample(random);
            }
        }

        /// <summary>
        /// Samples from the distribution using the default random number generator.
        /// </summary>
        public T Sample()
        {
            return Sample(NumericsConfiguration.DefaultRandomNumberGenerator);
        }

        /// <summary>
        /// Returns the level to which a random sample would have been assigned
        /// using the specified random number generator.
        /// </summary>
        public int SampleLevel(Random random)
        {
            Check.NotNull(random, "random");

            // Picks a slot uniformly; the alias test below then moves the mass that slot does not
            // own.
            int binIndex = random.Next(this.p.Length);
            // Compare a uniformly distributed variate to the value q
            // from the compare alias table. If the test fails, we know that
            // the bin at this index has already been completely collected and
            // no longer belogs to the intial class; exchange the bin with the
            // donator class that has been assigned to it.
            int sampleLevel = this.alias[binIndex];
            // A slot with no alias either was full from the start or was never paired, so it keeps
            // all of its mass.
            if (sampleLevel == binIndex)
            {
                // no need to proceed
                return binIndex;
            }
            // Accepts the slot with probability p[binIndex] and otherwise returns the donor, which
            // restores each item's true share.
            if (random.NextDouble() <= this.p[binIndex])
            {
                // no need to switch alias; 
                return binIndex;
            }
            else
            {
                // Use the defined alias:
                return sampleLevel;
            }
        }

        /// <summary>
        /// Samples the distribution using the specified random number generator.
        /// </summary>
        public T Sample(Random random)
        {
            return this.histogram.Bins[SampleLevel(random)];
        }

        /// <summary>
        /// Draws random samples from this distribution using the
        /// specified random number generator.
        /// </summary>
        /// <param name="count">The number of samples to draw.</param>
        /// <param name="random">The random number generator.</param>
        public CategoricalVector<T> Sample(int count, Random random)
        {
            Check.NotNegative(count, "count");
            Check.NotNull(random, "random");

            int[] levels = new int[count];
            this.SampleLevels(random, levels, 0, levels.Length);
            return Vector.CreateCategorical(this.histogram.Bins, levels, ArrayMutability.Immutable);
        }

        /// <summary>
        /// Draws random samples from this distribution using the
        /// default random number generator.
        /// </summary>
        /// <param name="count">The number of samples to draw.</param>
        public CategoricalVector<T> Sample(int count)
        {
            return this.Sample(count, NumericsConfiguration.DefaultRandomNumberGenerator);
        }


        /// <summary>
        /// Populates an array with samples from this distribution 
        /// using the specific random number generator.
        /// </summary>
        public void Sample(Random random, T[] samples)
        {
            Check.NotNull(samples, "samples");
            Check.NotNull(random, "random");
            this.Sample(random, samples, 0, samples.Length);
        }

        /// <summary>
        /// Populates an array with samples from this distribution 
        /// using the specific random number generator; allows specification
        /// of start and length.
        /// </summary>
        public void Sample(Random random, T[] samples, int startIndex, int length)
        {
            Check.NotNull(samples, "samples");
            Check.NotNull(random, "random");
            Check.NotNegative(startIndex, "startIndex");
            Check.NotNegative(length, "length");

            // Reads startIndex + length as the end of the range to fill and requires it to fit
            // within the array.
            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Strings.cpyNoSpace);
            }

            for (int i = 0; i < length; i++)
            {
                samples[startIndex + i] = Sample(random);
            }
        }

        /// <summary>
        /// Populates an array with samples from this distribution 
        /// using the specific random number generator; allows specification
        /// of start and length.
        /// </summary>
        public void SampleLevels(Random random, int[] samples, int startIndex, int length)
        {
            Check.NotNull(samples, "samples");
            Check.NotNull(random, "random");
            Check.NotNegative(startIndex, "startIndex");
            Check.NotNegative(length, "length");

            if (startIndex + length > samples.Length)
            {
                throw new ArgumentException(Strings.cpyNoSpace);
            }

            for (int i = 0; i < length; i++)
            {
                samples[startIndex + i] = SampleLevel(random);
            }
        }


        /// <summary>
        /// Computes the expected histogram for the given number of draws
        /// from the distribution.
        /// </summary>
        /// <param name="numberOfSamples">The number of samples to draw.</param>
        /// <returns>The expected number of draws in each class.</returns>
        public Histogram<T> GetExpectedHistogram(double numberOfSamples)
        {
            var freqs = this.histogram.ToArray();
            // Scales the normalized probabilities by the sample count, so 0.25 over 100 draws
            // gives an expected count of 25.
            CoreImplementations<double>.LinearAlgebra.MultiplyInPlace(freqs.Length, numberOfSamples, freqs);
            return new Histogram<T>(freqs, this.histogram.Bins, ArrayMutability.Immutable);
        }
    }
}
