using System;

namespace Extreme.Mathematics.Algorithms
{
    /// <summary>
    /// Provides the base class for iterative numerical methods.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the object that the method evaluates or acts on.
    /// </typeparam>
    public abstract class ManagedIterativeAlgorithm<T> : ManagedIterativeAlgorithm<T, Double, SolutionReport<T, Double>>
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ManagedIterativeAlgorithm"/> class.
        /// </summary>
        protected ManagedIterativeAlgorithm() : base() { }
    }

    /// <summary>
    /// Provides the base class for iterative numerical methods.
    /// </summary>
    public abstract class ManagedIterativeAlgorithm : ManagedIterativeAlgorithm<object>
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ManagedIterativeAlgorithm"/> class.
        /// </summary>
        protected ManagedIterativeAlgorithm() : base() { }
    }
}
