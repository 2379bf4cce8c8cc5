using System;
using System.Text;

namespace Extreme.Mathematics.Optimization.Genetic
{
    using Random = System.Random;
    /// <summary>
    /// Provides a specialization of the <see cref="GeneticOperations{T}"/> abstract class
    /// for 1-dimensional arrays of objects with the same valeu type.
    /// </summary>
    /// <typeparam name="T">The type of elements of the array.</typeparam>
    public class UniformArrayGeneticOperations<T> : GeneticOperations<T[]>
    {
        private int _N;
        private GeneticOperations<T> _Operations;

        /// <summary>
        /// Initializes a new instance of the <see cref="UniformArrayGeneticOperations{T}"/> class.
        /// </summary>
        /// <param name="length">The length of the arrays.</param>
        /// <param name="ops">The genetic operations for the individual elements.</param>
        public UniformArrayGeneticOperations(int length, GeneticOperations<T> ops)
        {
            _N = length;
            _Operations = ops;
        }

        /// <inheritdoc/>
        public override T[] CreateRandom(Random rng)
        {
            T[] g = new T[_N];
            for (int i = 0; i < g.Length; i++)
            {
                g[i] = _Operations.CreateRandom(rng);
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
            // Mutation works on a copy, so the original genome is not changed. Each element is
            // mutated with probability 0.1.
            var g = (T[])genome.Clone();
            for (int i = 0; i < g.Length; i++)
            {
                if (rng.NextDouble() < 0.1)
                {
                    g[i] = _Operations.Mutate(g[i], rng);
                }
            }
            return g;
        }

        /// <inheritdoc />
        public override double Diversity(T[] value1, T[] value2)
        {
            // Arrays of different lengths get a fixed diversity of 10.
            if (value1.Length != value2.Length)
                return 10.0;

            double d = 0;
            for (int i = 0; i < value1.Length; i++)
            {
                d += _Operations.Diversity(value1[i], value2[i]);
            }
            // The result is the mean diversity per element. An empty pair of arrays divides 0 by 0
            // and gives NaN.
            return d / value1.Length;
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
