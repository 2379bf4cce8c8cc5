namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines elementary functions of complex numbers.
    /// </summary>
    public interface IComplexElementaryFunctions<T, U> : IComplexFieldOperations<T, U>, IRealOperations<T>
    {
        /// <summary>
        /// Takes a real U but returns complex T, so negative inputs still have a root.
        /// </summary>
        T Sqrt(U a);
        T Log(T z, T newBase);
        T Acos(T z);
        T Acos(U a);
        T Asin(T z);
        T Asin(U a);
        T Atan(T z);
        T Tan(T z);
        T Asinh(T z);
        T Acosh(T z);
        T Atanh(T z);
    }
}
