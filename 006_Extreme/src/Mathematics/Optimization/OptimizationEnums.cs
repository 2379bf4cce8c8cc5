namespace Extreme.Mathematics.Optimization
{
    /// <summary>
    /// Describes the method that should be used to
    /// estimate the new search direction during a conjugate
    /// gradient iteration.
    /// </summary>
    public enum ConjugateGradientMethod
    {
        /// <summary>
        /// Use the Fletcher-Reeves method.
        /// </summary>
        FletcherReeves,
        /// <summary>
        /// Use the original Polak-Ribiere method.
        /// </summary>
        PolakRibiere,
        /// <summary>
        /// Use a modified Polak-Ribiere method, which
        /// ensures that the new search direction has a positive dot product with
        /// the gradient. This helps restore the method if it is close to stalling.
        /// </summary>
        PositivePolakRibiere,
        /// <summary>
        /// Use the Hager and Zhang method.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method was developed to improve upon the Polak-Ribiere method.
        /// </para>
        /// </remarks>
        HagerZhang
    }

    /// <summary>
    /// Describes the type of constraint.
    /// </summary>
    public enum ConstraintType
    {
        /// <summary>
        /// The type is greater than or equal.
        /// </summary>
        GreaterThanOrEqual,
        /// <summary>
        /// The type is less than or equal.
        /// </summary>
        LessThanOrEqual,
        /// <summary>
        /// The type is equal.
        /// </summary>
        Equal
    };

    /// <summary>
    /// Defines that method to use for approximating the Hessian
    /// of an objective function.
    /// </summary>
    public enum QuasiNewtonMethod
    {
        /// <summary>
        /// Use the Broyden-Fletcher-Goldfarb-Shanno method.
        /// </summary>
        Bfgs,
        /// <summary>
        /// Use the Davidson-Fletcher-Powell method.
        /// </summary>
        Dfp
    }

    /// <summary>
    /// The position of each member sets its integer value, so inserting a member before the end
    /// renumbers every later one.
    /// </summary>
    public enum OptimizationModelStatus
    {
        /// <summary>
        /// Unknown comes first and so is the default value of the enum.
        /// </summary>
        Unknown, Feasible, Infeasible, DualFeasible, Optimal,
        Unbounded, DualUnbounded, Invalid, DualInfeasible,
        MaybeDualUnbounded
    }
}
