namespace Extreme.Mathematics
{
    /// <summary>
    /// Represents a function that returns its value and its derivative.
    /// </summary>
    public delegate double FunctionWithDerivative(double x, out double derivative);
}
