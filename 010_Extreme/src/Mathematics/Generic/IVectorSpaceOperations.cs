/*
 * Scalar-times-vector multiplication, on top of group operations over the vector type.
 */
using System.Collections.Generic;
namespace Extreme.Mathematics.Generic;
public interface IVectorSpaceOperations<TScalar, TVector> : IGroupOperations<TVector>, IComparer<TVector>, IEqualityComparer<TVector>
{
	TVector Multiply(TScalar a, TVector b);
}
