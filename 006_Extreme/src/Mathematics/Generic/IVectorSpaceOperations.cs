namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines operations for vector spaces.
    /// </summary>
    public interface IVectorSpaceOperations<TScalar, TVector> : IGroupOperations<TVector>
    {
        /// <summary>
        /// Scales vector b by scalar a; TScalar and TVector may differ.
        /// </summary>
        TVector Multiply(TScalar a, TVector b);
    }
}
