namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// The method used to fit nonlinear curves.
    /// </summary>
    public enum NonlinearCurveFittingMethod
    {
        /// <summary>
        /// The Levenberg-Marquardt method.
        /// </summary>
        LevenbergMarquardt,
        /// <summary>
        /// The trust region reflective method.
        /// </summary>
        TrustRegionReflective
    }
}
