using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Describes some common matrix operations.
    /// </summary>
    public enum TransposeOperation
    {
        /// <summary>
        /// No operation.
        /// </summary>
        None, 
        /// <summary>
        /// The transpose.
        /// </summary>
        Transpose, 
        /// <summary>
        /// The conjugate transpose.
        /// </summary>
        ConjugateTranspose = 3,
        /// <summary>
        /// The complex conjugate.
        /// </summary>
        Conjugate = 2,
        // Other names the callers use for the same operations.
        NoTranspose = None,
        NonTranspose = None,
        DoNotTranspose = None,
        NoTrans = None,
        NoTransposeJustForEfficiency = None,
        // "Either way": a value of its own, which the native wrappers treat as None.
        DontCare = 4,
        ConjugateNoTranspose = Conjugate
    }
}
