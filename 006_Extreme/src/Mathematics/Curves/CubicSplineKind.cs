namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// The kind of a cubic spline.
    /// </summary>
    public enum CubicSplineKind
    {
        /// <summary>
        /// A natural spline.
        /// </summary>
        Natural,
        /// <summary>
        /// A clamped spline.
        /// </summary>
        Clamped,
        /// <summary>
        /// An Akima spline.
        /// </summary>
        Akima,
        /// <summary>
        /// A Hermite spline.
        /// </summary>
        Hermite,
        /// <summary>
        /// A smoothing spline.
        /// </summary>
        Smoothing,
        /// <summary>
        /// A not-a-knot spline.
        /// </summary>
        NotAKnot,
        /// <summary>
        /// A monotonic spline.
        /// </summary>
        Monotonic
    }
}
