namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Defines the direction of an iterative algorithm.
    /// </summary>
    internal enum Direction
    {
        /// <summary>
        /// Iteration order for algorithms that can sweep in either direction.
        /// </summary>
        Forward,
        Backward
    }
}
