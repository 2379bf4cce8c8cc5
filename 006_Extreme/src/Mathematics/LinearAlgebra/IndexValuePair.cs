namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// An index/value pair that results from "exploded" sparse vector.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("[{Index}]: {Value}")]
	public struct IndexValuePair
	{
		/// <summary>
		/// The index of the sparse value.
		/// </summary>
		public readonly int Index;

		/// <summary>
		/// The value of a stored element in a sparse vector.
		/// </summary>
		public readonly double Value;

		/// <summary>
		/// Internal constructor, so pairs are created only inside the library and both fields are
		/// read-only.
		/// </summary>
		internal IndexValuePair(int index, double value)
		{
			this.Index = index;
			this.Value = value;
		}
	}
}
