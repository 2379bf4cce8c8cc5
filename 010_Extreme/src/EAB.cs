/*
 * Declares an empty internal class with only a parameterless constructor.
 */
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
	internal class EAB
	{
		#region Constructors

		public EAB()
		{
		}

		#endregion
	}
}
