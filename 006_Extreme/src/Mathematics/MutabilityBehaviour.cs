using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Defines the behaviour for arrays and matrix objects when
    /// changes are not allowed.
    /// </summary>
    public enum MutabilityBehaviour
    {
        /// <summary>
        /// No speed loss for getting and and setting values.
        /// </summary>
        Fastest,
        /// <summary>
        /// Throws an exception if an operation tries to change
        /// an object that is immutable.
        /// </summary>
        Strict
    }
}
