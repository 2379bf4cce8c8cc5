namespace Extreme.Mathematics
{
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using Extreme.Providers;

    public static class GenericImplementations
    {
        /// <summary>
        /// Registers the generic provider.
        /// </summary>
        /// <param name="providerManager">The provider manager.</param>
        public static void RegisterGenericProvider(this ProviderManager providerManager)
        {
            // The open generic type is registered so that a provider can be built for any element
            // type on demand.
            providerManager.RegisterGenericProviderType(typeof(GenericCoreProvider<>));
        }
    }
}
