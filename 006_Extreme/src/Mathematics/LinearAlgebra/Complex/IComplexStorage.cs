namespace Extreme.Mathematics.LinearAlgebra.Complex
{
	/// <summary>
	/// Defines a common interface for objects that have a
	/// DoubleComplex array as their internal data storage.
	/// </summary>
	public interface IComplexStorage
	{
		/// <summary>
		/// The backing DoubleComplex array, which may be shared rather than copied.
		/// </summary>
		DoubleComplex[] StorageArray
		{
			get;
		}
		/// <summary>
		/// Index in the storage array of the first element.
		/// </summary>
		int StorageOffset
		{
			get;
		}
		/// <summary>
		/// Stride between consecutive elements in the storage array.
		/// </summary>
		int StorageIncrement
		{
			get;
		}
	}
}
