using System;

namespace Extreme.Mathematics.Optimization.Genetic
{
    using Random = System.Random;
    /// <summary>
    /// Provides a specializatin of the <see cref="GeneticOperations{T}"/> abstract class
    /// for a discrete, unordered and finite domain.
    /// </summary>
    /// <typeparam name="T">The type of options.</typeparam>
    /// <remarks>
    /// This genetic operation objects allows to treat an option array index as a genetic
    /// operation and translate that into a discrete value.
    /// </remarks>
    public class DiscreteGeneticOperations<T> : GeneticOperations<T>
    {
        private T[] _Options;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscreteGeneticOperations{T}" /> class.
        /// </summary>
        /// <param name="values">The domain values.</param>
        public DiscreteGeneticOperations(params T[] values)
        {
            _Options = values;
        }

        /// <inheritdoc />
        public override T CreateRandom(Random rng)
        {
            // With no options, Next(0) returns 0 and the indexing throws.
            int index = rng.Next(_Options.Length);

            return _Options[index];
        }

        /// <inheritdoc />
        public override Pair<T> Crossover(T parent1, T parent2, Random rng)
        {
            return new Pair<T>(parent1, parent2);
        }

        /// <inheritdoc />
        public override T Mutate(T genome, Random rng)
        {
            // Mutation ignores the current value and draws again, so it can return the same
            // option.
            return CreateRandom(rng);
        }

        /// <summary>
        /// Gets the number of discrete options.
        /// </summary>
        /// <value>The size of the domain.</value>
        public int DomainSize
        {
            get { return _Options.Length; }
        }

        /// <summary>
        /// Gets the option at the given index.
        /// </summary>
        /// <param name="index">The index of the options.</param>
        /// <returns>The chosen option.</returns>
        public T GetOption(int index)
        {
            return _Options[index];
        }
    }
}
