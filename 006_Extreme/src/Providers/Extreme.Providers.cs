using System;
namespace Extreme.Providers
{
	/// <summary>
	/// Defines the platforms on which an implementation can run.
	/// </summary>
	[Flags]
	public enum Platform
	{
		/// <summary>
		/// Unknown.
		/// </summary>
		None = 0,
		/// <summary>
		/// Runs anywhere on any platform.
		/// </summary>
		Managed,
		/// <summary>
		/// Requires a native code implementation.
		/// </summary>
		Native = 0x2,
		/// <summary>
		/// Requires a GPU implementation.
		/// </summary>
		GPU = 0x4,
		/// <summary>
		/// Combines implementations from multiple platforms.
		/// </summary>
		Hybrid = Native | Managed,
		/// <summary>
		/// Managed code, under the names the generic implementations report it by.
		/// </summary>
		Generic = Managed,
		ManagedCode = Managed,
		Parallel = Managed,
		/// <summary>
		/// Managed code that runs on several threads.
		/// </summary>
		ManagedThreaded = Managed,
		// The names other parts of the library use for the same platforms.
		ProcessorIndependent = Managed,
		X86_X64 = Native,
		x86_64 = Native,
		X64 = Native
	}

    /// <summary>
    /// Describes the level of guarantees for numerical reproducibility
    /// of execution.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This value is used by implementations that may use different
    /// code paths due to different levels of processor support in an
    /// attempt to increase performance.
    /// </para>
    /// <para>
    /// You can use this level to guarantee that results will be the
    /// same, even on a different processor. The cost is that performance
    /// can be lower when compared to a processor-specific code path.
    /// </para>
    /// <para>
    /// These currently correspond to processor extensions that are supported by
    /// the provider, but may change in the future.
    /// </para>
    /// <para>
    /// This value only applies to providers that implement conditional numerical
    /// reproducibility.
    /// </para>
    /// </remarks>
    public enum ConditionalNumericalReproducibility
    {
        /// <summary>
        /// No guarantees, but this disables the cost associated with the
        /// overhead of having to check for the presence of hardware extensions.
        /// </summary>
        None,
        /// <summary>
        /// Automatically selects the highest level supported by the
        /// application's run-time environment, meaning the highest processor
        /// type with which the results of calls to PARDISO are consistent
        /// with the results on this machine.
        /// </summary>
        Auto = 0x00000002,
        /// <summary>
        /// Enables the Conditional Numerical Reproducibility (CNR) mode for
        /// all supported processors.
        /// </summary>
        Compatible = 0x00000003,
        /// <summary>
        /// Conditional numerical reproducibility with the Intel(R) SSE2 instruction set is enabled.
        /// </summary>
        SSE2 = 0x00000004,
        /// <summary>
        /// Conditional numerical reproducibility with the Intel(R) SSE3 instruction set is enabled.
        /// </summary>
        SSE3 = 0x00000005,
        /// <summary>
        /// Conditional numerical reproducibility with the Intel(R) instruction set with
        /// supplemental streaming SIMD extensions 3 is enabled.
        /// </summary>
        SSSE3 = 0x00000006,
        /// <summary>
        /// Conditional numerical reproducibility with the Intel(R) instruction set with SSE4.1
        /// is enabled.
        /// </summary>
        SSE41 = 0x00000007,
        /// <summary>
        /// Conditional numerical reproducibility with the Intel(R) instruction set with SSE4.2
        /// is enabled.
        /// </summary>
        SSE42 = 0x00000008,
        /// <summary>
        /// Conditional numerical reproducibility with the Intel(R) AVX instruction set is enabled.
        /// </summary>
        AVX = 0x00000009,
        /// <summary>
        /// Conditional numerical reproducibility with Intel(R) instruction set with AVX 2 is enabled.
        /// </summary>
        AVX2 = 0x0000000A,
        /// <summary>
        /// Conditional numerical reproducibility with the Intel(R) AVX-512 instruction set is enabled.
        /// </summary>
        AVX512 = 0x0000000C,
    }

    /// <summary>
    /// Represents an implementation of a set of operations.
    /// </summary>
    public interface IImplementation : IParallelized
    {
        /// <summary>
        /// Gets the name of the implementation.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets the platform on which the implementation runs.
        /// </summary>
        Platform Platform { get; }
        /// <summary>
        /// Gets the type that is implemented.
        /// </summary>
        Type ImplementedType { get; }
    }

    /// <summary>
    /// Represents the method that handles events related to implementations.
    /// </summary>
    public delegate void ImplementationEventHandler<T>(object sender, ImplementationEventArgs<T> e) where T : IImplementation;
}
