	using Extreme.Mathematics;
	using Extreme.Providers;

namespace Extreme.Mathematics
{
	/// <summary>
	/// Provides methods to use the single precision implementations.
	/// </summary>
	public static class SinglePrecisionImplementations
    {
        /// <summary>
        /// The {0} placeholder is filled in by the provider manager when the native provider is
        /// located.
        /// </summary>
        static string ProviderNameFormat = "Extreme.Numerics.SinglePrecision.Net40.{0}.Parallel";
        
        /// <summary>
		/// Registers the core provider implementation for single precision to the given provider manager instance.
		/// </summary>
		public static void RegisterSinglePrecisionProvider(this ProviderManager providerManager, bool native = true)
		{
			// The managed provider is always registered, so it is available even when the native
			// one is not requested.
			providerManager.RegisterProvider(new ManagedCoreProviderOfSingle());
			if(native)
                providerManager.O(ProviderNameFormat);
		}
	}
}
