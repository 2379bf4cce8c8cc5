namespace Extreme.Mathematics.Calculus.OrdinaryDifferentialEquations
{
    /// <summary>
    /// The kind of a system of ordinary differential equations.
    /// </summary>
    public enum OdeKind
    {
        /// <summary>
        /// A non-stiff system.
        /// </summary>
        NonStiff,
        /// <summary>
        /// A stiff system.
        /// </summary>
        Stiff
    }
}
