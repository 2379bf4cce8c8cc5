using Extreme.Mathematics;

namespace Extreme.Mathematics.Distributed
{
	/// <summary>
	/// Provides extension methods for making <see cref="Matrix{T}"/> and <see cref="Vector{T}"/> objects 
	/// into their distributed counterparts.
	/// </summary>
	/// <remarks>
	/// Beware of using the distributed variants of <see cref="Matrix{T}"/> and <see cref="Vector{T}"/>.
	/// Whereas all the methods and operators work as expected, they are by principle much slower, 
	/// because of the memory transfer overhead from and to GPUs.
	/// </remarks>
	public static class DistributedExtensions
	{
		/// <summary>
		/// Makes a standard managed <see cref="Matrix{T}"/> into 
		/// a <see cref="DistributedMatrix{T}"/>. 
		/// </summary>
		/// <typeparam name="T">The type of elements in the matrix. Must be a floating point type.</typeparam>
		/// <param name="matrix">The matrix to make distributed.</param>
		/// <returns>A <see cref="DistributedMatrix{T}"/> object with the same size, layout, memory storage and 
		/// element values as the original matrix.</returns>
		/// <remarks>
		/// <para>Instances of <see cref="DistributedMatrix{T}"/> are created regardless of whether an accelerator 
		/// provider is available. If none is, or the provider is unable to accelerate particular functions, then
		/// the calls fall back to the managed provider.</para>
		/// </remarks>
		public static DistributedMatrix<T> MakeDistributed<T>(this Matrix<T> matrix)
		{
			// The current provider decides how the copy is built, so the result is a
			// DistributedMatrix even when no accelerator exists and operations run on the managed
			// provider.
			return Distributed.DistributedProvider.Current.MakeDistributed<T>(matrix);
		}

		/// <summary>
		/// Makes a standard managed <see cref="Vector{T}"/> into 
		/// a <see cref="DistributedVector{T}"/>. 
		/// </summary>
		/// <typeparam name="T">The type of elements in the matrix. Must be a floating point type.</typeparam>
		/// <param name="vector">The vector to make distributed.</param>
		/// <returns>A <see cref="DistributedVector{T}"/> object with the same size, layout, memory storage and 
		/// element values as the original vector.</returns>
		/// <remarks>
		/// <para>Instances of <see cref="DistributedVector{T}"/> are created regardless of whether an accelerator 
		/// provider is available. If none is, or the provider cannot handle this type, then
		/// the calls fall back to the managed provider.</para>
		/// </remarks>
		public static DistributedVector<T> MakeDistributed<T>(this Vector<T> vector)
		{
			// Same as the matrix overload: the current provider builds the distributed copy, and
			// calls fall back to the managed provider when it cannot handle the element type.
			return Distributed.DistributedProvider.Current.MakeDistributed<T>(vector);
		}
	}
}
