namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// The method used to solve linear least squares curve fitting problems.
    /// </summary>
    public enum LinearLeastSquaresMethod
    {
        /// <summary>
        /// Use normal equations.
        /// </summary>
        NormalEquations = 1,
        /// <summary>
        /// Use QR decomposition.
        /// </summary>
        QRDecomposition = 0,
        /// <summary>
        /// Use singular value decomposition.
        /// </summary>
        SingularValueDecomposition = 2
    }
}
