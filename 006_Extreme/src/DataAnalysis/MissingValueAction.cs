using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Curves;


namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Describes the action to take if a missing value is encountered.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>Note that not every action can be used in every situation.
    /// For example, <see cref="MissingValueAction.Discard"/> can only be used where observations are
    /// discarded.</para></remarks>
    public enum MissingValueAction
    {
        /// <summary>
        /// Default action.
        /// </summary>
        Default,

        /// <summary>
        /// Discard observations with a missing value (listwise).
        /// </summary>
        Discard = Default,

        /// <summary>
        /// Ignore missing values.
        /// </summary>
        Ignore,
        /// <summary>
        /// Ignore missing values.
        /// </summary>
        Nothing = Ignore,

		/// <summary>
		/// Throw an exception if an missing value is encountered.
		/// </summary>
		Fail,

        /// <summary>
        /// Replace the missing value with the previous valid value.
        /// </summary>
        ReplaceWithPrevious,
        /// <summary>
        /// Replace the missing value with the next valid value.
        /// </summary>
        ReplaceWithNext,

        /// <summary>
        /// Replace with some specified value.
        /// </summary>
        ReplaceWithValue
    }
}
