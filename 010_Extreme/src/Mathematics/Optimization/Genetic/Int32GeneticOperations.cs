using System;

namespace Extreme.Mathematics.Optimization.Genetic
{
    using Random = System.Random;
    /// <summary>
    /// Provides a specialization of the <see cref="GeneticOperations{T}"/> abstract class
    /// or values of type <see cref="Int32"/>.
    /// </summary>
    public class Int32GeneticOperations : GeneticOperations<int>
    {
        private int _MinValue;
        private int _MaxValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="Int32GeneticOperations"/> class.
        /// </summary>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The exclusive upper bound.</param>
        /// <remarks>
        /// This allows to create <see cref="Int32"/> values in the range
        /// [<paramref name="minValue"/>, <paramref name="maxValue"/>).
        /// </remarks>
        public Int32GeneticOperations(int minValue, int maxValue)
        {
            _MinValue = minValue;
            _MaxValue = maxValue;
        }

        /// <see cref="Int32GeneticOperations(int, int)"/>
        public Int32GeneticOperations(int maxValue)
            : this(0, maxValue)
        { }

        /// <inheritdoc />
        public override int CreateRandom(Random rng)
        {
            // Random.Next throws when minValue is greater than maxValue. Equal bounds always
            // return minValue.
            return rng.Next(_MinValue, _MaxValue);
        }

        /// <inheritdoc />
        public override Pair<int> Crossover(int parent1, int parent2, Random rng)
        {
            // Crossover returns the parents unchanged.
            return new Pair<int>(parent1, parent2);
        }

        /// <inheritdoc />
        public override int Mutate(int genome, Random rng)
        {
            // Mutation draws a fresh value from the range, ignoring the current value.
            return CreateRandom(rng);
        }
    }
}
