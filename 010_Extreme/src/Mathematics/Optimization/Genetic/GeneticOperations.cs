using System;

namespace Extreme.Mathematics.Optimization.Genetic
{
    using Random = System.Random;
    /// <summary>
    /// Provides an abstract base class for generic genetic operations
    /// for arbitrary values of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of values.</typeparam>
    public abstract class GeneticOperations<T>
    {
        /// <summary>
        /// The fitness function stays null when the parameterless constructor is used. Create and
        /// Evaluate then throw until it is set.
        /// </summary>
        Func<T, double> _FitnessFunction;

        /// <summary>
        /// Creates a random value of type <typeparamref name="T"/>.
        /// </summary>
        /// <param name="rng">The random number generator.</param>
        /// <returns>A random value.</returns>
        public abstract T CreateRandom(Random rng);

        /// <summary>
        /// Creates a copy of the given value with random modifications.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="rng">The random number generator.</param>
        /// <returns>A random value.</returns>
        public abstract T Mutate(T value, Random rng);

        /// <summary>
        /// Creates a pair of values by combining the specified values.
        /// </summary>
        /// <param name="value1">The first value.</param>
        /// <param name="value2">The second value.</param>
        /// <param name="rng">The random number generator.</param>
        /// <returns>A pair of values based on the combination of the two given values.</returns>
        public abstract Pair<T> Crossover(T value1, T value2, Random rng);

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneticOperations{T}"/> class.
        /// </summary>
        protected GeneticOperations()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneticOperations{T}"/> class.
        /// </summary>
        /// <param name="fitnessFunction">A function to calculate the fitness of a value
        /// from the domain of the genetic operations.</param>
        public GeneticOperations(Func<T, double> fitnessFunction)
        {
            _FitnessFunction = fitnessFunction;
        }

        /// <summary>
        /// Gets or sets the fitness function.
        /// </summary>
        /// <value>
        /// The fitness function.
        /// </value>
        public Func<T, double> FitnessFunction
        {
            get { return _FitnessFunction; }
            set { _FitnessFunction = value; }
        }

        /// <summary>
        /// Creates the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A genome of the specified value.</returns>
        public Genome<T> Create(T value)
        {
            return new Genome<T>(value, _FitnessFunction(value));
        }

        /// <summary>
        /// Evaluates the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The fitness of the value.</returns>
        public double Evaluate(Genome<T> value)
        {
            return _FitnessFunction(value.Value);
        }

        /// <summary>
        /// Determines the diversity of the given pair of values.
        /// </summary>
        /// <param name="value1">The first value.</param>
        /// <param name="value2">The second value.</param>
        /// <returns>A <see cref="double"/> representing the diversity of the
        /// two given values. This value is comparable with the diversity of other
        /// pairs of the same operations object.</returns>
        public virtual double Diversity(T value1, T value2)
        {
            // By default, equal values give a diversity of 0 and any difference gives 1.
            return value1.Equals(value2) ? 0.0 : 1.0;
        }

        /// <summary>
        /// Returns a <see cref="String"/> representation of the given value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A <see cref="String"/> representing the given value.</returns>
        public virtual string ToString(T value)
        {
            // This throws for a null value.
            return value.ToString();
        }
    }
}
