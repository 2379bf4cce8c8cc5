namespace Extreme.Mathematics
{
    /// <summary>
    /// A ParameterizedRealFunction is a function that depends on a real variable,
    /// and uses an integer as a parameter.
    /// </summary>
    public delegate double ParameterizedRealFunction(int n, double x);

    /// <summary>
    /// A ParameterizedMultivariateRealFunction is a function that depends on a multi-dimensional
    /// variable, and uses a vector as its parameters.
    /// </summary>
    public delegate double ParameterizedMultivariateRealFunction(Vector parameters, Vector x);

    /// <summary>
    /// RealFunction is a function of a real variable that yields a real result.
    /// </summary>
    /// <param name="x">The argument of the function.</param>
    /// <returns>The function value.</returns>
    public delegate double RealFunction(double x);

    /// <summary>
    /// MatrixFiller is a function that fills in the value of an element in 
    /// a matrix, given its indexes.
    /// </summary>
    public delegate double MatrixFiller(int row, int column);

    /// <summary>
    /// VectorFiller is a function that fills in the value of an element in 
    /// a vector, given its index.
    /// </summary>
    public delegate double VectorFiller(int index);

    /// <summary>
    /// MultivariateRealFunction is a function that depends of several variables, 
    /// expressed as a <see cref="Extreme.Mathematics.Vector">Vector</see>, and yields a real result.
    /// </summary>
    /// <param name="x">A <see cref="Vector">Vector</see> containing the arguments of the function.</param>
    /// <returns>The function value.</returns>
    public delegate double MultivariateRealFunction(Vector x);

    /// <summary>
    /// MultivariateVectorFunction is a function that depends of several variables and
    /// yields a result expressed as <see cref="Extreme.Mathematics.Vector">Vector</see>.
    /// </summary>
    /// <param name="x">A <see cref="Vector">Vector</see> containing the arguments of the function.</param>
    /// <returns>The function value.</returns>
    public delegate Vector MultivariateVectorFunction(Vector x);

    /// <summary>
    /// BivariateRealFunction is a function that depends of two variables and
    /// yields a real result.
    /// </summary>
    /// <param name="x">The first argument of the function.</param>
    /// <param name="y">The second argument of the function.</param>
    /// <returns>The function value.</returns>
    public delegate double BivariateRealFunction(double x, double y);

    /// <summary>
    /// TrivariateRealFunction is a function that depends of three variables and
    /// yields a real result.
    /// </summary>
    /// <param name="x">The first argument of the function.</param>
    /// <param name="y">The second argument of the function.</param>
    /// <param name="z">The third argument of the function.</param>
    /// <returns>The function value.</returns>
    public delegate double TrivariateRealFunction(double x, double y, double z);

    /// <summary>
    /// FastMultivariateVectorFunction is a function of several variables that
    /// yields a result expressed as <see cref="Extreme.Mathematics.Vector">Vector</see>.
    /// The function uses the input and output arguments as a hint which algorithm 
    /// to use for evaluation.
    /// </summary>
    /// <param name="input">The arguments of the function.</param>
    /// <param name="output">The function value.</param>
    /// <returns>The function value.</returns>
    public delegate Vector FastMultivariateVectorFunction(Vector input, Vector output);

    /// <summary>
    /// FastMultivariateMatrixFunction is a function of several variables that
    /// yields a result expressed as <see cref="Extreme.Mathematics.Matrix">Matrix</see>.
    /// The function uses the input and output arguments as a hint which algorithm 
    /// to use for evaluation.
    /// </summary>
    /// <param name="input">The arguments of the function.</param>
    /// <param name="output">The function value.</param>
    /// <returns>The function value.</returns>
    public delegate Matrix FastMultivariateMatrixFunction(Vector input, Matrix output);


    /// <summary>
    /// ComplexFunction is a function of a complex variable that yields a complex result.
    /// </summary>
    /// <param name="z">The argument of the function.</param>
    /// <returns>The function value.</returns>
    public delegate DoubleComplex ComplexFunction(DoubleComplex z);
}
