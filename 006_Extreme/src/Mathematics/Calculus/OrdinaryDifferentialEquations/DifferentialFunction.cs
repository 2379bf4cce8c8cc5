namespace Extreme.Mathematics.Calculus.OrdinaryDifferentialEquations
{
    /// <summary>
    /// Represents the right-hand side of a system of ordinary differential equations.
    /// </summary>
    public delegate Vector<double> DifferentialFunction(double t, Vector<double> y, Vector<double> yPrime);

    /// <summary>
    /// Represents the Jacobian of a system of ordinary differential equations.
    /// </summary>
    public delegate Matrix<double> DifferentialJacobianFunction(double t, Vector<double> y, Vector<double> dy, Matrix<double> J);
}
