namespace Extreme.Mathematics.LinearAlgebra.BlasInterface
{
    /// <summary>
    /// Level 1 BLAS routines on double-precision data, each array given with a base offset; the level 2 and level 3
    /// kernels scale through it.
    /// </summary>
    public abstract class BlasLevel1
    {
        /// <summary>x = alpha·x over n elements incx apart from xOffset.</summary>
        public abstract void Dscal(int n, double alpha, double[] x, int xOffset, int incx);
    }
}
