using System;

namespace Extreme.Mathematics.Optimization.Genetic
{
    using Random = System.Random;
    /// <summary>
    /// Provides a specialization of the <see cref="GeneticOperations{T}"/> abstract class
    /// for constant values.
    /// </summary>
    /// <typeparam name="T">The type of values.</typeparam>
    public class ConstantGeneticOperations<T> : GeneticOperations<T>
    {
        private T _Constant;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantGeneticOperations{T}" /> class.
        /// </summary>
        /// <param name="value">The constantvalue.</param>
        public ConstantGeneticOperations(T value)
        {
            _Constant = value;
        }

        /// <inheritdoc />
        public override T CreateRandom(Random rng)
        {
            return _Constant;
        }

        /// <inheritdoc />
        public override Pair<T> Crossover(T parent1, T parent2, Random rng)
        {
            // Crossover returns the parents unchanged, so both offspring equal the constant.
            return new Pair<T>(parent1, parent2);
        }

        /// <inheritdoc />
        public override T Mutate(T value, Random rng)
        {
            return value;
        }
    }
}
