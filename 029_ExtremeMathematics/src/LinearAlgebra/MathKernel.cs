using System.Runtime.CompilerServices;
using Extreme.Mathematics.Internal;

namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// Encapsulates the initialization and termination procedures
	/// of the Kernel library.
	/// </summary>
	public sealed class MathKernel
	{
		private MathKernel()
		{
		}

		static MathKernel()
		{
			// Runs once per AppDomain, before the first static member access. The status code from
			// minitialize is discarded, so a failed start surfaces only as console output.
			ManagedWrapper.minitialize();
		}
	}


	/// <summary>
	/// Encapsulates the initialization and termination procedures
	/// of the complex part of the kernel library.
	/// </summary>
	public sealed class ComplexMathKernel
	{
		private ComplexMathKernel()
		{
		}

		static ComplexMathKernel()
		{
			// Calls the same initializer as MathKernel, so using either class first starts the
			// runtime.
			ManagedWrapper.minitialize();
		}
	}
}
