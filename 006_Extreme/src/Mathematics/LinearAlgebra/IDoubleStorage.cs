namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// Defines a common interface for objects that have a
	/// double precision floating point array as their
	/// internal data storage.
	/// </summary>
	public interface IDoubleStorage
	{
		/// <summary>
		/// The backing array, which may be shared with the object rather than copied.
		/// </summary>
		double[] StorageArray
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
