using System;
using System.Text;

namespace Extreme.Mathematics.Optimization.Genetic
{
    using Random = System.Random;
    /// <summary>
    /// Provides a specialization of the <see cref="GeneticOperations{T}"/> abstract class
    /// for 1-dimensional arrays of objects.
    /// </summary>
    /// <typeparam name="T">The type of elements of the array.</typeparam>
    public class ArrayGeneticOperations<T> : GeneticOperations<T[]>
    {
        private GeneticOperations<T>[] _Operations;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayGeneticOperations{T}"/> class.
        /// </summary>
        /// <param name="ops">The genetic operations for the individual elements.
        /// The length of the array will equal the number of operations.</param>
        public ArrayGeneticOperations(params GeneticOperations<T>[] ops)
        {
            _Operations = ops;
        }

        /// <inheritdoc/>
        public override T[] CreateRandom(Random rng)
        {
            T[] g = new T[_Operations.Length];
            for (int i = 0; i < g.Length; i++)
			{
                g[i]= _Operations[i].CreateRandom(rng);
			}
            return g;
        }

        /// <inheritdoc/>
        public override Pair<T[]> Crossover(T[] parent1, T[] parent2, Random rng)
        {
            // Crossover uses a one-point cut 60% of the time and a two-point cut otherwise.
            return parent1.CrossTwoPoint(parent2, 0.6, rng);
        }

        /// <inheritdoc/>
        public override T[] Mutate(T[] genome, Random rng)
        {
            // Mutation works on a copy. Each position is mutated with its own operations, with
            // probability 0.1.
            var g = (T[])genome.Clone();
            for (int i = 0; i < g.Length; i++)
            {
                if (rng.NextDouble() < 0.1)
                {
                    // The genome must be no longer than the operations array, or this indexing
                    // throws.
                    g[i] = _Operations[i].Mutate(g[i], rng);
                }
            }
            return g;
        }

        /// <inheritdoc />
        public override string ToString(T[] value)
        {
            var sb = new StringBuilder(10 * value.Length);
            sb.Append('{');
            string separator = string.Empty;
            for (int i = 0; i < value.Length; i++)
            {
                sb.Append(separator);
                sb.Append(value[i].ToString());
                separator = ",";
            }
            sb.Append('}');

            return sb.ToString();
        }
    }
}
