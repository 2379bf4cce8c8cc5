using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Describes the method to use when cloning objects.
    /// </summary>
    public enum Intent
    {
        /// <summary>
        /// Cloning inherits the behaviour of the option in effect.
        /// </summary>
        Inherit,
        /// <summary>
        /// Ensure read-only (unless explicitly specified) and possibly a reference to another object.
        /// </summary>
        ReadOnly,
        /// <summary>
        /// Ensure a read-only clone
        /// </summary>
        ReadOnlyCopy,
        /// <summary>
        /// Ensure a read-only view
        /// </summary>
        ReadOnlyView,
        /// <summary>
        /// Ensure a writable copy
        /// </summary>
        WritableCopy,
        /// <summary>
        /// Ensure a writable view
        /// </summary>
        WritableView
    }
}
